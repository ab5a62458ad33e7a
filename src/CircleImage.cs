/*
 * Replaces the mesh of the attached Image with a triangle fan around the rect's center, so the
 * sprite is drawn as a circle, a sector, or a lower half circle capped by a rectangle. ModifyMesh
 * rebuilds all vertices on each mesh update and stores the center and UV mapping in fields that
 * AddVertex reads for every vertex it adds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 圆形图片
/// 使用：将脚本挂载到UI的Image节点上
/// </summary>

[AddComponentMenu("UI/Custom/Circle Image")]
[RequireComponent(typeof(Image))]
public class CircleImage : BaseMeshEffect
{
    [Tooltip("圆形")]
    [Range(3, 60)]
    public int segements = 30;
    [Tooltip("圆形或扇形填充比例")]
    [Range(0, 1f)]
    public float fillPercent = 1;
    [Tooltip("是否上方下圆")]
    public bool IsTopRect = false;   //是否上方下圆
    protected Image image;

    /// <summary>
    /// Set by ModifyMesh before any AddVertex call; together they map a vertex offset from the
    /// circle center into the sprite's outer UV rectangle.
    /// </summary>
    private float uvCenterX;
    private float uvCenterY;
    private float uvScaleX;
    private float uvScaleY;
    private float vertexCenterX;
    private float vertexCenterY;

    protected override void Awake()
    {
        image = GetComponent<Image>();
    }

    /// <summary>
    /// 增加顶点
    /// </summary>
    void AddVertex(VertexHelper vh, float x, float y)
    {
        UIVertex vertex = new UIVertex();
        vertex.color = image.color;
        vertex.position.x = vertexCenterX + x;
        vertex.position.y = vertexCenterY + y;
        vertex.uv0 = new Vector2((x) * uvScaleX + uvCenterX, (y) * uvScaleY + uvCenterY);

        vh.AddVert(vertex);
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;
        vh.Clear();
        float degreeDelta = 2 * Mathf.PI / segements;
        float percentage = IsTopRect ? 0.5f : fillPercent;
        // With 30 segments and fillPercent 1 this gives 30 rim vertices; IsTopRect uses half plus
        // one, 16, so the rim runs from 0 to -180 degrees with both ends included.
        int curSegements = (int)(segements * percentage); //细分百分比，获取当前细分份数
        if (IsTopRect)
        {
            curSegements++;
        }
        float w = image.rectTransform.rect.width;
        float h = image.rectTransform.rect.height;
        // Radius comes from width only, so a rect taller than wide leaves empty bands above and
        // below the circle.
        float radius = 0.5f * w;

        vertexCenterX = (0.5f - image.rectTransform.pivot.x) * w;
        vertexCenterY = (0.5f - image.rectTransform.pivot.y) * h;

        // With no sprite every UV collapses to zero.
        Vector4 uv = image.overrideSprite != null ? UnityEngine.Sprites.DataUtility.GetOuterUV(image.overrideSprite) : Vector4.zero;
        uvCenterX = (uv.x + uv.z) * 0.5f;
        uvCenterY = (uv.y + uv.w) * 0.5f;
        uvScaleX = (uv.z - uv.x) / w;
        uvScaleY = (uv.w - uv.y) / h;

        // 以中心点为起点，生成三角形
        float curDegree = 0;

        int unit_count = curSegements + 1; //当前所有单元个数
        AddVertex(vh, 0, 0); //添加中心点
        for (int k = 1; k < unit_count; k++)
        {
            float cosA = Mathf.Cos(curDegree);
            float sinA = Mathf.Sin(curDegree);
            // The angle decreases, so rim vertices run clockwise starting from the right-hand
            // point.
            curDegree += -degreeDelta;
            AddVertex(vh, cosA * radius, sinA * radius); //添加顶点
        }

        if (IsTopRect)
        {
            curSegements += 2;
            unit_count += 2;

            // Top corners of the square above the half circle; in the 30-segment case they get
            // indices 17 (top-left) and 18 (top-right).
            AddVertex(vh, -radius, radius);
            AddVertex(vh, radius, radius);
        }

        int triangle_count = curSegements * 3;
        // Each triangle joins rim vertex vIdx, the center and vIdx+1; stopping at triangle_count-3
        // leaves one out, so a full 30-segment circle gets 29 triangles here.
        for (int i = 0, vIdx = 1; i < triangle_count - 3; i += 3, vIdx++)
        {
            vh.AddTriangle(vIdx + 1, 0, vIdx);
        }
        //补齐三角形
        if (fillPercent == 1 || IsTopRect)
        {
            // Closes the fan from the last vertex back to vertex 1; for IsTopRect this joins the
            // top-right corner to the 0-degree rim point.
            vh.AddTriangle(1, 0, unit_count - 1);
        }
    }
}

// Stand-in for Unity's uGUI graphics (Graphic, Text, Image, RawImage, mesh effects; engine not available here).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        /// <summary>
        /// A plain property here; Unity's Graphic.color setter also marks the vertices dirty so the
        /// mesh is rebuilt with the new color.
        /// </summary>
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public bool resizeTextForBestFit { get; set; }
    }

    public class Image : MaskableGraphic
    {
        Sprite m_OverrideSprite;
        float m_FillAmount = 1;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;
        public int currentIndexCount => indices.Count;

        public void Clear()
        {
            verts.Clear();
            indices.Clear();
        }

        public void AddVert(UIVertex v) { verts.Add(v); }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
    }
}

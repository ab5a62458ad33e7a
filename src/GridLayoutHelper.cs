/*
 * Sets the sibling GridLayoutGroup's padding, square cell size and spacing once at Start, so that
 * MaxChild cells fit across the middle 80% of this width.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class GridLayoutHelper : MonoBehaviour {
    private GridLayoutGroup _gridLayoutGroup;
    public int MaxChild = 4;
    private void Awake() {
        _gridLayoutGroup = GetComponent<GridLayoutGroup>();
    }

    // Start is called before the first frame update
    void Start() {
        var width = (transform as RectTransform).rect.width;
        // Each gap is half a cell wide. For example, width 1000 with MaxChild 4 gives 800 / 5.5 ≈
        // 145.5 for the cell and 72.7 for the gap, and the height cap below does not change the
        // gap.
        float cellWidth = width*0.8f / (MaxChild + (MaxChild - 1) * 0.5f);
        float space = cellWidth * 0.5f;
        cellWidth = Mathf.Min(cellWidth, (transform as RectTransform).rect.height * 0.85f);
        _gridLayoutGroup.padding.left = Mathf.FloorToInt(width * 0.1f);
        _gridLayoutGroup.padding.right = Mathf.FloorToInt(width * 0.1f);
        _gridLayoutGroup.cellSize = Vector2.one * cellWidth;
        _gridLayoutGroup.spacing = new Vector2(space, 0);
    }
}

// Stand-in for Unity's uGUI ScrollRect, layout groups and CanvasScaler, kept as data (engine not available here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        // Serialized as in Unity, so a scene or prefab fills it.
        [SerializeField]
        RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        Vector2 prevPosition;

        // As Unity's, a content move is reported once, in the frame's LateUpdate (no layout here: the
        // normalized position is not computed).
        protected virtual void LateUpdate()
        {
            if (m_Content == null || m_Content.anchoredPosition == prevPosition) return;
            prevPosition = m_Content.anchoredPosition;
            onValueChanged.Invoke(Vector2.zero);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}

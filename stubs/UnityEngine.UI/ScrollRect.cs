// Stand-in for Unity's UI ScrollRect (UnityEngine.UI): the normalized scroll position moves the content within the viewport.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private RectTransform ViewRect
        {
            get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
        }

        private void GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            Rect view = ViewRect.rect;
            viewMin = axis == 0 ? view.xMin : view.yMin;
            viewSize = axis == 0 ? view.width : view.height;
            Rect r = m_Content.rect;
            Vector3 a = ViewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
            Vector3 b = ViewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
            float lo = axis == 0 ? Mathf.Min(a.x, b.x) : Mathf.Min(a.y, b.y);
            float hi = axis == 0 ? Mathf.Max(a.x, b.x) : Mathf.Max(a.y, b.y);
            contentMin = lo;
            contentSize = hi - lo;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
            {
                return 0f;
            }
            GetBounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
            if (contentSize <= viewSize)
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        /// <summary>
        /// Nothing clamps the value or later pulls the content back, so a value outside 0 to 1
        /// leaves the content past its edge; Unity's ScrollRect does that in its own updates under
        /// Clamped or Elastic movement, and it also raises onValueChanged.
        /// </summary>
        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            GetBounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
            float offset = viewMin - value * (contentSize - viewSize) - contentMin;
            Vector3 local = m_Content.localPosition;
            if (axis == 0)
            {
                local.x += offset;
            }
            else
            {
                local.y += offset;
            }
            m_Content.localPosition = local;
        }
    }
}

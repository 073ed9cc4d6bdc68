// Stand-in for Unity's UI layout (UnityEngine.UI LayoutGroup, HorizontalLayoutGroup, LayoutRebuilder): lays children out in a row.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public abstract void CalculateLayoutInputHorizontal();
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        private readonly List<RectTransform> children = new List<RectTransform>();

        public override void CalculateLayoutInputHorizontal()
        {
            children.Clear();
            foreach (Transform child in transform)
            {
                var rt = child as RectTransform;
                if (rt != null && child.gameObject.activeInHierarchy)
                {
                    children.Add(rt);
                }
            }
        }

        public override void CalculateLayoutInputVertical() { }

        /// <summary>
        /// Children are placed left to right from the top-left corner at their Text preferred width
        /// or their current width, with none of the padding, spacing, child alignment or expansion
        /// that Unity's HorizontalLayoutGroup applies.
        /// </summary>
        public override void SetLayoutHorizontal()
        {
            float x = 0f;
            foreach (RectTransform rt in children)
            {
                Text text = rt.GetComponent<Text>();
                float width = text != null ? text.preferredWidth : rt.sizeDelta.x;
                rt.anchorMin = Vector2.up;
                rt.anchorMax = Vector2.up;
                rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
                rt.anchoredPosition = new Vector2(x + width * rt.pivot.x, rt.anchoredPosition.y);
                x += width;
            }
        }

        public override void SetLayoutVertical()
        {
            foreach (RectTransform rt in children)
            {
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -rt.sizeDelta.y * (1f - rt.pivot.y));
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (LayoutGroup group in layoutRoot.GetComponentsInChildren<LayoutGroup>())
            {
                group.CalculateLayoutInputHorizontal();
                group.CalculateLayoutInputVertical();
                group.SetLayoutHorizontal();
                group.SetLayoutVertical();
            }
        }
    }
}

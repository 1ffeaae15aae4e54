// Stand-in for the Unity engine (UnityEngine.UI): layout groups and LayoutRebuilder.
// A layout group places its active children in order (centred pivots): vertical top-down,
// horizontal left-right, grid row by row from the top left with every cell cellSize.
// It lays out in LateUpdate and on LayoutRebuilder.ForceRebuildLayoutImmediate.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's layout groups, these have no padding, child alignment or child size control:
    /// vertical and horizontal groups never resize children, and all groups start from the rect's
    /// top or left edge.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        protected List<RectTransform> ActiveChildren()
        {
            var list = new List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform c = transform.GetChild(i);
                if (c.gameObject.activeSelf && c is RectTransform rt) list.Add(rt);
            }
            return list;
        }

        protected Rect OwnRect() { var rt = transform as RectTransform; return rt == null ? new Rect(0, 0, 0, 0) : rt.rect; }

        internal abstract void Layout();

        /// <summary>
        /// Unity rebuilds layout during its canvas update only when the layout is marked dirty;
        /// here every group repositions its children on each LateUpdate.
        /// </summary>
        protected virtual void LateUpdate() => Layout();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void Layout()
        {
            float y = OwnRect().yMax;
            foreach (RectTransform c in ActiveChildren())
            {
                float h = c.rect.height;
                c.anchoredPosition = new Vector2(c.anchoredPosition.x, y - (1 - c.pivot.y) * h);
                y -= h + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        internal override void Layout()
        {
            float x = OwnRect().xMin;
            foreach (RectTransform c in ActiveChildren())
            {
                float w = c.rect.width;
                c.anchoredPosition = new Vector2(x + c.pivot.x * w, c.anchoredPosition.y);
                x += w + spacing;
            }
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        internal override void Layout()
        {
            List<RectTransform> children = ActiveChildren();
            Rect own = OwnRect();
            int cols;
            if (constraint == Constraint.FixedColumnCount) cols = constraintCount;
            else if (constraint == Constraint.FixedRowCount) cols = Mathf.CeilToInt(children.Count / (float)Mathf.Max(1, constraintCount));
            else cols = Mathf.FloorToInt((own.width + spacing.x + 0.001f) / (cellSize.x + spacing.x));
            cols = Mathf.Max(1, cols);
            for (int i = 0; i < children.Count; i++)
            {
                int col = i % cols, row = i / cols;
                RectTransform c = children[i];
                c.sizeDelta = cellSize;
                c.anchoredPosition = new Vector2(
                    own.xMin + col * (cellSize.x + spacing.x) + c.pivot.x * cellSize.x,
                    own.yMax - row * (cellSize.y + spacing.y) - (1 - c.pivot.y) * cellSize.y);
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            foreach (LayoutGroup g in layoutRoot.GetComponentsInChildren<LayoutGroup>()) g.Layout();
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.EventSystems): UIBehaviour and EventSystem with a UI raycast.
// RaycastAll returns the active, enabled UI Graphics with raycastTarget whose screen rectangle
// (RectTransform corners through Camera.main) contains the pointer position, top-most (last drawn) first.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;

        // The scene's EventSystem, or one made on first use (kept through scene loads).
        public static EventSystem current
        {
            get
            {
                if (currentSystem == null)
                {
                    currentSystem = Object.FindObjectOfType<EventSystem>();
                    if (currentSystem == null)
                    {
                        var go = new GameObject("EventSystem");
                        Object.DontDestroyOnLoad(go);
                        currentSystem = go.AddComponent<EventSystem>();
                    }
                }
                return currentSystem;
            }
            set => currentSystem = value;
        }

        protected virtual void OnEnable() { if (currentSystem == null) currentSystem = this; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<RaycastResult>();
            int depth = 0;
            foreach (GameObject go in SceneGraph.AllObjects(false))   // active objects in draw order
            {
                depth++;
                foreach (Graphic g in go.GetComponents<Graphic>())
                    if (g.enabled && g.raycastTarget && ScreenRect(g.rectTransform).Contains(eventData.position))
                    {
                        hits.Add(new RaycastResult { gameObject = go, depth = depth, screenPosition = eventData.position });
                        break;
                    }
            }
            hits.Reverse();   // drawn later == on top
            raycastResults.AddRange(hits);
        }

        // The screen-space bounding rectangle of a RectTransform (world corners through the main camera).
        internal static Rect ScreenRect(RectTransform rt)
        {
            if (rt == null) return Rect.zero;
            Rect r = rt.rect;
            Camera cam = Camera.main;
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            foreach (Vector2 c in new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax), new Vector2(r.xMax, r.yMin) })
            {
                Vector3 w = rt.TransformPoint(new Vector3(c.x, c.y, 0));
                Vector3 s = cam != null ? cam.WorldToScreenPoint(w) : w;
                xMin = Mathf.Min(xMin, s.x); xMax = Mathf.Max(xMax, s.x);
                yMin = Mathf.Min(yMin, s.y); yMax = Mathf.Max(yMax, s.y);
            }
            return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
        }
    }
}

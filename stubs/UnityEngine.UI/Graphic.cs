// Stand-in for the Unity engine (UnityEngine.UI): Graphic, MaskableGraphic, Image and Text (no rendering).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => GetComponent<RectTransform>();
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        // The RectTransform takes the sprite's pixel size.
        public override void SetNativeSize()
        {
            Sprite s = sprite;
            RectTransform rt = rectTransform;
            if (s == null || rt == null) return;
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;

        // Height of the text laid out in the RectTransform's width: lines * fontSize * 1.2,
        // where long lines wrap (a CJK character is fontSize wide, any other character half of it).
        public virtual float preferredHeight => LineCount(Width()) * fontSize * 1.2f;

        float Width() { RectTransform rt = rectTransform; return rt == null ? 0 : rt.rect.width; }

        string[] Lines() => (text ?? "").Replace("\r", "").Split('\n');

        float LineWidth(string line)
        {
            float w = 0;
            foreach (char c in line) w += c >= 0x2E80 ? fontSize : fontSize * 0.5f;
            return w;
        }

        int LineCount(float width)
        {
            int n = 0;
            foreach (string line in Lines())
                n += width <= 0 ? 1 : Mathf.Max(1, Mathf.CeilToInt(LineWidth(line) / width));
            return n;
        }
    }
}

// The start (stands in for the Unity editor's scene file): small helpers that build UI objects for OneScene.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class OneScene
{
    // A UI node: a GameObject with a RectTransform under parent, centred anchors and pivot,
    // anchoredPosition (x, y) and size (w, h) in canvas units (1080x1920, origin at the centre).
    static GameObject Node(Transform parent, string name, float x, float y, float w, float h, bool active = true)
    {
        var go = new GameObject(name);
        if (parent == null) go.SetActive(false);   // roots are built inactive, activated at the end
        var rt = go.AddComponent<RectTransform>();
        if (parent != null) rt.SetParent(parent, false);
        rt.localScale = Vector3.one;
        rt.sizeDelta = new Vector2(w, h);
        rt.anchoredPosition = new Vector2(x, y);
        if (!active) go.SetActive(false);
        return go;
    }

    static RectTransform RT(GameObject go) => (RectTransform)go.transform;

    static Image Img(Transform parent, string name, float x, float y, float w, float h, Sprite sprite = null, bool active = true)
    {
        GameObject go = Node(parent, name, x, y, w, h, active);
        var img = go.AddComponent<Image>();
        img.sprite = sprite ?? Spr(name);
        // Pictures on a button let its clicks through to the button (as their raycast target is off).
        if (parent != null && parent.GetComponent<Button>() != null) img.raycastTarget = false;
        return img;
    }

    // A full-size background image that catches clicks, as a dimmed pop-up backdrop would.
    static Image Backdrop(Transform parent, string name = "bg", float w = 1080, float h = 1920) => Img(parent, name, 0, 0, w, h);

    static Text Txt(Transform parent, string name, float x, float y, float w, float h, string text, int fontSize = 36, bool active = true)
    {
        GameObject go = Node(parent, name, x, y, w, h, active);
        var t = go.AddComponent<Text>();
        t.text = text;
        t.fontSize = fontSize;
        t.raycastTarget = false;
        return t;
    }

    // A button: Image (target graphic) + Button, optionally a "label" Text child and a listener.
    static Button Btn(Transform parent, string name, float x, float y, float w, float h, string label = null,
        UnityAction onClick = null, bool active = true, Sprite sprite = null)
    {
        Image img = Img(parent, name, x, y, w, h, sprite, active);
        var b = img.gameObject.AddComponent<Button>();
        b.targetGraphic = img;
        if (label != null) Txt(img.transform, "label", 0, 0, w, h, label, 40);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Slider Bar(Transform parent, string name, float x, float y, float w, float h, float value = 0)
    {
        GameObject go = Node(parent, name, x, y, w, h);
        var s = go.AddComponent<Slider>();
        Img(go.transform, "fill", 0, 0, w, h);
        s.value = value;
        return s;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

    // Blank placeholder sprites, one per name (sizes only matter for Image.SetNativeSize).
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    static Sprite Spr(string name, int w = 8, int h = 8)
    {
        string key = name + "@" + w + "x" + h;
        if (sprites.TryGetValue(key, out Sprite s) && s != null) return s;
        var tex = new Texture2D(w, h);
        tex.name = name;
        s = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        s.name = name;
        sprites[key] = s;
        return s;
    }

    // A listener to a public method of a component, by name (used for prefab buttons: see PrefabClick).
    static UnityAction Call(Component target, string method)
    {
        MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
        if (m == null) throw new MissingMethodException(target.GetType().Name, method);
        return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, m);
    }

    // Stands in for a serialized onClick entry inside a prefab: each instance wires its own button to
    // its own target when it wakes (Instantiate points the fields at the clone's objects).
    public sealed class PrefabClick : MonoBehaviour
    {
        public Button button;
        public Component target;
        public string method;

        void Awake()
        {
            if (button == null || target == null) return;
            button.onClick = new Button.ButtonClickedEvent();   // never share the prefab's event object
            button.onClick.AddListener(Call(target, method));
        }
    }
}

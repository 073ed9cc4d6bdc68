using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Build
{
    public static GameObject Object(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        bool ui = typeof(UIBehaviour).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(CanvasGroup) || typeof(T) == typeof(Canvas);
        GameObject go = ui ? Object(name, parent, typeof(RectTransform)) : Object(name, parent);
        return go.AddComponent<T>();
    }

    public static T Child<T>(Component parent, string name) where T : Component
    {
        return Add<T>(name, parent.transform);
    }

    public static Canvas Canvas(string name)
    {
        Canvas canvas = Add<Canvas>(name);
        canvas.gameObject.AddComponent<CanvasGroup>();
        return canvas;
    }

    public static EventSystem EventSystem()
    {
        return Add<EventSystem>("EventSystem");
    }

    public static Text Text(string name, Transform parent = null, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent = null)
    {
        Image image = Add<Image>(name, parent);
        image.sprite = Sprite(name);
        return image;
    }

    public static Button Button(string name, Transform parent = null, string label = null)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        Text(name + "Text", button.transform, label ?? name);
        return button;
    }

    public static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    public static Sprite Sprite(string name)
    {
        return Asset<Sprite>(name);
    }

    public static AudioClip Clip(string name)
    {
        return Asset<AudioClip>(name);
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = EngineHost.CreatePrefab(name);
        foreach (Type t in components) prefab.AddComponent(t);
        return prefab;
    }
}

// Helpers the scene builders use to make objects as a scene file holds them: named objects in a
// hierarchy, UI objects with a RectTransform, blank placeholder art, and buttons wired to the
// handler a scene would wire (a persistent call, which Instantiate points at the copies).
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    static Sprite s_Blank;

    public static GameObject Object(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Object(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Object(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A UI object at a position (from the centre of its parent) with a size.</summary>
    public static GameObject UI(string name, Transform parent, float x = 0f, float y = 0f, float width = 100f, float height = 100f)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>A screen-sized canvas at the origin, the root of a scene's UI.</summary>
    public static GameObject Canvas(string name)
    {
        GameObject go = UI(name, null, 0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);
        go.AddComponent<Canvas>();
        return go;
    }

    public static T With<T>(this GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static GameObject Inactive(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "", float x = 0f, float y = 0f)
    {
        Text t = UI(name, parent, x, y, 400f, 60f).AddComponent<Text>();
        t.text = text;
        t.color = Color.black;
        return t;
    }

    public static Image Image(string name, Transform parent, float x = 0f, float y = 0f, float width = 100f, float height = 100f)
    {
        Image image = UI(name, parent, x, y, width, height).AddComponent<Image>();
        image.sprite = BlankSprite();
        return image;
    }

    /// <summary>A button whose click calls the method by name on the target, as a scene's inspector wiring does.</summary>
    public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object argument = null, float x = 0f, float y = 0f)
    {
        Button button = Image(name, parent, x, y, 160f, 80f).gameObject.AddComponent<Button>();
        if (target != null)
            button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>Missing art: one blank placeholder sprite.</summary>
    public static Sprite BlankSprite()
    {
        if (s_Blank == null)
            s_Blank = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
        return s_Blank;
    }

    public static Material Material(Color color)
    {
        return new Material(Shader.Find("Standard")) { color = color };
    }

    /// <summary>A cube-like 3D object with a renderer (of the given colour) and a box collider.</summary>
    public static GameObject Solid(string name, Transform parent, Vector3 localPosition, Color color)
    {
        GameObject go = Object(name, parent, localPosition);
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>().sharedMaterial = Material(color);
        go.AddComponent<BoxCollider>();
        return go;
    }

    public static GameObject Prefab(GameObject go)
    {
        return Engine.MakePrefab(go);
    }
}

using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Small helpers that build objects as the Unity editor would hold them in a scene or prefab.
/// </summary>
public static class Build
{
    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        if (parent is RectTransform)
        {
            return UiNode(name, parent, active);
        }
        return Attach(new GameObject(name), parent, active);
    }

    public static GameObject UiNode(string name, Transform parent = null, bool active = true)
    {
        return Attach(new GameObject(name, typeof(RectTransform)), parent, active);
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        Type t = typeof(T);
        bool ui = t.Namespace == "UnityEngine.UI" || t == typeof(Canvas) || t.Name == "SkeletonGraphic" || t == typeof(RectTransform);
        GameObject go = ui ? UiNode(name, parent, active) : Node(name, parent, active);
        if (t == typeof(RectTransform))
        {
            return go.GetComponent<T>();
        }
        return go.AddComponent<T>();
    }

    public static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        GameObject go = UiNode(name, parent, active);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    public static Text Text(string name, Transform parent, string text = "", bool active = true)
    {
        Text t = Add<Text>(name, parent, active);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, bool active = true)
    {
        return Add<Image>(name, parent, active);
    }

    /// <summary>
    /// Sets a field by reflection, public or private, declared on the type or a base class. Arrays
    /// are converted element by element between GameObjects and components when the types differ.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(f.IsStatic ? null : target, Convert(value, f.FieldType));
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    private static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value))
        {
            return value;
        }
        if (type.IsArray && value is Array source)
        {
            Type element = type.GetElementType();
            Array result = Array.CreateInstance(element, source.Length);
            for (int i = 0; i < source.Length; i++)
            {
                result.SetValue(Convert(source.GetValue(i), element), i);
            }
            return result;
        }
        if (type == typeof(GameObject) && value is Component c)
        {
            return c.gameObject;
        }
        if (typeof(Component).IsAssignableFrom(type) && (value is GameObject || value is Component))
        {
            GameObject go = value as GameObject ?? ((Component)value).gameObject;
            MethodInfo get = Array.Find(typeof(GameObject).GetMethods(), m => m.Name == "GetComponent" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
            return get.MakeGenericMethod(type).Invoke(go, null);
        }
        MethodInfo op = type.GetMethod("op_Implicit", new[] { value.GetType() });
        if (op != null && op.ReturnType == type)
        {
            return op.Invoke(null, new[] { value });
        }
        return System.Convert.ChangeType(value, type);
    }

    private static GameObject Attach(GameObject go, Transform parent, bool active)
    {
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        if (!active)
        {
            go.SetActive(false);
        }
        return go;
    }

    /// <summary>
    /// A full-screen popup: "Overlay" dims (and stops taps on) what is behind, "BG" holds the
    /// content. Created inactive unless told otherwise.
    /// </summary>
    public static RectTransform Popup(string name, Transform parent, out RectTransform bg, bool overlay = true)
    {
        RectTransform popup = Panel(name, parent, 0f, 0f, Screen.width, Screen.height, false, false);
        Img("Overlay", popup, 0f, 0f, Screen.width, Screen.height).color = overlay ? new Color(0f, 0f, 0f, 0.6f) : Color.clear;
        bg = (RectTransform)Img("BG", popup, 0f, 0f, 1000f, 1100f).transform;
        return popup;
    }

    public static RectTransform Panel(string name, Transform parent, float x, float y, float w, float h, bool image, bool active = true)
    {
        GameObject go = UiNode(name, parent, active);
        if (image)
        {
            go.AddComponent<Image>();
        }
        return Place(go.transform, x, y, w, h);
    }

    public static Image Img(string name, Transform parent, float x, float y, float w, float h, bool active = true)
    {
        Image image = Image(name, parent, active);
        Place(image.transform, x, y, w, h);
        return image;
    }

    public static Text Label(string name, Transform parent, string text, float x, float y, bool active = true)
    {
        Text label = Text(name, parent, text, active);
        Place(label.transform, x, y, 300f, 80f);
        return label;
    }

    public static Button Btn(string name, Transform parent, UnityAction onClick, float x, float y, float w, float h, bool active = true)
    {
        Button button = Button(name, parent, onClick, active);
        Place(button.transform, x, y, w, h);
        return button;
    }

    /// <summary>
    /// A shop button that buys the product of its name from the store; the handler runs once the
    /// purchase is complete.
    /// </summary>
    public static IAPButton Purchase(string name, Transform parent, UnityAction onPurchaseComplete, float x, float y)
    {
        IAPButton button = Btn(name, parent, null, x, y, 400f, 100f).gameObject.AddComponent<IAPButton>();
        button.productId = name;
        button.onPurchaseComplete.AddListener(onPurchaseComplete);
        return button;
    }

    public static RectTransform Place(Transform t, float x, float y, float w, float h)
    {
        RectTransform rt = (RectTransform)t;
        rt.localPosition = new Vector3(x, y, 0f);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    public static void Set(object target, params object[] fieldsAndValues)
    {
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
        }
    }
}

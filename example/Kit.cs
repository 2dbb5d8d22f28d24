// Small builders shared by the scene and prefab code, and the host's stand-in for a scene EventTrigger.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The Image is added before the Button so the button has a graphic on its own object. A null
    /// onClick leaves the button with no listener, so a caller can first add the component that
    /// owns the handler and then wire it up.
    /// </summary>
    public static Button Btn(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var btn = go.AddComponent<Button>();
        if (onClick != null)
        {
            btn.onClick.AddListener(onClick);
        }
        return btn;
    }

    public static Text Txt(string name, Transform parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Img(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    public static Slider Sld(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Slider>();
    }

    public static TouchTrigger Touch(GameObject go)
    {
        return go.AddComponent<TouchTrigger>();
    }
}

/// <summary>
/// Forwards pointer down, up and drag events to whichever of the three delegates are set. An unset
/// delegate is skipped by the null-conditional call, so a caller can assign only the events it
/// needs.
/// </summary>
public class TouchTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public System.Action<PointerEventData> onDown, onUp, onDrag;

    public void OnPointerDown(PointerEventData eventData)
    {
        onDown?.Invoke(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onUp?.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag?.Invoke(eventData);
    }
}

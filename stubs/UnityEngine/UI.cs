// Stands in for the Unity engine's UI: canvas, graphics and controls that hold values, UnityEvent, and the event system's raycast.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>A screen-space canvas: a root canvas covers the screen, its world position is the screen centre in pixels.</summary>
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;

        internal override void OnAdded()
        {
            if (!(transform is RectTransform))
            {
                gameObject.AddComponent(typeof(RectTransform));
            }
            if (transform.parent == null)
            {
                RectTransform rt = (RectTransform)transform;
                rt.sizeDelta = new Vector2(Screen.width, Screen.height);
                rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>A copy for a cloned hierarchy: listeners on objects inside it call the copies.</summary>
        internal UnityEventBase Clone(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in listeners)
            {
                copy.listeners.Add(d.Target != null && map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (Delegate d in listeners.ToArray())
            {
                ((UnityAction)d)();
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Something drawn on a canvas; a raycast target blocks pointer events over its rect.</summary>
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        internal override void OnAdded()
        {
            if (!(transform is RectTransform))
            {
                gameObject.AddComponent(typeof(RectTransform));
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Slider : Selectable
    {
        private float valueField;

        public float maxValue { get; set; } = 1f;

        public float value
        {
            get => valueField;
            // Clamps to 0..maxValue. This stub has no minValue, wholeNumbers or onValueChanged,
            // while Unity's slider clamps between minValue and maxValue, rounds when wholeNumbers
            // is set and raises onValueChanged when the value changes.
            set => valueField = Mathf.Clamp(value, 0f, maxValue);
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        /// <summary>Nothing scrolls by itself here, so there is no movement to stop.</summary>
        public void StopMovement()
        {
        }
    }

    public class Outline : Behaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : Behaviour
    {
        /// <summary>
        /// Unity's EventSystem.current is null when no event system is active; this stub returns
        /// this shared instance instead.
        /// </summary>
        private static readonly EventSystem fallback = new EventSystem();

        /// <summary>The event system of the scene, or a stand-in when the scene has none.</summary>
        public static EventSystem current => Object.FindObjectOfType<EventSystem>() ?? fallback;

        /// <summary>
        /// The raycast-target graphics under the pointer, topmost first. A RectTransform's world
        /// position is taken as screen pixels; its rect (scaled and turned with it) is the hit area.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<RaycastResult> hits = new List<RaycastResult>();
            foreach (Transform root in Engine.roots.ToArray())
            {
                Visit(root, false, eventData.position, hits);
            }
            for (int i = hits.Count - 1; i >= 0; i--)
            {
                raycastResults.Add(hits[i]);
            }
        }

        private static void Visit(Transform t, bool inCanvas, Vector2 point, List<RaycastResult> hits)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf)
            {
                return;
            }
            inCanvas = inCanvas || go.GetComponent<Canvas>() != null;
            if (inCanvas && t is RectTransform rt)
            {
                foreach (Component comp in go.components)
                {
                    // Only raycastTarget is checked on the graphic; Unity's graphic raycaster also
                    // skips graphics that are disabled.
                    if (comp is Graphic g && g.raycastTarget && Hit(rt, point))
                    {
                        hits.Add(new RaycastResult { gameObject = go });
                        break;
                    }
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                Visit(child, inCanvas, point, hits);
            }
        }

        private static bool Hit(RectTransform rt, Vector2 point)
        {
            Rect r = rt.rect;
            Vector2[] corners =
            {
                rt.TransformPoint(new Vector3(r.xMin, r.yMin)),
                rt.TransformPoint(new Vector3(r.xMax, r.yMin)),
                rt.TransformPoint(new Vector3(r.xMax, r.yMax)),
                rt.TransformPoint(new Vector3(r.xMin, r.yMax)),
            };
            return Physics2D.InPolygon(corners, point);
        }
    }
}

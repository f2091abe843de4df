// Stand-in for the Unity engine's UI and events (not the real ones): texts, images, buttons and
// toggles keep their state; the host reads them for `show` and clicks them for `click`.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) { call(); } }
    }

    public class UnityEvent<T>
    {
        List<UnityAction<T>> listeners = new List<UnityAction<T>>();

        public void AddListener(UnityAction<T> call) { listeners.Add(call); }
        public void Invoke(T arg) { foreach (UnityAction<T> call in listeners.ToArray()) { call(arg); } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        /// <summary>
        /// No sprite gives null here, while Unity's Image falls back to its material's texture or a
        /// white one.
        /// </summary>
        public Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        [NonSerialized] public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        [SerializeField] bool m_IsOn;
        [NonSerialized] public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            // Unlike Unity's Toggle, setting isOn here updates no toggle group or checkmark
            // graphic.
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

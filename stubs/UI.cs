// Stands in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems: state only, listeners run when invoked, no layout.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> oyentes = new List<UnityAction>();
        public void AddListener(UnityAction call) { oyentes.Add(call); }
        public void Invoke() { foreach (var o in oyentes.ToArray()) o(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> oyentes = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { oyentes.Add(call); }
        public void Invoke(T0 arg0) { foreach (var o in oyentes.ToArray()) o(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public struct ColorBlock
    {
    }

    public struct SpriteState
    {
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
        public SpriteState spriteState;
        // Like the editor, a Selectable targets the Image on its own object.
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Runs onClick for any pointer event here, while Unity's Button reacts only to the left
        /// mouse button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float valor;
        public float value
        {
            get { return valor; }
            // Stores any value as given, whereas Unity's Slider first clamps it to
            // minValue..maxValue (0..1 by default) and rounds it when wholeNumbers is set.
            set { if (value == valor) return; valor = value; onValueChanged.Invoke(value); }
        }
    }

    public class GraphicRaycaster : BaseRaycaster { }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1 }
        public ScaleMode uiScaleMode;
        public float scaleFactor = 1f;
    }

}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult { }

    public abstract class BaseRaycaster : UIBehaviour { }

    // With no layout, a raycast into the interface finds nothing.
    public class EventSystem : UIBehaviour
    {
        static EventSystem actual;
        public static EventSystem current
        {
            get
            {
                if (actual == null) foreach (var c in StandIn.components) if (c is EventSystem e && !e.destroyed) { actual = e; break; }
                return actual;
            }
            set { actual = value; }
        }
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1,
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        void Ejecutar(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { Ejecutar(EventTriggerType.PointerEnter, eventData); }
    }
}

// Stand-in for UnityEngine.UI (uGUI) and Canvas/CanvasGroup: components that hold their values; Host.Click/Type/Drag drive them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    /// <summary>A group with interactable or blocksRaycasts off keeps the host from clicking the buttons below it.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable = true;

        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData() { }

            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;

        /// <summary>Keeps value within the options; the caption (printed by Host.Screen) is the selected option's text.</summary>
        public void RefreshShownValue() => value = options.Count == 0 ? 0 : Math.Clamp(value, 0, options.Count - 1);

        internal string caption => value >= 0 && value < options.Count ? options[value].text : "";
    }

    public class ScrollRect : UIBehaviour
    {
        public bool vertical = true;
        /// <summary>1 is the top of the content, 0 the bottom.</summary>
        public float verticalNormalizedPosition = 1f;
    }
}

// Stands in for TextMeshPro (TMPro): texts, dropdown and input field as state.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        BottomLeft = 1025, BottomRight = 1028,
    }

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text = "";
        /// <summary>
        /// Always false here, whereas TextMeshPro's input field reports true while it has keyboard
        /// focus.
        /// </summary>
        public bool isFocused { get { return false; } }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        readonly List<string> options = new List<string>();
        int valor;
        public int value
        {
            get { return valor; }
            set
            {
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == valor) return;
                valor = v;
                onValueChanged.Invoke(v);
            }
        }
        public void SetValueWithoutNotify(int v) { valor = options.Count == 0 ? 0 : Mathf.Clamp(v, 0, options.Count - 1); }
        public void ClearOptions() { options.Clear(); valor = 0; }
        public void AddOptions(List<string> nuevas) { options.AddRange(nuevas); }
    }
}

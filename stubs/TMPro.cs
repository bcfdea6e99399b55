// Stands in for TextMeshPro (TMPro): texts, dropdown and input field as state.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Justified = 528, Midline = 4610,
    }

    [Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16 }

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public FontStyles fontStyle;
        public bool enableWordWrapping = true;
        public bool richText = true;

        public void ForceMeshUpdate() { }
        public string GetParsedText() { return Regex.Replace(text ?? "", "<[^>]*>", ""); }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        public TMP_Text textComponent;
        string texto = "";
        public string text
        {
            get { return texto; }
            set { var v = value ?? ""; if (v == texto) return; texto = v; onValueChanged.Invoke(v); }
        }
        public void SetTextWithoutNotify(string v) { texto = v ?? ""; }
        public bool isFocused { get { return false; } }
        public void ActivateInputField() { }
        public void DeactivateInputField() { }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        int valor;
        public int value
        {
            get { return valor; }
            set
            {
                var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == valor) return;
                valor = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }
        public void SetValueWithoutNotify(int input) { valor = options.Count == 0 ? 0 : Mathf.Clamp(input, 0, options.Count - 1); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); valor = 0; RefreshShownValue(); }
        public void AddOptions(List<string> nuevas) { foreach (var s in nuevas) options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> nuevas) { options.AddRange(nuevas); RefreshShownValue(); }
        public void AddOptions(List<Sprite> nuevas) { foreach (var s in nuevas) options.Add(new OptionData(null, s)); RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = valor < options.Count ? options[valor].text : "";
        }
    }
}

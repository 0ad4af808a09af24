// Stand-in for TextMesh Pro's TMP_Dropdown: a list of options with the chosen index, shown in its
// caption text. Written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        private int mValue;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public TMP_Text captionText { get; set; }

        /// <summary>Setting it clamps to the options and tells the listeners when it changes.</summary>
        public int value { get { return mValue; } set { Set(value, true); } }

        public void SetValueWithoutNotify(int input) { Set(input, false); }

        private void Set(int v, bool notify)
        {
            v = options.Count == 0 ? 0 : Mathf.Clamp(v, 0, options.Count - 1);
            if (v == mValue) return;
            mValue = v;
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(v);
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = mValue < options.Count ? options[mValue].text : "";
        }

        public void ClearOptions() { options.Clear(); mValue = 0; RefreshShownValue(); }
        public void AddOptions(List<string> opts) { foreach (string o in opts) options.Add(new OptionData(o)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> opts) { options.AddRange(opts); RefreshShownValue(); }
    }
}

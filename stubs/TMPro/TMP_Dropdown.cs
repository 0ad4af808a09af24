// Stand-in for TextMesh Pro's TMP_Dropdown: a list of options with the chosen index, shown in its
// list. Written from the game's callers.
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
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        private int mValue;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>Setting it clamps to the options and tells the listeners when it changes.</summary>
        public int value
        {
            get { return mValue; }
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == mValue) return;
                mValue = v;
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions() { options.Clear(); mValue = 0; }
        public void AddOptions(List<string> opts) { foreach (string o in opts) options.Add(new OptionData(o)); }
    }
}

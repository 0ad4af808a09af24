// Stand-in for TextMesh Pro's TMP_Dropdown: a list of options with the chosen index, shown as its caption. A click
// opens the list, as the engine's does: a child per option showing its text; a click on one chooses it and the list
// closes. Written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler, IShownText
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        private int mValue;
        private GameObject mList;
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

        public string ShownText => options.Count == 0 ? "" : options[mValue].text;

        public void ClearOptions() { options.Clear(); mValue = 0; }
        public void AddOptions(List<string> opts) { foreach (string o in opts) options.Add(new OptionData(o)); }

        /// <summary>Opens the list ("Dropdown List/Item 2"), or closes it when it is open.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            if (mList != null) { Hide(); return; }
            mList = new GameObject("Dropdown List");
            mList.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                GameObject item = new GameObject("Item " + i);
                item.transform.SetParent(mList.transform, false);
                item.AddComponent<TextMeshProUGUI>().text = options[i].text;
                item.AddComponent<Button>().onClick.AddListener(() => { value = index; Hide(); });
            }
        }

        private void Hide() { Destroy(mList); mList = null; }
    }
}

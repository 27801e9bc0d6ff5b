using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A time field over a picker panel, on the hierarchy TimePickerCreator builds. The "Icon" in
    /// the field opens and closes the panel (shown by scale, as the creator hides it); the panel's
    /// hour, minute and second views hold one button per value, cloned from "Template". Picking a
    /// value, or typing "H:m:s" into the field, sets the time shown as "HH:mm:ss"; the clean
    /// button empties it.
    /// </summary>
    [DisallowMultipleComponent]
    public class TimePicker : MonoBehaviour
    {
        private InputField _inputField;
        private GameObject _cleanButton;
        private RectTransform _pickerPanel;
        private GameObject _template;
        private readonly List<RectTransform> _contents = new List<RectTransform>();
        private readonly int[] _time = new int[3];
        private bool _isEmpty = true;

        private void Awake()
        {
            _inputField = transform.Find(TimePickerCreator.InputField).GetComponent<InputField>();
            _inputField.onEndEdit.AddListener(OnEndEdit);
            _cleanButton = _inputField.transform.Find(TimePickerCreator.CleanButton).gameObject;
            _cleanButton.GetComponent<Button>().onClick.AddListener(Clean);
            var icon = _inputField.transform.Find(TimePickerCreator.Icon).gameObject;
            var iconButton = icon.GetComponent<Button>() ?? icon.AddComponent<Button>();
            iconButton.onClick.AddListener(TogglePanel);

            _pickerPanel = transform.Find(TimePickerCreator.PickerPanel) as RectTransform;
            _template = transform.Find(TimePickerCreator.Template).gameObject;
            var views = new[] { TimePickerCreator.HourView, TimePickerCreator.MinuteView, TimePickerCreator.SecondView };
            var counts = new[] { 24, 60, 60 };
            for (var part = 0; part < views.Length; part++)
            {
                var content = _pickerPanel.Find(views[part]).GetComponent<ScrollRect>().content;
                _contents.Add(content);
                for (var value = 0; value < counts[part]; value++) CreateItem(content, part, value);
            }
            Refresh();
        }

        private void CreateItem(RectTransform content, int part, int value)
        {
            var item = Instantiate(_template, content, false);
            item.name = value.ToString("00");
            item.transform.localScale = Vector3.one;
            item.GetComponentInChildren<Text>().text = item.name;
            item.GetComponent<Button>().onClick.AddListener(() => SetPart(part, value));
        }

        /// <summary>
        /// Lays the value buttons out in their columns: one column wide, the template's height.
        /// </summary>
        public void Refresh()
        {
            if (_pickerPanel == null) return;
            var width = _pickerPanel.rect.width / 3f;
            var height = (_template.transform as RectTransform).sizeDelta.y;
            foreach (var content in _contents)
            {
                for (var i = 0; i < content.childCount; i++)
                {
                    var rect = content.GetChild(i) as RectTransform;
                    rect.anchorMin = rect.anchorMax = new Vector2(0, 1);
                    rect.pivot = new Vector2(0, 1);
                    rect.sizeDelta = new Vector2(width, height);
                    rect.anchoredPosition = new Vector2(0, -i * height);
                }
                content.sizeDelta = new Vector2(content.sizeDelta.x, content.childCount * height);
            }
        }

        private void TogglePanel()
        {
            var open = _pickerPanel.localScale.x > 0f;
            _pickerPanel.localScale = open ? Vector3.zero : Vector3.one;
        }

        private void SetPart(int part, int value)
        {
            if (_isEmpty)
            {
                _time[0] = _time[1] = _time[2] = 0;
                _isEmpty = false;
            }
            _time[part] = value;
            Show();
        }

        private void OnEndEdit(string text)
        {
            TimeSpan span;
            if (!string.IsNullOrEmpty(text) && TimeSpan.TryParseExact(text, new[] { @"h\:m\:s", @"h\:m" }, CultureInfo.InvariantCulture, out span) && span.Days == 0)
            {
                _time[0] = span.Hours;
                _time[1] = span.Minutes;
                _time[2] = span.Seconds;
                _isEmpty = false;
            }
            else if (string.IsNullOrEmpty(text))
            {
                _isEmpty = true;
            }
            // Anything else is dropped: the field shows the time it had.
            Show();
        }

        private void Clean()
        {
            _isEmpty = true;
            Show();
        }

        private void Show()
        {
            _inputField.text = _isEmpty ? string.Empty : string.Format("{0:00}:{1:00}:{2:00}", _time[0], _time[1], _time[2]);
            _cleanButton.SetActive(!_isEmpty);
        }
    }
}

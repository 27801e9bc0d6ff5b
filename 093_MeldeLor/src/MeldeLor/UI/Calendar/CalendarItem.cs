using System;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI.Calendar
{
    /// <summary>
    /// One day cell of the calendar: a Toggle with a "Label" (the day number), a "Text" (lunar day,
    /// solar term or holiday, shown unless the style is Solar) and a "Flag" marker (shown in the
    /// WithFlag style on flagged days). Turning the toggle on reports its date.
    /// </summary>
    public class CalendarItem
    {
        private readonly Text _text;
        private readonly GameObject _flag;
        private WithTextSetting _textSetting;
        private Calendar.Style _style;
        private DateTime _date = DateTime.Today;

        public Toggle DayUi { get; private set; }

        public Text Label { get; private set; }

        public Calendar.SelectedDateTimeEvent OnSelectedDateTime { get; set; }

        public CalendarItem(Toggle toggle)
        {
            if (toggle == null)
            {
                throw new ArgumentNullException(nameof(toggle));
            }
            DayUi = toggle;
            Label = toggle.transform.Find("Label").GetComponent<Text>();
            var text = toggle.transform.Find("Text");
            _text = text != null ? text.GetComponent<Text>() : null;
            var flag = toggle.transform.Find("Flag");
            _flag = flag != null ? flag.gameObject : null;
            DayUi.onValueChanged.AddListener(OnValueChanged);
        }

        public Calendar.Style Style
        {
            get { return _style; }
            set
            {
                _style = value;
                Refresh();
            }
        }

        public void SetTextSetting(WithTextSetting textSetting)
        {
            _textSetting = textSetting;
        }

        public void SetDay(DateTime day)
        {
            _date = day.Date;
            Label.text = day.Day.ToString();
            Refresh();
        }

        public void Release()
        {
            DayUi.onValueChanged.RemoveListener(OnValueChanged);
        }

        private void Refresh()
        {
            if (_text != null)
            {
                var showText = _style != Calendar.Style.Solar && _textSetting != null;
                _text.gameObject.SetActive(showText);
                _text.text = showText ? _textSetting.GetText(_date) : string.Empty;
            }
            if (_flag != null)
            {
                _flag.SetActive(_style == Calendar.Style.WithFlag && _textSetting != null && _textSetting.GetFlag(_date) != null);
            }
        }

        private void OnValueChanged(bool isOn)
        {
            if (isOn) OnSelectedDateTime?.Invoke(new Calendar.CalendarDateTime(_date));
        }
    }
}

/*
 * Watches its own RectTransform each frame and calls Refresh on the TimePicker found among its
 * parents. This happens whenever width or height moves more than 0.0001 from the last recorded
 * size, with Start recording the first size. If no TimePicker is found, Refresh is skipped.
 */
using System;
using UnityEngine;

namespace MeldeLor.UI
{
    public class TimePickerPanel : MonoBehaviour
    {
        private TimePicker _timePicker;
        float _width;
        float _height;

        private RectTransform _transform;

        void Awake()
        {
            _timePicker = GetComponentInParent<TimePicker>();
            _transform = transform as RectTransform;
        }

        // Use this for initialization
        void Start()
        {
            _width = _transform.sizeDelta.x;
            _height = _transform.sizeDelta.y;
        }

        // Update is called once per frame
        void Update()
        {
            if (Math.Abs(_width - _transform.sizeDelta.x) > 0.0001f || Math.Abs(_height - _transform.sizeDelta.y) > 0.0001f)
            {
                _width = _transform.sizeDelta.x;
                _height = _transform.sizeDelta.y;
                _timePicker?.Refresh();
            }
        }
    }
}

/*
 * Watches a focused text field each frame and reports two kinds of change through Unity events:
 * the selected range, ordered so start is never after end, and the caret index. Awake seeds the
 * cached range with the whole current text. Update compares against the cached values, so
 * listeners hear about a change only when a value differs from the last one seen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MeldeLor.UI
{
    /// <summary>
    /// Carries the selection as x = start index and y = end index, both stored as floats.
    /// </summary>
    public class InputFieldSelectedEvent :UnityEvent<Vector2> { }
    public class InputFieldCaretPositionEvent:UnityEvent<int> { }

    public class InputFieldSelector : MonoBehaviour
    {
        /// <summary>
        /// 要选中的inputfield
        /// </summary>
        public InputFieldExtension InputField;

        /// <summary>
        /// 选中的范围发生变化事件
        /// </summary>
        public InputFieldSelectedEvent OnSelectedIndexChanged = new InputFieldSelectedEvent();

        /// <summary>
        /// 光标位置发生变化
        /// </summary>
        public InputFieldCaretPositionEvent OnCaretPositionValueChanged = new InputFieldCaretPositionEvent();

        //当前选中的开始和结束的索引
        private int _currentStartIndex = 0;
        private int _currentEndIndex = 0;

        //当前光标位置
        private int _currentCaretPosition = 0;
        private void Awake()
        {
            // This replaces any value assigned in the inspector, so the component must sit on the
            // same GameObject, because NoneInputting reads its text right after.
            InputField = transform.GetComponent<InputFieldExtension>();
            NoneInputting();
        }

        // Update is called once per frame
        private void Update()
        {
            if (InputField != null)
            {
                if (InputField.isFocused)
                {
                    //选中了
                    Inputting();

                    //传递光标位置
                    if (_currentCaretPosition != InputField.caretPosition)
                    {
                        // The cache starts at 0, so focusing with the caret at index 0 raises no
                        // event.
                        _currentCaretPosition = InputField.caretPosition;
                        OnCaretPositionValueChanged?.Invoke(_currentCaretPosition);
                    }
                }
            }
        }

        /// <summary>
        /// 没有选取时
        /// </summary>
        private void NoneInputting()
        {
            _currentStartIndex = 0;
            _currentEndIndex = InputField.text.Length;
        }

        /// <summary>
        /// 正在选取
        /// </summary>
        private void Inputting()
        {
            int startIndex = InputField.selectionAnchorPosition;
            int endIndex = InputField.selectionFocusPosition;
            // The anchor is where dragging began and the focus is where it ended, so a backward
            // drag with anchor 7 and focus 3 becomes start 3, end 7.
            if (startIndex > endIndex) //判断start与end，才能正常传递索引
            {
                int tempIndex = startIndex;
                startIndex = endIndex;
                endIndex = tempIndex;
            }

            // Because of the seed from NoneInputting, selecting all of a 5-character text as the
            // first range gives (0,5) and raises nothing.
            if (startIndex != _currentStartIndex || endIndex != _currentEndIndex)
            {
                _currentStartIndex = startIndex;
                _currentEndIndex = endIndex;

                OnSelectedIndexChanged?.Invoke(new Vector2(_currentStartIndex, _currentEndIndex));
            }
        }
    }
}

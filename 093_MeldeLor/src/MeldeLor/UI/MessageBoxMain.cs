/*
 * A message box that reports which of its buttons was pressed, as that button's index in a
 * serialized list, through a UnityEvent<int>. By default it destroys itself on that click.
 * Listeners are attached once in Awake, so buttons added to the list later are not wired.
 */
using System;
using System.Collections.Generic;
using MeldeLor.UI.Extension;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    [Serializable]
    public class MessageBoxEvent:UnityEvent<int>
    {
    }
    
    public class MessageBox : UIBehaviour
    {
        #region 公开获取值

        public MessageBoxEvent ClickEvent
        {
            get
            {
                return _clickEvent;
            }
            set
            {
                _clickEvent = value;
            }
        }

        public List<Button> Buttons
        {
            get { return _buttonGroup; }
            set { _buttonGroup = value; }
        }
        #endregion
        
        [SerializeField]
        private List<Button> _buttonGroup;
        //按下按钮后物体自动删除
        [SerializeField]
        private bool _destoryOnClick = true;
        [SerializeField]
        private MessageBoxEvent _clickEvent=new MessageBoxEvent();

        protected override void Awake()
        {
            base.Awake();
            RegisterClickEvent();
        }


        private void RegisterClickEvent()
        {
            // Null entries are skipped but still take up a place, so the indices of later buttons
            // do not change.
            foreach (var item in Buttons)
            {
                if(item == null) continue;
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Index from the list itself, e.g. the second button reports 1; a button
                    // listed twice reports its first index. It is taken before the box is
                    // destroyed, since destroyed buttons all compare equal.
                    var index = Buttons.IndexOf(item);
                    // DestroyImmediate runs before ClickEvent fires, so listeners are called after
                    // the box's GameObject is already gone.
                    if (_destoryOnClick)
                    {
                        DestroyImmediate(gameObject);
                    }
                    ClickEvent?.Invoke(index);
                });
            }
        }

    }
}

/*
 * Runs a small bind/discard control. On Awake it resolves an asset browser from the Autofac
 * container, finds the child InputField, and wires the Bind button and the optional Discard
 * button. Clicking Bind points the browser's bind callback at this component and opens the
 * browser. When an identifier comes back, it is written into the input field and passed to both
 * bind delegates, the second one together with Arugment. Discard raises both discard delegates.
 * Awake throws if no InputField is found.
 */
using Autofac;
using NAssetsDatabase.NEditor;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace NAssetsDatabase.Control
{
    public class NAssetResBinder : MonoBehaviour
    {
        /// <summary>
        /// 绑定事件
        /// </summary>
        public Action<string> OnBindEvent;

        /// <summary>
        /// Passed unchanged as the extra argument to OnBindEvent2 and OnDiscardEvent2, so one
        /// handler can tell several binders apart.
        /// </summary>
        public object Arugment;
        public Action<string,object> OnBindEvent2;

        /// <summary>
        /// 丢弃事件
        /// </summary>
        public Action OnDiscardEvent;

        public Action<object> OnDiscardEvent2;


        private InputField _inputField;
        private bool _dedtroy = false;
        private INAssetBrowser _browser;
        private object _target;

        /// <summary>
        /// 绑定的标识
        /// </summary>
        public string BindIdentifier => _inputField?.text;


        public void ResetIdentifierText()
        {
            if(_inputField != null)
                _inputField.text = string.Empty;
        }

        public void SetTarget(object target)
        {
            this._target = target;
        }

        private void Awake()
        {

            _browser   = DependencyInjection.Container.Resolve<INAssetBrowser>();
            _inputField = GetComponentInChildren<InputField>();
            if(_inputField == null)
            {
                throw new ArgumentException("NAsetBinder GetComponentInChildren has no inputField target!");
            }

            var btnBind = transform.Find("Bind").GetComponent<Button>();
            if (btnBind == null)
            {
                throw new ArgumentException("NAsetBinder GetComponentInChildren has no Bind button target!");
            }

            btnBind.onClick.AddListener(OnBtnBindClick);


            var btnDiscard = transform.Find("Discard");
            if (btnDiscard != null)
            {
                btnDiscard.GetComponent<Button>().onClick.AddListener(OnBtnDiscardClick);
            }
        }

        private void OnBtnBindClick()
        {

            // The browser's callback is assigned rather than added, so the next selection goes to
            // whichever caller set it last.
            _browser.OnAssetBindEvent = OnAssetBindEvent;
            _browser.OpenAssets();
        }


        private void OnDestroy()
        {
            _dedtroy = true;
        }

        private void OnAssetBindEvent(string identifier,int style,int lodlevel)
        {
            // Errors from setting the text or from either handler are logged with the identifier
            // instead of propagating into the browser. If OnBindEvent throws, OnBindEvent2 is not
            // called.
            try
            {
                _inputField.text = identifier;
                OnBindEvent?.Invoke(identifier);
                OnBindEvent2?.Invoke(identifier, Arugment);

            }
            catch(Exception e)
            {
                Debug.LogError("资源绑定异常：" + identifier + ", 异常：" + e); 
            }
        }

        private void OnBtnDiscardClick()
        {
            OnDiscardEvent?.Invoke();
            OnDiscardEvent2?.Invoke(Arugment);
        }
    }
}

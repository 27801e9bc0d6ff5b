using Autofac;
using Common;
using Common._3dpControl;
using NAssetsDatabase;
using Newtonsoft.Json;
using MeldeLor.UI;
using System;
using UICommon._3dpControl;
using UnityButton;
using UnityEngine;
using UnityImage;
using UnitySlider;
using UnityText;
using UnityToggle;
using PlayProgressControl;

namespace VoiceRecordControl
{
    public class VoiceRecordControl : Common._3dpControl.Control
    {
        private string _fileName = "Clip";
        private string _saveAsPath = "";
        private string _defaultPath = "";
        private VoiceRecorder _voiceRecord;
        private VoiceFunc _fuc;

        public UnityImage.UnityImage MicIcon;
        public UnityImage.UnityImage RedLine;
        public UnityButton.UnityButton DeleteButton;
        public UnityButton.UnityButton SaveButton;
        public UnityButton.UnityButton ConfirmButton;
        public UnityToggle.UnityToggle PlayToggle;
        public UnityButton.UnityButton RecordToggle;
        public PlayProgressControl.PlayProgressControl MicSlider;      
        public UnityText.UnityText BottomTimeText;
        public UnityText.UnityText BottomTipsText;
        public UnityText.UnityText BottomPureTimeText;
        public UnityText.UnityText BottomPureTipsText;

   
        /// <summary>
        /// For PURE_VOICE, only the bottom time text, bottom tips text and red play-head line are
        /// flagged internal; the mic icon, every button, the slider and the pure-mode texts are
        /// cleared.
        /// </summary>
        private void PureMode()
        {
            IsInternal(true
                , true, true, false, false, false, false, false, false, false, false, false);
        }

        /// <summary>
        /// For ALL, this flags the mic icon, the mic slider and both pure-mode texts; WithoutRule
        /// passes the same twelve values, so ALL and WITHOUT_RULER give identical flags.
        /// </summary>
        private void FullMode()
        {
            IsInternal(false
                , false, false, true, false, false, false, false, false, true,true,true);
        }

        private void Base()
        {
            // Same as FullMode plus the delete and save buttons.
            IsInternal(false
                , false, false, true, true, true, false, false, false, true, true, true);
        }

        private void WithoutRule()
        {
            IsInternal(false
                , false, false, true, false, false, false, false, false, true, true, true);

        }

        /// <summary>
        /// Argument order matches the calls below; each call reaches every active Control under
        /// that child, not just the child itself.
        /// </summary>
        private void IsInternal(
            bool bottomTime
            , bool bottomTips
            , bool redline
            , bool mic
            , bool delete
            , bool save
            , bool confirm
            , bool playtg
            , bool record
            , bool micslider
            , bool bottompuretime
            ,bool bottompuretips
           
            )
        {
           
            SetInternal(BottomTimeText.gameObject,bottomTime);
            SetInternal(BottomTipsText.gameObject,bottomTips);
            SetInternal(RedLine.gameObject,redline);
            SetInternal(MicIcon.gameObject,mic);
            SetInternal(DeleteButton.gameObject,delete);
            SetInternal(SaveButton.gameObject,save);
            SetInternal(ConfirmButton.gameObject,confirm);
            SetInternal(PlayToggle.gameObject,playtg);
            SetInternal(RecordToggle.gameObject,record);
            SetInternal(MicSlider.gameObject,micslider);
            SetInternal(BottomPureTimeText.gameObject, bottompuretime);
            SetInternal(BottomPureTipsText.gameObject, bottompuretips);
        }

        /// <summary>
        /// The style lives on the VoiceRecorder rather than in this class, so both accessors need
        /// OnAwake to have run; the setter also reapplies the matching flag preset.
        /// </summary>
        public RecordStyle Style 
        {
            get
            {
                return _voiceRecord.Style;
            }
              
            set
            {
                _voiceRecord.Style = value;
                CheckStyle(value);
            }

        }

        private void CheckStyle(RecordStyle value)
        {
            // A value outside the four listed cases leaves every flag as it was.
            switch (value)
            {
                case RecordStyle.ALL:
                    FullMode();
                    break;

                case RecordStyle.BASE:
                    Base();
                    break;

                case RecordStyle.PURE_VOICE:
                    PureMode();
                    break;

                case RecordStyle.WITHOUT_RULER:
                    WithoutRule();
                    break;
            }
        }


        public string FileName
        {
            get
            {
                return _fileName;
            }
               
            // While VoiceFunc has not been fetched, the name is only kept here; the shown code
            // does not forward it later.
            set
            {
                _fileName = value;
                if (_fuc != null)
                    _fuc.FileName = _fileName;
            }
               
        }

        /// <summary>
        /// Newtonsoft skips this and DefaultPath when serializing, while FileName and Style are
        /// written.
        /// </summary>
        [JsonIgnore]
        public string SaveAsPath
        {
            get
            {             
                return _saveAsPath;
            }
                

            set
            {
                _saveAsPath = value;
                _fuc.SaveAsPath = _saveAsPath;
            }
                
        }

        [JsonIgnore]
        public string DefaultPath
        {
            get
            {
                return _defaultPath;
            }

            set
            {
                _defaultPath = value;
                _voiceRecord.StoragePath = _defaultPath;
            }

        }
       
        /// <summary>
        /// Both components are looked up on this same GameObject, so the control must carry them.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
             _voiceRecord = GetComponent<VoiceRecorder>();
            _fuc = GetComponent<VoiceFunc>();

            
          
        }

       
       
        protected override void OnStart()
        {
           
            base.OnStart();

            // The self-assignment reads the style stored on the recorder and runs the setter,
            // which applies the preset once the factory has filled the child fields.
            Style = Style;
            // The presets can clear the flag on the slider and everything under it (PURE_VOICE
            // does), so the handle is set internal afterwards in every style.
            SetInternal(MicSlider.UnitySlider.Handle.gameObject,true);


        }

        private void SetInternal(GameObject objControl, bool iinternal)
        {
            if (objControl == null)
                throw new ArgumentNullException("objControl");

            // This overload returns matching components on the object itself and its descendants,
            // skipping inactive GameObjects.
            Control[] children = objControl.GetComponentsInChildren<Control>();
            if (children == null)
                throw new NotSupportedException("设置对象必须是Control!");

            foreach (Control child in children)
            {
                ((IControl)child).IsInternalControl = iinternal;
            }
        }
    }
}

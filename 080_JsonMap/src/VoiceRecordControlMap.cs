/*
 * Fills an existing VoiceRecordControl from a JSON object, with every part filled in place. The
 * mic icon and red line go to UnityImageMap, and the delete, save, confirm and record entries go
 * to UnityButtonMap. The play entry goes to UnityToggleMap, the mic slider to
 * PlayProgressControlMap, and the four bottom texts to UnityTextMap. The style enum and file name
 * are then set directly. The control's OnDeserialized runs only after every part has been loaded.
 */
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using VoiceRecordControl;
using SimpleJSON;

namespace JsonMap
{
    [Register(typeof(IMap), typeof(VoiceRecordControl.VoiceRecordControl))]
    public class VoiceRecordControlMap : ControlMap
    {
        #region Define json key

        public const string MicIcon = "MicIcon"; // 话筒

        public const string RedLine = "RedLine"; // 红线

        public const string DeleteButton = "DeleteButton"; // 删除按钮

        public const string SaveButton = "SaveButton"; // 保存按钮

        public const string ConfirmButton = "ConfirmButton"; // 确认按钮

        public const string PlayToggle = "PlayToggle"; // 播放切换按钮

        public const string RecordToggle = "RecordToggle"; // 录音切换按钮

        public const string MicSlider = "MicSlider"; // 话筒滑块

        public const string BottomTimeText = "BottomTimeText"; // 底部时间

        public const string BottomTipsText = "BottomTipsText"; // 底部信息

        public const string BottomPureTimeText = "BottomPureTimeText"; // 底部时间文本

        public const string BottomPureTipsText = "BottomPureTipsText"; // 底部提示文本

        public const string Style = "Style"; // 样式

        public const string FileName = "FileName"; // 保存文件名

        #endregion

        #region Implement elements of IMap



        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="jsonNode"></param>
        /// <returns></returns>
        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);
            // The base pass runs even when the node is not an object; only the keys below are
            // skipped in that case.
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;
            // The as-cast gives null for other types, so callers must pass a VoiceRecordControl
            // whenever any key below is present.
            VoiceRecordControl.VoiceRecordControl voiceRecordControl = obj as VoiceRecordControl.VoiceRecordControl;
            JSONObject jsonObject = (JSONObject)jsonNode;

            if (jsonObject.HasKey(MicIcon))
            {
                new UnityImageMap().PopulateObject(voiceRecordControl.MicIcon, jsonObject[MicIcon]);
            }

            if (jsonObject.HasKey(RedLine))
            {
                new UnityImageMap().PopulateObject(voiceRecordControl.RedLine, jsonObject[RedLine]);
            }

            if (jsonObject.HasKey(DeleteButton))
            {
                new UnityButtonMap().PopulateObject(voiceRecordControl.DeleteButton, jsonObject[DeleteButton]);
            }

            if (jsonObject.HasKey(SaveButton))
            {
                new UnityButtonMap().PopulateObject(voiceRecordControl.SaveButton, jsonObject[SaveButton]);
            }

            if (jsonObject.HasKey(ConfirmButton))
            {
                new UnityButtonMap().PopulateObject(voiceRecordControl.ConfirmButton, jsonObject[ConfirmButton]);
            }

            if (jsonObject.HasKey(PlayToggle))
            {
                // PlayToggle takes the toggle keys, including IsOn and the checkmark image.
                new UnityToggleMap().PopulateObject(voiceRecordControl.PlayToggle, jsonObject[PlayToggle]);
            }

            if (jsonObject.HasKey(RecordToggle))
            {
                // RecordToggle is filled by UnityButtonMap, so its JSON uses the button keys
                // rather than the toggle keys used for PlayToggle.
                new UnityButtonMap().PopulateObject(voiceRecordControl.RecordToggle, jsonObject[RecordToggle]);
            }

            if (jsonObject.HasKey(MicSlider))
            {
                // The mic slider shares the progress control map with the video player's progress
                // bar.
                new PlayProgressControlMap().PopulateObject(voiceRecordControl.MicSlider, jsonObject[MicSlider]);
            }

            if (jsonObject.HasKey(BottomTimeText))
            {
                // There are two pairs of bottom texts, the plain pair and the Pure pair. Each of
                // the four has its own key and node.
                new UnityTextMap().PopulateObject(voiceRecordControl.BottomTimeText, jsonObject[BottomTimeText]);
            }

            if (jsonObject.HasKey(BottomTipsText))
            {
                new UnityTextMap().PopulateObject(voiceRecordControl.BottomTipsText, jsonObject[BottomTipsText]);
            }

            if (jsonObject.HasKey(BottomPureTimeText))
            {
                new UnityTextMap().PopulateObject(voiceRecordControl.BottomPureTimeText, jsonObject[BottomPureTimeText]);
            }

            if (jsonObject.HasKey(BottomPureTipsText))
            {
                new UnityTextMap().PopulateObject(voiceRecordControl.BottomPureTipsText, jsonObject[BottomPureTipsText]);
            }

            if (jsonObject.HasKey(Style))
            {
                // RecordStyle is parsed by exact member name. An unknown name throws
                // ArgumentException before FileName is read.
                voiceRecordControl.Style = (RecordStyle)System.Enum.Parse(typeof(RecordStyle), jsonObject[Style].Value);
            }

            if (jsonObject.HasKey(FileName))
            {
                // The file name is stored as given in the JSON, with no check of its form.
                voiceRecordControl.FileName = jsonObject[FileName].Value;
            }
            Control component = obj as Control;
            if(component != null
                && !component.Is3dpControl)
                component.OnDeserialized();
            return obj;
        }

        #endregion
    }
}

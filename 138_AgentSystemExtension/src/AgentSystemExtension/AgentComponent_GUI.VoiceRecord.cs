/*
 * Each of these four setters uses the same steps for a voice-record control: it resolves the guid
 * through FindControl, casts the result with as, logs an error and returns when the cast yields
 * null, and otherwise assigns one property taken directly from the script argument. A null or
 * empty guid, or a guid with no GameObject, throws inside FindControl before the null check is
 * reached.
 */
using AgentAttributeInCSharp;
using MeldeLor.UI;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace AgentSystemExtension
{
    public partial class AgentComponent_GUI
    {
        /// <summary>
        ///  设置默认文件路径：存储文件无自定义路径时，存储该文件到默认路径
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetDefaultPath(string guid,string path)
        {
            VoiceRecordControl.VoiceRecordControl ui = FindControl(guid) as VoiceRecordControl.VoiceRecordControl;
            // The null branch only covers a control that is not a VoiceRecordControl, because
            // FindControl throws for an unknown guid.
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
            // The path is stored as given, with no check for null, empty or malformed values.
            ui.DefaultPath = path;
        }

        /// <summary>
        ///  设置自定义文件路径：存储文件时，提供自定义路径
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetSaveAsPath(string guid, string path)
        {
            VoiceRecordControl.VoiceRecordControl ui = FindControl(guid) as VoiceRecordControl.VoiceRecordControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
            // Like DefaultPath, this is assigned unchecked.
            ui.SaveAsPath = path;
        }

        /// <summary>
        ///  设置录音机样式：有音量、无音量样式
        /// 
        /// </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetRecorderStyle(string guid, int style)
        {
            VoiceRecordControl.VoiceRecordControl ui = FindControl(guid) as VoiceRecordControl.VoiceRecordControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
            // The int is cast to RecordStyle without a range check, so an undefined value such as
            // 99 is stored as is.
            ui.Style = (RecordStyle)style;
        }

        /// <summary>
        ///  设置文件名
        /// 
        ///   </summary>
        [AgentAttriInFunction(LuaAccess = LUAACCESSTYPE.cs, FuncNetPro = FUNCNETPRO.NOT)]
        public void SetFileName(string guid, string fileName)
        {
            VoiceRecordControl.VoiceRecordControl ui = FindControl(guid) as VoiceRecordControl.VoiceRecordControl;
            if (ui == null)
            {
                Debug.LogErrorFormat("没有找到3dp ui --- guid : {0}", guid);
                return;
            }
            // The file name is passed through unchanged.
            ui.FileName = fileName;
        }
    }
}

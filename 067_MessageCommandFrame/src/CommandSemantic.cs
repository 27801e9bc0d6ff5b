using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MessageCommandFrame
{
    /// <summary>
    /// The reply of the voice/semantic service that a Command wraps:
    /// {"rc":0,"text":"...","service":"...","param":{"intent":...,"slots":[...]},"semantic":[{"intent":...,"slots":[{"key":...,"normValue":...},...]},...],"answer":{"text":...}}.
    /// param is the semantic of the request; semantic lists the reply's. The character's values are slots by key:
    /// sayings "speechText" (the intent 3D_Character_Speech), states "state", faces "faceType", menus
    /// "additionalMenu", the speaking role "roleName"; a role switch is the "roleName" of the intent 3D_CharacterEx_Switch.
    /// </summary>
    public class CommandMessage
    {
        public const string INTENT_SwitchRole = "3D_CharacterEx_Switch";
        public const string KEY_Saying = "speechText";
        public const string KEY_State = "state";
        public const string KEY_FaceType = "faceType";
        public const string KEY_AdditionalMenu = "additionalMenu";
        public const string KEY_RoleName = "roleName";

        public int Rc;
        public string Text = string.Empty;
        public string Service = string.Empty;
        public CommandSemantic Param;
        public List<CommandSemantic> Semantics = new List<CommandSemantic>();
        public CommandAnswer Answer = new CommandAnswer();

        /// <summary>Reads the reply; null leaves every value empty.</summary>
        public void Parse(JObject jObj)
        {
            if (jObj == null)
                return;
            Rc = JsonHelper.GetJObjIntValByKey(jObj, "rc");
            Text = JsonHelper.GetJObjStrValByKey(jObj, "text");
            Service = JsonHelper.GetJObjStrValByKey(jObj, "service");
            Param = CommandSemantic.Parse(JsonHelper.GetJObjByKey(jObj, "param"));
            JArray semantics = JsonHelper.GetJArrayByKey(jObj, "semantic");
            if (semantics != null)
            {
                foreach (var item in semantics.OfType<JObject>())
                    Semantics.Add(CommandSemantic.Parse(item));
            }
            Answer.Parse(JsonHelper.GetJObjByKey(jObj, "answer"));
        }

        public List<CommandSemantic> GetSemanticsByIntent(string intent)
        {
            return Semantics.Where(s => s.Intent == intent).ToList();
        }

        /// <summary>The value of the request's slot valueName when the request's intent is intent; else empty.</summary>
        public string GetSlotValueFromParamsByIntent(string intent, string valueName)
        {
            if (Param == null || Param.Intent != intent)
                return string.Empty;
            return Param.GetValue(valueName);
        }

        public List<string> GetSlotsValuesFromIntent(string intent)
        {
            return GetSemanticsByIntent(intent).SelectMany(s => s.Slots).Select(slot => slot.NormValue).ToList();
        }

        public List<string> GetSlotsKeysFromIntent(string intent)
        {
            return GetSemanticsByIntent(intent).SelectMany(s => s.Slots).Select(slot => slot.Key).ToList();
        }

        /// <summary>The value of the first slot key among the semantics of intent; empty when none has it.</summary>
        public string GetValueByKey(string intent, string key)
        {
            return GetSemanticsByIntent(intent).Select(s => s.GetValue(key)).FirstOrDefault(v => v.Length > 0) ?? string.Empty;
        }

        public string GetRoleName()
        {
            return ValuesOf(KEY_RoleName).FirstOrDefault() ?? string.Empty;
        }

        public string GetSwitchRole()
        {
            return GetValueByKey(INTENT_SwitchRole, KEY_RoleName);
        }

        public List<string> GetSaying()
        {
            return ValuesOf(KEY_Saying);
        }

        public List<string> GetStates()
        {
            return ValuesOf(KEY_State);
        }

        public List<string> GetFaceTypes()
        {
            return ValuesOf(KEY_FaceType);
        }

        public List<string> GetAdditionalMenu()
        {
            return ValuesOf(KEY_AdditionalMenu);
        }

        /// <summary>The values of every slot key in the reply's semantics, in order.</summary>
        private List<string> ValuesOf(string key)
        {
            return Semantics.SelectMany(s => s.Slots).Where(slot => slot.Key == key).Select(slot => slot.NormValue).ToList();
        }
    }

    /// <summary>One semantic: an intent and its slots.</summary>
    public class CommandSemantic
    {
        public string Intent = string.Empty;
        public List<CommandSlot> Slots = new List<CommandSlot>();

        public static CommandSemantic Parse(JObject jObj)
        {
            var semantic = new CommandSemantic();
            if (jObj == null)
                return semantic;
            semantic.Intent = JsonHelper.GetJObjStrValByKey(jObj, "intent");
            JArray slots = JsonHelper.GetJArrayByKey(jObj, "slots");
            if (slots != null)
            {
                foreach (var slot in slots.OfType<JObject>())
                    semantic.Slots.Add(new CommandSlot
                    {
                        Key = JsonHelper.GetJObjStrValByKey(slot, "key"),
                        NormValue = JsonHelper.GetJObjStrValByKey(slot, "normValue"),
                    });
            }
            return semantic;
        }

        /// <summary>The value of the first slot key; empty when there is none.</summary>
        public string GetValue(string key)
        {
            var slot = Slots.FirstOrDefault(s => s.Key == key);
            return slot != null ? slot.NormValue : string.Empty;
        }
    }

    public class CommandSlot
    {
        public string Key = string.Empty;
        public string NormValue = string.Empty;
    }
}

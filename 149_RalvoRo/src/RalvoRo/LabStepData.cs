/*
 * Holds one lab step (ids, type and text content) and converts it to and from a flat LitJson
 * object with the keys ID, StepDisplayID, StepSortID, StepType and Content. GetJsonData always
 * writes all five keys, while SetJson reads only the keys present, so a partial object updates
 * just those fields and leaves the rest as they were.
 */
namespace RalvoRo
{
    using LitJson;

    public class LabStepData
    {
        /// <summary>
        /// The three ids start at -1 until set by the constructor or SetJson.
        /// </summary>
        private int _ID = -1;
        private int _StepDisplayID = -1;
        private int _StepSortID = -1;
        private EStepType _StepType;
        private string _Content = string.Empty;

        public LabStepData(int id = -1)
        {
            this.ID = id;
        }

        public JsonData GetJsonData()
        {
            // StepType is stored as its integer value: None 0, Txt 1, Image 2.
            return new JsonData { ["ID"] = this.ID, ["StepDisplayID"] = this.StepDisplayID, ["StepSortID"] = this.StepSortID, ["StepType"] = (int) this.StepType, ["Content"] = this.Content };
        }

        public void SetJson(JsonData data)
        {
            if (data.ContainsKey("ID"))
            {
                // LitJson's (int) cast needs an integer node; a value written as text or as a
                // fraction makes it throw.
                this.ID = (int) data["ID"];
            }
            if (data.ContainsKey("StepDisplayID"))
            {
                this.StepDisplayID = (int) data["StepDisplayID"];
            }
            if (data.ContainsKey("StepSortID"))
            {
                this.StepSortID = (int) data["StepSortID"];
            }
            if (data.ContainsKey("StepType"))
            {
                // An integer outside 0 to 2 still casts, giving an EStepType value with no named
                // member.
                this.StepType = (EStepType) ((int) data["StepType"]);
            }
            if (data.ContainsKey("Content"))
            {
                this.Content = (string) data["Content"];
            }
        }

        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        public int StepDisplayID
        {
            get
            {
                return this._StepDisplayID;
            }
            set
            {
                this._StepDisplayID = value;
            }
        }

        public int StepSortID
        {
            get
            {
                return this._StepSortID;
            }
            set
            {
                this._StepSortID = value;
            }
        }

        public EStepType StepType
        {
            get
            {
                return this._StepType;
            }
            set
            {
                this._StepType = value;
            }
        }

        public string Content
        {
            get
            {
                return this._Content;
            }
            set
            {
                this._Content = value;
            }
        }

        public enum EStepType
        {
            None,
            Txt,
            Image
        }
    }
}

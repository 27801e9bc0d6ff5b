/*
 * Small data carriers shared by owners, the action queue and pipe setup. OwnerParameter is a
 * mutable flag holder. An OwnerActionQueue keeps references to one or two of them and counts as
 * active only while none of them is marked destroyed. PipeData fills the pipe settings and both
 * end channels from a JSON object, leaving absent keys at their defaults.
 */
using System;
using RalvoRo.ChemistryEngine.Interface;
// 各类数据结构
namespace RalvoRo.ChemistryContainer
{
    class OwnerParameter
    {
        /// <summary>
        /// Setting this to true deactivates every queued action that holds this same instance.
        /// </summary>
        public bool isDestroy { get; set; }
        public OwnerParameter(bool isDestroy)
        {
            this.isDestroy = isDestroy;
        }
    }
    /// <summary>
    /// 预先增加一个 对返回对应唯一物料等的支持
    /// </summary>
    public class FutureArtID
    {
        public string newArtID { get; private set; }
        public bool isReady { get; private set; }
        public FutureArtID()
        {
            newArtID = null;
            isReady = false;
        }
        /// <summary>
        /// Until SetData runs, newArtID is null and isReady is false, so readers should check
        /// isReady first; calling SetData again overwrites the id.
        /// </summary>
        public void SetData(string newArtID)
        {
            this.newArtID = newArtID;
            this.isReady = true;
        }

    }

    class PipeData : OwnerData
    {
        public string PipeType;
        public string PipeName;
        public double Radius;
        public double Length;
        public ChannelData StartChannelData;
        public ChannelData EndChannelData;
        public double HeatRate;
        public PipeData(LitJson.JsonData jsonData)
        {
            DataType = OwnerDataType.Pipe;
            SetJsonData(jsonData);
        }

        /// <summary>
        /// Every key is optional. A missing key leaves its field unchanged, so a fresh PipeData
        /// keeps null strings, zero numbers and null channel data.
        /// </summary>
        public void SetJsonData(LitJson.JsonData jsonDatas)
        {
            if (jsonDatas.ContainsKey("Name"))
            {
                PipeName = (string)(jsonDatas["Name"]);
            }
            if (jsonDatas.ContainsKey("Type"))
            {
                PipeType = (string)(jsonDatas["Type"]);
            }
            if (jsonDatas.ContainsKey("Radius"))
            {
                Radius = (double)(jsonDatas["Radius"]);
            }
            if (jsonDatas.ContainsKey("Length"))
            {
                Length = (double)(jsonDatas["Length"]);
            }
            if (jsonDatas.ContainsKey("HeatRate"))
            {
                HeatRate = (double)(jsonDatas["HeatRate"]);
            }
            if (jsonDatas.ContainsKey("StartChannel"))
            {
                StartChannelData = new ChannelData(jsonDatas["StartChannel"]);
            }
            if (jsonDatas.ContainsKey("EndChannel"))
            {
                EndChannelData = new ChannelData(jsonDatas["EndChannel"]);
            }
        }

    }

    class OwnerActionQueue
    {
        public Action action { get; private set; }
        private readonly OwnerParameter ownerPara1;
        private readonly OwnerParameter ownerPara2;

        /// <summary>
        /// ownerPara2 is optional, for actions that involve a second owner.
        /// </summary>
        public OwnerActionQueue(Action action, OwnerParameter ownerPara1, OwnerParameter ownerPara2 = null)
        {
            this.action = action;
            this.ownerPara1 = ownerPara1;
            this.ownerPara2 = ownerPara2;
        }

        public bool IsActive
        {
            get
            {
                return CheckActive();
            }
        }

        /// <summary>
        /// A null or destroyed ownerPara1 makes the entry inactive; with no second parameter, only
        /// the first one counts. Example: para1 alive and para2 destroyed gives false.
        /// </summary>
        private bool CheckActive()
        {
            if (ownerPara1 == null)
            {
                return false;
            }
            if (ownerPara1.isDestroy)
            {
                return false;
            }
            if (ownerPara2 == null)
            {
                return true;
            }
            return !ownerPara2.isDestroy;
        }

    }
}

using System.Collections;

namespace BluePrint
{
    // second copy of BPDefine.cs's DataContainerType (built there; no file uses its values)
    // public enum DataContainerType
    // {
    //     ArrayList,
    //     Dictionary,
    // }

    /// <summary>
    /// Process only does the base behaviour. Data returns whatever was last assigned.
    /// </summary>
    public class DataNodeContainerGainer : CBaseBluePrintNode
    {
        public CInputProperty InputContainer;
        public CInputProperty InputKey;


        public DataContainerType ContainerType;

        private COutputProperty data;
        public COutputProperty Data { get { Process(); return data; } set { data = value; } }

        public override void Process()
        {
            base.Process();
        }
    }
}

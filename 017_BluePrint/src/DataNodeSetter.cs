/*
 * Flow node that writes a value into a referenced DataNode's output and then passes control to
 * nextNode. Reading Data first fills an empty input from the referenced node and replaces a bare
 * object placeholder with the current value. As a result, an unconnected setter writes back the
 * existing value.
 */
namespace BluePrint
{
    public class DataNodeSetter : CBaseBluePrintNode, INextNode, IBluePrintData
    {
        public DataNode Refence;
        public CInputProperty InputData;

        private COutputProperty data;

        public COutputProperty Data
        {
            get
            {
                if(InputData.ObjectProperty == null)
                {
                    // An unset input takes the referenced node's present value, so processing
                    // afterwards rewrites that same value.
                    InputData.ObjectProperty = Refence.Data.ObjectProperty;
                }
                if (InputData.ObjectProperty?.GetType() == typeof(object)) // 针对空值情况，赋值为data的类型
                {
                    InputData.ObjectProperty = data.ObjectProperty;
                }
                return data;
            }
            set { data = value; }
        }
        public CBaseBluePrintNode nextNode { get; set; }

        public DataNodeSetter(DataNode dataNode, string nodeGuid,BPManager bPMng ) : base(nodeGuid)
        {
            this.Refence = dataNode;
            this.data = Refence?.Data;
            this.type = BluePrintType.Data_Setter;
            this.InputData = new CInputProperty();
            this.bpManager = bPMng;
        }

        public override void Process()
        {
            base.Process();
            // 执行完setter本身逻辑后 运行链接的方法
            data.ObjectProperty = InputData.ObjectProperty;
            if (nextNode != null)
            {
                nextNode.Process();
            }
        }

        /// <summary>
        /// 复原数据结点的引用，用于debug验证数据
        /// </summary>
        public void ReCover()
        {
            // Re-reads the reference's Data, which also re-runs its guid lookup when the value is
            // empty.
            Data = Refence.Data;
        }
    }
}

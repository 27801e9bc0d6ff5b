/*
 * Control node that runs one of two branches depending on a boolean Condition input, which starts
 * as false.
 */
namespace BluePrint
{
    public class IfNode : CBaseBluePrintNode
    {
        public CInputProperty Condition;

        public CBaseBluePrintNode TrueNode = null;
        public CBaseBluePrintNode FalseNode = null;
        public IfNode(string nodeGuid) : base(nodeGuid)
        {
            this.type = BluePrintType.Control_IF;
            this.Condition = new CInputProperty() { ObjectProperty = false };
        }

        public override void Process()
        {
            // A null Condition runs neither branch, and a branch with no node attached is skipped.
            if (Condition.ObjectProperty != null && (bool)Condition.ObjectProperty)
            {
                if (TrueNode != null)
                {
                    TrueNode.Process();
                }
            }
            else if (Condition.ObjectProperty != null && (bool)Condition.ObjectProperty == false)
            {
                if (FalseNode != null)
                {
                    FalseNode.Process();
                }
            }
        }

        public override void Destory()
        {
            base.Destory();
            this.Condition = null;
        }

    }

}

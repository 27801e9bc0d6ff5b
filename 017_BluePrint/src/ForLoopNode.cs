/*
 * Control node that runs its body Count times and then its completion branch.
 */
namespace BluePrint
{
    public class ForLoopNode : CBaseBluePrintNode
    {
        public CInputProperty Count;

        public CBaseBluePrintNode LoopBodyNode = null;
        public CBaseBluePrintNode CompletedNode = null;


        public ForLoopNode(string nodeGuid) : base(nodeGuid)
        {
            this.type = BluePrintType.Control_ForLoop;
            this.Count = new CInputProperty() { ObjectProperty = 0 };
        }

        public override void Process()
        {
            // Count is converted on each Process. A value of 3 runs the body three times; 0 or a
            // negative value skips it and goes straight to CompletedNode.
            var count = System.Convert.ToInt32(Count.ObjectProperty);
            for (int i = 0; i < count; i++)
            {
                if (LoopBodyNode != null)
                {
                    LoopBodyNode.Process();
                }
            }
            // The completion branch runs after the loop whether or not the body ran.
            if (CompletedNode != null)
            {
                CompletedNode.Process();
            }
        } 

        public override void Destory()
        {
            base.Destory();
            this.Count = null;
        }
    }
}

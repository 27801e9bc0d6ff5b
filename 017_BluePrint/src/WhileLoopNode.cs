/*
 * Control node that repeats its body while the boolean Condition stays true, then runs its
 * completion branch.
 */
namespace BluePrint
{
    public class WhileLoopNode : BluePrint.CBaseBluePrintNode
    {
        public CInputProperty Condition;

        public CBaseBluePrintNode LoopBodyNode = null;
        public CBaseBluePrintNode CompletedNode = null;

        // 防止while循环出现死循环导致unity包工程 系统默认循环超过50次会自动跳出
        private readonly int Max_LoopCount = 50;

        public WhileLoopNode(string nodeGuid) : base (nodeGuid)
        {
            this.type = BluePrintType.Control_WhileLoop;
            this.Condition = new CInputProperty() { ObjectProperty = false };
        }

        public override void Process()
        {
            int loopCount = 0; // 循环次数
            // Condition is re-read before each pass, so the body must set it to false to end
            // early. If it stays true, the body runs exactly 50 times before the loop exits.
            while ((bool)Condition.ObjectProperty && LoopBodyNode != null && loopCount < Max_LoopCount)
            {
                LoopBodyNode.Process();
                loopCount++;
            }
            // CompletedNode runs after either exit, and also when no body is attached.
            if (CompletedNode != null)
            {
                CompletedNode.Process();
            }
        }


        public override void Destory()
        {
            base.Destory();
            this.Condition = null;
        }


    }
}

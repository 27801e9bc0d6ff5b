/*
 * Lifecycle states of an action, and the modes Play uses when called on an action that is still
 * running.
 */
namespace AgentSystemAction
{
    public enum ActionStatus
    {
        Invalid = 0,        /*!< 无效状态 */
        Running,            /*!< 运行中 */
        Stop,             /*!< 停止状态 */
    }

    public enum InteruptMode
    {
        DirectPlay = 0,
        StopPrev,        //如该动作正在执行,则中断之前动作
        NoInterupt,      //如果动作正在执行,不执行下一动作
    };
}

/*
 * Mutable holder for one step of a state machine: a continue flag, a next-state number, a Lexer
 * and a stack value.
 */
using SRInputDeviceLib;
namespace SRInputDeviceLib.Common
{
    internal class FsmContext
    {
        /// <summary>
        /// 在FSM表中
        /// 如果返回为真，则继续
        /// </summary>
        public bool Return;
        public int NextState;
        public Lexer L;
        public int StateStack;

        public FsmContext()
        {
        }
    }
}

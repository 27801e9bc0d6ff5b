using System.Collections;
using MessageCommandFrame;

namespace Common
{
    /// <summary>
    /// An action of a MessageCommand (the host makes them from the reply in its ParseMessageCommandExternal hook):
    /// BuildCommand when it is added (it may set the command's queue, tag or interruptibility), Do when the command
    /// runs it (on a worker thread, as UniRx's Observable.Start), OnCancel when the command is cancelled before it
    /// completed, AbortAction when the host aborts it in the current command.
    /// </summary>
    public interface IAction
    {
        void BuildCommand(ref MessageCommand command);
        void Do();
        void OnCancel();
        void AbortAction(object param);
    }

    /// <summary>An action that runs as a coroutine on the frame loop (DoCoroutine); otherwise as IAction.</summary>
    public interface IActionCoroutine
    {
        void BuildCommand(ref MessageCommand command);
        IEnumerator DoCoroutine();
        void OnCancel();
        void AbortAction(object param);
    }
}

namespace MessageCommandFrame
{
    /// <summary>How a command queue treats a new command while one runs (CommandQueue.CommandEnqueue).</summary>
    public enum CommandExecuteType
    {
        /// <summary>The running command is cancelled if it is interruptable (a hidden app only by a show or switch); else the new one waits.</summary>
        Intelligent,
        /// <summary>The running command is always cancelled and the next one started.</summary>
        Interruption,
    }
}

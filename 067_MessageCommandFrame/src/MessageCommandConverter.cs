/*
 * Turns a parsed Command into built MessageCommands through hooks registered on the two managers;
 * those hooks decide which actions a message yields.
 */
using System.Collections.Generic;
namespace MessageCommandFrame
{
    public class MessageCommandConverter
    {
        /// <summary>
        /// 根据message构造command
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static MessageCommand GetMessageCommand(Command message,string tag)
        {
            MessageCommand command = new MessageCommand(tag);
            if (MessageCommandManager.Instance.ParseMessageCommandExternal != null)
                MessageCommandManager.Instance.ParseMessageCommandExternal(ref command, message);
            // Build runs even when no hook is set. The command then has no actions, Build logs an
            // error, and the queue will ignore the command.
            command.Build();
            return command;
        }

        public static List<MessageCommand> GetMessageCommandList(Command message, string tag)
        {
            List<MessageCommand> commandList = new List<MessageCommand>();
            if (MessageCommandListManager.Instance.ParseMessageCommandListExternal != null)
                MessageCommandListManager.Instance.ParseMessageCommandListExternal(ref commandList, message);

            foreach (var item in commandList)
            {
                // The tag is set after the hook runs, overwriting any tag the hook gave each
                // command.
                item.Tag = tag;
                item.Build();
            }
            return commandList;
        }
    }
}

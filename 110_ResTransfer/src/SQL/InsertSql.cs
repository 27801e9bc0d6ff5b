/*
 * Holds a prebuilt command StringBuilder; DoCommand passes its text unchanged to
 * Instance.ExecuteCommand.
 */
using System.Text;

namespace ResTransfer.SQL
{
    public class InsertSql : SqlClient
    {

        public InsertSql(StringBuilder command)
        {
            CommandStr = command;
        }

        public void DoCommand()
        {
            Instance.ExecuteCommand(CommandStr.ToString());
        }
    }
}

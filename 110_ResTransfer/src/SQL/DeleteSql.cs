/*
 * Wraps the caller's command StringBuilder; Where may append a condition to it, and DoCommand
 * passes the finished text to Instance.ExecuteCommand.
 */
using System;
using System.Text;

namespace ResTransfer.SQL
{
    public class DeleteSql : SqlClient
    {

        public DeleteSql(StringBuilder command)
        {
            CommandStr = command;
        }

        public DeleteSql Where(string queryString)
        {
            // A null or empty condition leaves the command text unchanged.
            if (!String.IsNullOrEmpty(queryString))
            {
                CommandStr.Append(" Where ");
                CommandStr.Append(queryString);
            }
            return this;
        }

        public void DoCommand()
        {
            Instance.ExecuteCommand(CommandStr.ToString());
        }
    }
}

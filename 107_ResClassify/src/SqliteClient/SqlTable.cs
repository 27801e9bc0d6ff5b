using System;
using System.Text;

namespace SqliteClient
{
    /// <summary>The table a row class maps to (read by SqlServer's CreateTable, Insert, Update, Delete and DoRead).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class Table : Attribute
    {
        public readonly string table;

        public Table(string table)
        {
            this.table = table;
        }
    }

    /// <summary>A DELETE built by SqlServer.Delete&lt;T&gt;, narrowed by Where, run now or queued.</summary>
    public class DeleteSql
    {
        private StringBuilder _commandStr;

        internal DeleteSql(StringBuilder commandStr)
        {
            this._commandStr = commandStr;
        }

        public DeleteSql Where(string queryString)
        {
            if (!string.IsNullOrEmpty(queryString))
            {
                _commandStr.Append(" Where ");
                _commandStr.Append(queryString);
            }
            return this;
        }

        public void DoCommandAsync()
        {
            SqlServer.Instance.AddCommand(_commandStr.ToString());
        }

        public void DoCommandSync()
        {
            SqlServer.Instance.ExecuteCommandSync(_commandStr.ToString());
        }
    }
}

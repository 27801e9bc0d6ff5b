/*
 * Maps C# classes onto SQLite tables by reflection. Properties marked with Column give the column
 * names, and a Table attribute on the class gives the table name. SqlServer, reached through its
 * static Instance, holds one shared connection and builds CREATE, INSERT, UPDATE, DELETE and
 * SELECT text, which it hands to small builder objects that add clauses and then run it. Init must
 * open the connection before any command runs. Sync calls execute on the caller's thread under a
 * lock. Async calls go into a static queue that runs one background thread at a time, and
 * multi-row inserts carrying a separator token run as a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Mono.Data.Sqlite;
using System.Threading;
using UnityEngine;

namespace SqliteClient
{
    //  Utilize Reflection------------------------------

    public sealed class Column : Attribute
    {
        /// <summary>
        /// Column name used both in the generated SQL and when looking up result columns; the
        /// property's own name is never used.
        /// </summary>
        public readonly string column;
        public Column(string column)
        {
            this.column = column;
        }
    }

    // 执行数据库操作
    public class SqlServer
    {
        /// <summary>
        /// Set only after Open succeeds. Init does nothing while it is true, so ResetDbPath and
        /// CloseConnection clear it to let Init open again.
        /// </summary>
        private bool isDbOpen = false;
        protected string Params = "";
        protected string QueryString = "";
        protected string OrderByString = "";
        /// <summary>
        /// One connection shared by every statement; each use of it in this class happens inside a
        /// lock on locker.
        /// </summary>
        private SqliteConnection dbConnection;
        private SqliteCommand dbCommand;
        /// <summary>
        /// Last reader handed out by ExecuteQuery, kept so CloseConnection can close it.
        /// </summary>
        private SqliteDataReader dataReader;

        /// <summary>
        /// Pending async commands in first-in, first-out order. The list is static, so it is shared
        /// across instances, and it is guarded by queueLocker.
        /// </summary>
        private static List<string> Commands = new List<string>();
        /// <summary>
        /// Counts background threads that have been started and not yet finished. With MaxCount at
        /// 1, DoNext starts a thread only when none is running, so async commands run one after
        /// another in queue order.
        /// </summary>
        private static int CurrentCount = 0;
        private static int MaxCount = 1;

        static SqlServer instance = null;
        /// <summary>
        /// locker serialises use of the connection, while queueLocker guards only the queue, so
        /// enqueuing never waits on a running statement.
        /// </summary>
        static object locker = new object();
        private static readonly object queueLocker = new object();

        /// <summary>
        /// Created on first access; every builder class runs its SQL through this one instance.
        /// </summary>
        public static SqlServer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SqlServer();
                }
                return instance;
            }
        }

        //初始化db
        public void Init(string dbPath, string dbName)
        {
            // Opens only once. A call with a different path does nothing while a connection is
            // open, which is why ResetDbPath clears isDbOpen first. If opening throws, the
            // exception is rethrown and isDbOpen stays false.
            try
            {
                if (!isDbOpen)
                {
                    dbConnection = new SqliteConnection(GetSqlDb(dbPath, dbName));
                    dbConnection.Close();
                    dbConnection.Open();
                    isDbOpen = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Closes the current connection under locker so that no statement is mid-run, then opens
        /// the new file. Queued async commands are kept and later run against the new database.
        /// </summary>
        public void ResetDbPath(string dbPath, string dbName)
        {
            lock (locker)
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                }
                isDbOpen = false;
            }
            Init(dbPath, dbName);
        }

        public bool GetIsInit()
        {
            return this.isDbOpen;
        }

        /// <summary>
        /// Builds a CREATE TABLE IF NOT EXISTS statement from T's Column properties, in the order
        /// GetProperties returns them; types come from GetColTypeByType.
        /// </summary>
        public TableSql CreateTable<T>() where T:class
        {
            StringBuilder sb = new StringBuilder();
            Type type = typeof(T);
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // First() throws when T has no Table attribute, and the same holds in every builder
            // below.
            Table t = type.GetCustomAttributes(typeof(Table), false).First() as Table;
            PropertyInfo[] infos = type.GetProperties();
            for (int i = 0; i < infos.Length; i++)
            {
                PropertyInfo property = infos[i];
                Column col = property.GetCustomAttributes(typeof(Column), false).FirstOrDefault() as Column;
                if (col != null)
                {
                    // Dictionary.Add throws if two properties name the same column.
                    dic.Add(col.column, GetColTypeByType(property.PropertyType));
                }
            }
            sb.Append("CREATE TABLE IF NOT EXISTS ");
            sb.Append(t.table);
            sb.Append(" (");
            foreach (KeyValuePair<string, string> item in dic)
            {
                sb.Append(item.Key);
                sb.Append(" ");
                sb.Append(item.Value);
                sb.Append(",");
            }
            // Drops the trailing comma. For example, an int id and a string name give "CREATE
            // TABLE IF NOT EXISTS T (id INTEGER,name TEXT)".
            sb.Remove(sb.Length - 1, 1);
            sb.Append(")");
            return new TableSql(sb);
        }

        /// <summary>
        /// Reads each Column property of the model, turns it into text, and builds a single INSERT
        /// in which every value is a quoted string literal.
        /// </summary>
        public InsertSql Insert<T>(T model) where T : class
        {
            Type type = model.GetType();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            Table t = type.GetCustomAttributes(typeof(Table), false).First() as Table;
            PropertyInfo[] infos = type.GetProperties();
            for (int i = 0; i < infos.Length; i++)
            {
                PropertyInfo property = infos[i];
                Column col = property.GetCustomAttributes(typeof(Column), false).FirstOrDefault() as Column;
                if (col != null)
                {
                    string value = "";
                    if (property.PropertyType == typeof(DateTime))
                    {
                        // A fixed invariant format, so stored dates do not depend on the device
                        // culture and sort as text in time order.
                        value = ((DateTime)property.GetValue(model, null)).ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (property.PropertyType == typeof(bool))
                    {
                        // Stored as 0 or 1 to match the INTEGER column that CreateTable gives bool
                        // properties.
                        value = ((bool)property.GetValue(model, null)) ? "1" : "0";
                    }
                    else
                    {
                        // Convert.ToString turns a null value into an empty string, so a null
                        // property is stored as ''.
                        value = Convert.ToString(property.GetValue(model, null));
                    }
                    dic.Add(col.column, value);
                }
            }
            StringBuilder sb = new StringBuilder();
            sb = new StringBuilder();
            sb.Append("INSERT INTO ");
            sb.Append(t.table);
            sb.Append("(");
            foreach (KeyValuePair<string, string> item in dic)
            {
                sb.Append(item.Key);
                sb.Append(",");
            }
            sb.Remove(sb.Length - 1, 1);
            sb.Append(") values('");
            foreach (KeyValuePair<string, string> item in dic)
            {
                string value = item.Value;
                // Doubling each single quote keeps it inside the literal: O'Brien is written as
                // 'O''Brien'.
                if (!string.IsNullOrEmpty(value) && value.Contains("'"))
                {
                    value = value.Replace("'", "''");
                }
                sb.Append(value);
                sb.Append("','");
            }
            // Removes the trailing comma and opening quote but keeps the closing quote, so the
            // values a and x end as values('a','x').
            sb.Remove(sb.Length - 2, 2);
            sb.Append(")");
            return new InsertSql(sb);
        }

        /// <summary>
        /// Builds one INSERT per model and ends each with ";[SQL Spilit]". That marker tells DoNext
        /// and InsertSql.DoCommandSync to run the whole text as a single transaction. An empty list
        /// gives an empty command, which the workers skip.
        /// </summary>
        public InsertSql Insert<T>(List<T> models) where T : class
        {
            StringBuilder sb = new StringBuilder();
            foreach (T item in models)
            {
                Type type = item.GetType();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                Table t = type.GetCustomAttributes(typeof(Table), false).First() as Table;
                PropertyInfo[] infos = type.GetProperties();
                for (int i = 0; i < infos.Length; i++)
                {
                    PropertyInfo property = infos[i];
                    Column col = property.GetCustomAttributes(typeof(Column), false).FirstOrDefault() as Column;
                    if (col != null)
                    {
                        string value = "";
                        if (property.PropertyType == typeof(DateTime))
                        {
                            value = ((DateTime)property.GetValue(item, null)).ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else if (property.PropertyType == typeof(bool))
                        {
                            value = ((bool)property.GetValue(item, null)) ? "1" : "0";
                        }
                        else
                        {
                            value = Convert.ToString(property.GetValue(item, null));
                        }
                        dic.Add(col.column, value);
                    }
                }
                sb.Append("INSERT INTO ");
                sb.Append(t.table);
                sb.Append("(");
                foreach (KeyValuePair<string, string> kv in dic)
                {
                    sb.Append(kv.Key);
                    sb.Append(",");
                }
                sb.Remove(sb.Length - 1, 1);
                sb.Append(") values('");
                foreach (KeyValuePair<string, string> kv in dic)
                {
                    string value = kv.Value;
                    if (!string.IsNullOrEmpty(value) && value.Contains("'"))
                    {
                        value = value.Replace("'", "''");
                    }
                    sb.Append(value);
                    sb.Append("','");
                }
                sb.Remove(sb.Length - 2, 2);
                sb.Append(");[SQL Spilit]");
            }
            return new InsertSql(sb);
        }

        /// <summary>
        /// Starts empty. DoRead prepends "Select * from" and the table name only when it runs,
        /// after Where and OrderBy have appended their text.
        /// </summary>
        public SelectSql Select()
        {
            StringBuilder sb = new StringBuilder();
            return new SelectSql(sb);
        }

        public UpdateSql Update<T>()
        {
            StringBuilder sb = new StringBuilder();
            Type type = typeof(T);
            Table t = type.GetCustomAttributes(typeof(Table), false).First() as Table;
            sb = new StringBuilder();
            sb.Append("Update ");
            sb.Append(t.table);
            return new UpdateSql(sb);
        }

        /// <summary>
        /// Only the table name comes from T's Table attribute; any condition is added through the
        /// returned builder.
        /// </summary>
        public DeleteSql Delete<T>()
        {
            StringBuilder sb = new StringBuilder();
            Type type = typeof(T);
            Table t = type.GetCustomAttributes(typeof(Table), false).First() as Table;
            sb = new StringBuilder();
            sb.Append("Delete from ");
            sb.Append(t.table);
            return new DeleteSql(sb);
        }

        /// <summary>
        /// Runs on the caller's thread. The lock covers only opening the reader, so the caller
        /// reads rows outside the lock while queued writes may run.
        /// </summary>
        public SqliteDataReader ExecuteQuery(string queryString)
        {
            if (dbConnection == null)
            {
                throw new Exception("数据库未初始化");
            }
            try
            {
                lock (locker)
                {
                    dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = queryString;
                    dataReader = dbCommand.ExecuteReader();
                    return dataReader;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Adds to the queue first, then calls DoNext, which starts the command right away if no
        /// other async command is running.
        /// </summary>
        internal void AddCommand(string command)
        {
            lock (queueLocker)
            {
                Commands.Add(command);
            }
            DoNext();
        }

        /// <summary>
        /// Called after each enqueue and at the end of each worker thread, which keeps the queue
        /// moving. CurrentCount is raised before the thread starts, so a second DoNext cannot start
        /// another one.
        /// </summary>
        internal void DoNext()
        {
            lock (queueLocker)
            {
                if (CurrentCount < MaxCount)
                {
                    if (Commands.Count > 0)
                    {
                        string command = Commands[0];
                        Commands.RemoveAt(0);
                        Interlocked.Increment(ref CurrentCount);
                        // Turning the marker back into ';' lets SplitStatements cut the batch into
                        // single statements for one transaction.
                        if (command.Contains(";[SQL Spilit]"))
                        {
                            command = command.Replace(";[SQL Spilit]", ";");
                            ExecuteCommandTransactionAsync(command);
                        }
                        else
                        {
                            ExecuteCommandAsync(command);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bypasses the queue and CurrentCount entirely; it may run while a background command is
        /// active, and locker keeps the two from overlapping on the connection.
        /// </summary>
        internal void ExecuteCommandSync(string command)
        {
            try
            {
                ExcuteCommand(command);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal void ExecuteCommandAsync(string command)
        {
            try
            {
                Thread thread = new Thread(new ParameterizedThreadStart(ExcuteCommandThread));
                thread.IsBackground = true;
                thread.Name = Guid.NewGuid().ToString();
                thread.Start(command);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Every exit path lowers CurrentCount before calling DoNext. Without that, the count would
        /// stay at MaxCount and nothing further in the queue would start.
        /// </summary>
        private void ExcuteCommandThread(object _command)
        {
            string sql = _command as string;
            if (string.IsNullOrEmpty(sql))
            {
                Interlocked.Decrement(ref CurrentCount);
                DoNext();
                return;
            }
            try
            {
                ExcuteCommand(sql);
                Interlocked.Decrement(ref CurrentCount);
                DoNext();
            }
            catch (Exception e)
            {
                Interlocked.Decrement(ref CurrentCount);
                // A locked database file puts the same statement back at the end of the queue for
                // another try. Any other error drops the statement and moves on to the next.
                if (e.Message.Contains("The database file is locked"))
                {
                    AddCommand(sql);
                }
                else
                {
                    DoNext();
                }
            }
            finally
            {
                Thread.CurrentThread.Abort();
            }
        }

        /// <summary>
        /// Does nothing when there is no connection, for example after CloseConnection.
        /// </summary>
        private void ExcuteCommand(string command)
        {
            if (dbConnection == null) return;
            try
            {
                lock (locker)
                {
                    dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = command;
                    dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// The sync form of the batch path; a failure reaches the caller as an exception.
        /// </summary>
        internal void ExecuteCommandTransactionSync(string command)
        {
            try
            {
                ExcuteCommandTransaction(command);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        internal void ExecuteCommandTransactionAsync(string command)
        {
            try
            {
                Thread thread = new Thread(new ParameterizedThreadStart(ExcuteCommandTransactionThread));
                thread.IsBackground = true;
                thread.Name = Guid.NewGuid().ToString();
                thread.Start(command);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void ExcuteCommandTransactionThread(object _command)
        {
            string sql = _command as string;
            if (string.IsNullOrEmpty(sql))
            {
                Interlocked.Decrement(ref CurrentCount);
                DoNext();
                return;
            }

            try
            {
                ExcuteCommandTransaction(sql);
                Interlocked.Decrement(ref CurrentCount);
                DoNext();
            }
            catch (Exception e)
            {
                Interlocked.Decrement(ref CurrentCount);
                if (e.Message.Contains("The database file is locked"))
                {
                    AddCommand(sql);
                }
                else
                {
                    DoNext();
                }
                // Unlike the single-statement worker, this one also logs every error through
                // Unity's Debug.LogException.
                Debug.LogException(e);
            }
            finally
            {
                Thread.CurrentThread.Abort();
            }
        }

        /// <summary>
        /// Runs every statement of the batch inside one lock and one transaction. Commit is reached
        /// only after all of them succeed; an exception skips it, and the transaction is disposed
        /// uncommitted.
        /// </summary>
        private void ExcuteCommandTransaction(string command)
        {
            if (dbConnection == null) return;
            try
            {
                lock (locker)
                {
                    using (SqliteTransaction transaction = dbConnection.BeginTransaction())
                    {
                        // cmd and dbCommand refer to the same object. Storing it in the field lets
                        // CloseConnection cancel it.
                        using (SqliteCommand cmd = dbCommand = dbConnection.CreateCommand())
                        {
                            dbCommand.Transaction = transaction;
                            string[] sqls = SplitStatements(command);
                            if (sqls.Length != 0)
                            {
                                for (int i = 0; i < sqls.Length; i++)
                                {
                                    dbCommand.CommandText = sqls[i];
                                    dbCommand.ExecuteNonQuery();
                                }
                            }
                        }
                        transaction.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Splits on semicolons that are outside single-quoted literals. "INSERT INTO T(a)
        /// values('x;y');INSERT INTO T(a) values('z');" becomes two statements, and the semicolon
        /// inside 'x;y' is kept.
        /// </summary>
        private static string[] SplitStatements(string command)
        {
            List<string> parts = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool inQuote = false;
            foreach (char c in command)
            {
                if (c == '\'')
                {
                    // A doubled quote '' flips the flag twice, so escaped quotes leave the quoting
                    // state unchanged.
                    inQuote = !inQuote;
                }
                if (c == ';' && !inQuote)
                {
                    parts.Add(sb.ToString());
                    sb.Length = 0;
                }
                else
                {
                    sb.Append(c);
                }
            }
            // Text after the last semicolon is kept only if non-empty, so a trailing ';' adds no
            // empty statement.
            if (sb.Length > 0)
            {
                parts.Add(sb.ToString());
            }
            return parts.ToArray();
        }

        /// <summary>
        /// Clears the queue first so that no further async command starts. Then, under locker, it
        /// cancels the last command, closes the reader and connection, and resets the state so Init
        /// can open again.
        /// </summary>
        public void CloseConnection()
        {
            lock (queueLocker)
            {
                Commands.Clear();
            }
            if (dbConnection == null) return;
            lock (locker)
            {
                if (dbCommand != null)
                {
                    dbCommand.Cancel();
                }
                dbCommand = null;
                if (dataReader != null)
                {
                    dataReader.Close();
                }
                dataReader = null;
                if (dbConnection != null)
                {
                    dbConnection.Close();
                }
                dbConnection = null;
                isDbOpen = false;
            }
        }

        /// <summary>
        /// dbPath is joined directly with the name, so it must end with a separator. For example,
        /// "C:/data/" and "res" give "data source=C:/data/res.db". An empty name falls back to a
        /// fixed default.
        /// </summary>
        private string GetSqlDb(string dbPath, string dbName)
        {
            if (string.IsNullOrEmpty(dbName))
            {
                dbName = "lanbetec";
            }
            return "data source=" + dbPath + dbName + ".db";
        }

        /// <summary>
        /// Anything other than int, bool or float, including DateTime and string, becomes TEXT,
        /// matching the text that Insert writes for those types.
        /// </summary>
        protected string GetColTypeByType(Type type)
        {
            if (type == typeof(int) || type == typeof(bool))
            {
                return ColType.INTEGER.ToString();
            }
            else if (type == typeof(float))
            {
                return ColType.REAL.ToString();
            }
            else return ColType.TEXT.ToString();
        }
    }

    /// <summary>
    /// Holds the CREATE TABLE text from CreateTable until one of its run methods is called.
    /// </summary>
    public class TableSql
    {
        private StringBuilder _commandStr;

        internal TableSql(StringBuilder commandStr)
        {
            this._commandStr = commandStr;
        }

        public void DoCommandSync()
        {
            SqlServer.Instance.ExecuteCommandSync(_commandStr.ToString());
        }

        public void DoCommandAsync()
        {
            SqlServer.Instance.AddCommand(_commandStr.ToString());
        }
    }

    public class InsertSql
    {
        private StringBuilder _commandStr;

        internal InsertSql(StringBuilder commandStr)
        {
            this._commandStr = commandStr;
        }

        public void DoCommandAsync()
        {
            SqlServer.Instance.AddCommand(_commandStr.ToString());
        }

        /// <summary>
        /// A batch from Insert(List) carries the marker and goes through the transaction path; a
        /// single insert runs as one plain statement.
        /// </summary>
        public void DoCommandSync()
        {
            string sql = _commandStr.ToString();
            if (sql.Contains(";[SQL Spilit]"))
            {
                sql = sql.Replace(";[SQL Spilit]", ";");
                SqlServer.Instance.ExecuteCommandTransactionSync(sql);
            }
            else
            {
                SqlServer.Instance.ExecuteCommandSync(sql);
            }
        }
    }

    public class SelectSql
    {
        private StringBuilder _commandStr;

        internal SelectSql(StringBuilder commandStr)
        {
            this._commandStr = commandStr;
        }

        /// <summary>
        /// Clauses are appended in call order, so Where must be called before OrderBy. An empty
        /// argument adds nothing.
        /// </summary>
        public SelectSql Where(string queryString)
        {
            if (!string.IsNullOrEmpty(queryString))
            {
                _commandStr.Append(" Where ");
                _commandStr.Append(queryString);
            }
            return this;
        }

        public SelectSql OrderBy(string orderBy)
        {
            if (!string.IsNullOrEmpty(orderBy))
            {
                _commandStr.Append(" Order by ");
                _commandStr.Append(orderBy);
            }
            return this;
        }

        /// <summary>
        /// Prepends the SELECT to the clauses gathered so far, runs it on the calling thread, and
        /// builds one new T per row through its parameterless constructor.
        /// </summary>
        public List<T> DoRead<T>() where T : class
        {
            Type type = typeof(T);
            Table t = type.GetCustomAttributes(typeof(Table), false).First() as Table;
            // The StringBuilder itself is changed, so calling DoRead a second time on the same
            // builder would prepend the SELECT again.
            _commandStr.Insert(0, "Select * from " + t.table);
            SqliteDataReader reader = SqlServer.Instance.ExecuteQuery(_commandStr.ToString());
            List<T> list = new List<T>();
            while (reader.Read())
            {
                T model = Activator.CreateInstance<T>();
                PropertyInfo[] infos = null;
                infos = type.GetProperties();
                foreach (PropertyInfo property in infos)
                {
                    Column col = property.GetCustomAttributes(typeof(Column), false).FirstOrDefault() as Column;
                    if (col != null)
                    {
                        string column = col.column;
                        int index = reader.GetOrdinal(column);
                        if (index >= 0)
                        {
                            // The readers chosen per property type mirror the types Insert writes
                            // and CreateTable declares; every other type is read as a string.
                            if (property.PropertyType == typeof(int))
                            {
                                property.SetValue(model, reader.GetInt32(index), null);
                            }
                            else if (property.PropertyType == typeof(bool))
                            {
                                property.SetValue(model, reader.GetBoolean(index), null);
                            }
                            else if (property.PropertyType == typeof(DateTime))
                            {
                                property.SetValue(model, reader.GetDateTime(index), null);
                            }
                            else if (property.PropertyType == typeof(float))
                            {
                                property.SetValue(model, reader.GetFloat(index), null);
                            }
                            else
                            {
                                property.SetValue(model, reader.GetString(index), null);
                            }
                        }
                    }
                }
                list.Add(model);
            };
            return list;
        }
    }

    public class UpdateSql
    {
        private StringBuilder _commandStr;

        internal UpdateSql(StringBuilder commandStr)
        {
            this._commandStr = commandStr;
        }

        /// <summary>
        /// Appended in call order, so it must come before Where. For example,
        /// SetParamValue("a=1").Where("id=2") gives "Update T SET a=1 Where id=2".
        /// </summary>
        public UpdateSql SetParamValue(string updateParams)
        {
            if (!string.IsNullOrEmpty(updateParams))
            {
                _commandStr.Append(" SET ");
                _commandStr.Append(updateParams);
            }
            return this;
        }

        public UpdateSql Where(string queryString)
        {
            if (!string.IsNullOrEmpty(queryString))
            {
                _commandStr.Append(" Where ");
                _commandStr.Append(queryString);
            }
            return this;
        }

        /// <summary>
        /// Queued and run later on a background thread; errors there never reach the caller.
        /// </summary>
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

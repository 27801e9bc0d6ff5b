// Company library VLSqlClient, written from its callers (151 FileCacheClient and ResFactory): one SQLite file per
// process (<dataPath>/<dbName>.db) holding the rows of [Table] classes, one column a [Column] member. Commands are
// built in a chain (SqlClient.Instance.Delete<T>().Where("...").DoCommandSync()) and run in the order given on one
// worker: DoCommandAsync returns at once, DoCommandSync and DoRead wait for their own command (and all before it).
// Values written by Insert go as parameters; Where and SetParamValue take the SQL text their caller builds.
// Stored forms: bool as 0/1, DateTime as text "yyyy-MM-dd HH:mm:ss.fff", enums by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Mono.Data.Sqlite;
using UnityEngine;

namespace VLSqlClient
{
    public class SqlClient
    {
        private static readonly SqlClient s_Instance = new SqlClient();
        public static SqlClient Instance { get { return s_Instance; } }

        internal const string TimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly object _queueLock = new object();
        private Task _last = Task.FromResult(0);
        private SqliteConnection _connection;
        private string _file;

        /// <summary>
        /// Opens (creating it) the file dbName.db in dataPath. Init again on the same file keeps the open
        /// connection; on another file it closes the first.
        /// </summary>
        public void Init(string dataPath, string dbName)
        {
            string file = Path.GetFullPath(Path.Combine(dataPath, (string.IsNullOrEmpty(dbName) ? "default" : dbName) + ".db"));
            Run(() =>
            {
                if (_connection != null && _file == file) return 0;
                Close();
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                _connection = new SqliteConnection("Data Source=" + file + ";Version=3;");
                _connection.Open();
                _file = file;
                return 0;
            }, true);
        }

        /// <summary>Closes the file once the commands before this one have run; later commands do nothing until Init.</summary>
        public void CloseConnection()
        {
            Run(() => { Close(); return 0; }, true);
        }

        public SqlCommand CreateTable<T>() { return new SqlCommand(this, SqlCommand.Kind.CreateTable, typeof(T), null); }

        /// <summary>The table is the one of the type DoRead asks for.</summary>
        public SqlCommand Select() { return new SqlCommand(this, SqlCommand.Kind.Select, null, null); }

        public SqlCommand Insert<T>(T row) { return new SqlCommand(this, SqlCommand.Kind.Insert, typeof(T), row); }

        public SqlCommand Update<T>() { return new SqlCommand(this, SqlCommand.Kind.Update, typeof(T), null); }

        /// <summary>Without Where every row of the table goes.</summary>
        public SqlCommand Delete<T>() { return new SqlCommand(this, SqlCommand.Kind.Delete, typeof(T), null); }

        private void Close()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
                _file = null;
            }
        }

        /// <summary>Queues work after every command queued before; wait: block for its result (its exception is thrown here).</summary>
        internal TResult Run<TResult>(Func<TResult> work, bool wait)
        {
            Task<TResult> task;
            lock (_queueLock)
            {
                task = _last.ContinueWith(_ => work(), TaskScheduler.Default);
                _last = task;
            }
            if (!wait)
            {
                task.ContinueWith(t => Debug.LogError("SqlClient: " + t.Exception.InnerException.Message),
                    TaskContinuationOptions.OnlyOnFaulted);
                return default(TResult);
            }
            try
            {
                return task.Result;
            }
            catch (AggregateException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Runs on the worker: the rows read (read) or the count changed; nothing while no file is open.</summary>
        internal List<object> Execute(string sql, List<object> values, Type readType)
        {
            var rows = new List<object>();
            if (_connection == null) return rows;
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; values != null && i < values.Count; i++)
                    command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
                if (readType == null)
                {
                    command.ExecuteNonQuery();
                    return rows;
                }
                var columns = Mapping.Columns(readType);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object row = Activator.CreateInstance(readType, true);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            var column = columns.FirstOrDefault(c => string.Equals(c.Name, reader.GetName(i), StringComparison.OrdinalIgnoreCase));
                            if (column != null) column.Set(row, Mapping.FromDb(reader.GetValue(i), column.Type));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }

    /// <summary>One command of the chain; nothing runs until DoCommandSync, DoCommandAsync or DoRead.</summary>
    public class SqlCommand
    {
        internal enum Kind { CreateTable, Select, Insert, Update, Delete }

        private readonly SqlClient _client;
        private readonly Kind _kind;
        private readonly Type _type;
        private readonly object _row;
        private string _where;
        private string _set;

        internal SqlCommand(SqlClient client, Kind kind, Type type, object row)
        {
            _client = client;
            _kind = kind;
            _type = type;
            _row = row;
        }

        /// <summary>The condition (SQL text) of the rows the command touches.</summary>
        public SqlCommand Where(string condition)
        {
            _where = condition;
            return this;
        }

        /// <summary>Update: the assignments (SQL text, "a='x', b='y'").</summary>
        public SqlCommand SetParamValue(string assignments)
        {
            _set = assignments;
            return this;
        }

        public void DoCommandSync()
        {
            Run(true);
        }

        public void DoCommandAsync()
        {
            Run(false);
        }

        /// <summary>The rows of T's table (matching Where), waiting for the commands queued before.</summary>
        public List<T> DoRead<T>()
        {
            var columns = Mapping.Columns(typeof(T));
            string sql = "SELECT " + string.Join(", ", columns.Select(c => Mapping.Quote(c.Name))) + " FROM " + Mapping.Quote(Mapping.Table(typeof(T))) + WhereText();
            return _client.Run(() => _client.Execute(sql, null, typeof(T)), true).Cast<T>().ToList();
        }

        private void Run(bool wait)
        {
            var values = new List<object>();
            string sql = Text(values);
            if (sql == null) return;
            _client.Run(() => _client.Execute(sql, values, null), wait);
        }

        private string Text(List<object> values)
        {
            string table = Mapping.Quote(Mapping.Table(_type));
            var columns = Mapping.Columns(_type);
            switch (_kind)
            {
                case Kind.CreateTable:
                    return "CREATE TABLE IF NOT EXISTS " + table + " (" + string.Join(", ", columns.Select(c => Mapping.Quote(c.Name) + " " + Mapping.SqlType(c.Type))) + ")";
                case Kind.Insert:
                    foreach (var c in columns) values.Add(Mapping.ToDb(c.Get(_row)));
                    return "INSERT INTO " + table + " (" + string.Join(", ", columns.Select(c => Mapping.Quote(c.Name))) + ") VALUES ("
                        + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
                case Kind.Update:
                    return string.IsNullOrEmpty(_set) ? null : "UPDATE " + table + " SET " + _set + WhereText();
                case Kind.Delete:
                    return "DELETE FROM " + table + WhereText();
                default:
                    return null;
            }
        }

        private string WhereText()
        {
            return string.IsNullOrEmpty(_where) ? "" : " WHERE " + _where;
        }
    }

    /// <summary>How a [Table] class maps to its table.</summary>
    internal static class Mapping
    {
        internal class Column
        {
            public string Name;
            public Type Type;
            public Func<object, object> Get;
            public Action<object, object> Set;
        }

        private static readonly Dictionary<Type, List<Column>> s_Columns = new Dictionary<Type, List<Column>>();

        public static string Table(Type type)
        {
            var table = (TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute));
            return table != null ? table.Name : type.Name;
        }

        public static List<Column> Columns(Type type)
        {
            lock (s_Columns)
            {
                List<Column> columns;
                if (s_Columns.TryGetValue(type, out columns)) return columns;
                columns = new List<Column>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                foreach (var member in type.GetMembers(flags).OrderBy(m => m.MetadataToken))
                {
                    var attribute = (ColumnAttribute)Attribute.GetCustomAttribute(member, typeof(ColumnAttribute));
                    if (attribute == null) continue;
                    var property = member as PropertyInfo;
                    var field = member as FieldInfo;
                    if (property != null)
                        columns.Add(new Column { Name = attribute.Name, Type = property.PropertyType, Get = property.GetValue, Set = property.SetValue });
                    else if (field != null)
                        columns.Add(new Column { Name = attribute.Name, Type = field.FieldType, Get = field.GetValue, Set = field.SetValue });
                }
                s_Columns[type] = columns;
                return columns;
            }
        }

        public static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public static string SqlType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(bool) || type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte)) return "INTEGER";
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal)) return "REAL";
            return "TEXT";
        }

        public static object ToDb(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is DateTime) return ((DateTime)value).ToString(SqlClient.TimeFormat, CultureInfo.InvariantCulture);
            if (value is Enum) return value.ToString();
            return value;
        }

        public static object FromDb(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull) return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            if (target == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (target == typeof(bool)) return value is string ? bool.Parse((string)value) : Convert.ToInt64(value) != 0;
            if (target == typeof(DateTime)) return value is DateTime ? value : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (target.IsEnum) return Enum.Parse(target, Convert.ToString(value, CultureInfo.InvariantCulture));
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Mono.Data.Sqlite;

namespace ResTransfer.SQL
{
    /// <summary>
    /// This part's SQLite file (Mono.Data.Sqlite): Init opens FOLDER/DBNAME.db; [Table] classes are kept one row an
    /// object, one column a [Column] property (ColType by the property's type: integers and bools INTEGER, floats
    /// REAL, the rest TEXT). Values go as parameters @p0, @p1... in the order given. Commands run at once, one at a
    /// time. The command classes (DeleteSql, InsertSql) carry the text they run in CommandStr.
    /// </summary>
    public class SqlClient
    {
        private static readonly SqlClient s_Instance = new SqlClient();
        public static SqlClient Instance { get { return s_Instance; } }

        private static readonly object s_Lock = new object();
        private static SqliteConnection s_Connection;

        protected StringBuilder CommandStr;

        public void Init(string folder, string dbName)
        {
            lock (s_Lock)
            {
                if (s_Connection != null) s_Connection.Dispose();
                Directory.CreateDirectory(folder);
                s_Connection = new SqliteConnection("Data Source=" + Path.Combine(folder, dbName + ".db") + ";Version=3;");
                s_Connection.Open();
            }
        }

        /// <summary>Runs a command that reads nothing; args are its parameters @p0, @p1...</summary>
        public void ExecuteCommand(string command, params object[] args)
        {
            lock (s_Lock)
            {
                using (var cmd = Command(command, args)) cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of T that a SELECT gives; columns without a [Column] property of T are skipped.</summary>
        public List<T> Read<T>(string command, params object[] args) where T : new()
        {
            var columns = Columns(typeof(T));
            var rows = new List<T>();
            lock (s_Lock)
            {
                using (var cmd = Command(command, args))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new T();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            PropertyInfo p;
                            if (columns.TryGetValue(reader.GetName(i), out p) && !reader.IsDBNull(i))
                                p.SetValue(row, p.PropertyType == typeof(bool) ? reader.GetInt64(i) != 0 : Convert.ChangeType(reader.GetValue(i), p.PropertyType));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        public void CreateTable<T>()
        {
            var columns = Columns(typeof(T)).Select(c => c.Key + " " + Type(c.Value.PropertyType));
            ExecuteCommand("CREATE TABLE IF NOT EXISTS " + TableName(typeof(T)) + " (" + string.Join(", ", columns) + ")");
        }

        /// <summary>Adds row; its [Column] values go as parameters.</summary>
        public void Insert<T>(T row)
        {
            var columns = Columns(typeof(T)).ToList();
            ExecuteCommand("INSERT INTO " + TableName(typeof(T)) + " (" + string.Join(", ", columns.Select(c => c.Key)) + ") VALUES ("
                + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", columns.Select(c => c.Value.GetValue(row)).ToArray());
        }

        public static string TableName(System.Type type)
        {
            var table = (Table)Attribute.GetCustomAttribute(type, typeof(Table));
            return table != null ? table.table : type.Name;
        }

        private static SqliteCommand Command(string text, object[] args)
        {
            if (s_Connection == null) throw new InvalidOperationException("SqlClient: Init first");
            var cmd = s_Connection.CreateCommand();
            cmd.CommandText = text;
            for (int i = 0; args != null && i < args.Length; i++)
                cmd.Parameters.Add(new SqliteParameter("@p" + i, args[i]));
            return cmd;
        }

        private static Dictionary<string, PropertyInfo> Columns(System.Type type)
        {
            var columns = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                var column = (Column)Attribute.GetCustomAttribute(p, typeof(Column));
                if (column != null) columns[column.column] = p;
            }
            return columns;
        }

        private static ColType Type(System.Type type)
        {
            if (type == typeof(bool) || type == typeof(int) || type == typeof(long)) return ColType.INTEGER;
            if (type == typeof(float) || type == typeof(double)) return ColType.REAL;
            return ColType.TEXT;
        }
    }
}

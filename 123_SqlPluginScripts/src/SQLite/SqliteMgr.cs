/*
 * Maps row classes onto SQLite tables through reflection and runs the statements on one shared
 * connection. Columns and TableName read a row type's attributes. CreateTable, Delete, Save,
 * Select and Remove build SQL text from those attributes. All values travel as @p parameters set
 * in Command. ToDb converts them on the way in and FromDb on the way back. Every use of the
 * connection holds _gate, so Open and Close cannot swap the connection while a statement runs.
 * Open must come first, or Command throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using SqlPlugin.Scripts.Table;

namespace SQLite
{
    /// <summary>
    /// The e-book store's SQLite database (Mono.Data.Sqlite): tables made from row classes marked EbookTable, whose
    /// properties marked Column (or PrimaryKey) are the columns. Values always travel as parameters (@p0, @p1... in a
    /// where clause). Strings are TEXT, int and bool INTEGER, float and double REAL, DateTime TEXT (round-trip form).
    /// </summary>
    public class SqliteMgr
    {
        private static readonly SqliteMgr s_Instance = new SqliteMgr();
        /// <summary>The process-wide database (spelled as its callers spell it).</summary>
        public static SqliteMgr Intance { get { return s_Instance; } }

        /// <summary>
        /// _gate guards _connection. Open calls Close while already holding it, which works because
        /// C# locks are re-entrant on the same thread.
        /// </summary>
        private readonly object _gate = new object();
        private SqliteConnection _connection;

        public string DbFile { get; private set; }

        public bool IsOpen { get { lock (_gate) return _connection != null; } }

        /// <summary>Opens (creating it and its folder if needed) the database file, closing the one open before.</summary>
        public void Open(string dbFile)
        {
            lock (_gate)
            {
                Close();
                // The folder comes from the full path, so a bare file name resolves to the current
                // directory. The null-or-empty check covers a root path, for which
                // GetDirectoryName gives null.
                string folder = Path.GetDirectoryName(Path.GetFullPath(dbFile));
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                _connection = new SqliteConnection("Data Source=" + dbFile + ";Version=3");
                _connection.Open();
                DbFile = dbFile;
            }
        }

        public void Close()
        {
            lock (_gate)
            {
                if (_connection != null) _connection.Dispose();
                _connection = null;
            }
        }

        /// <summary>CREATE TABLE IF NOT EXISTS for T.</summary>
        public SqlStatement CreateTable<T>() where T : class
        {
            // Each column becomes "name TYPE", with PRIMARY KEY added to the one marked as key.
            // For example, a string key column Id and an int column count give "Id TEXT PRIMARY
            // KEY, count INTEGER".
            var columns = Columns(typeof(T)).Select(c => c.Name + " " + SqlType(c.Property.PropertyType)
                + (c.IsKey ? " PRIMARY KEY" : ""));
            // Nothing runs until DoCommandSync is called on the returned statement.
            return new SqlStatement(this, "CREATE TABLE IF NOT EXISTS " + TableName(typeof(T)) + " (" + string.Join(", ", columns) + ")");
        }

        /// <summary>DROP TABLE IF EXISTS for T (its rows go with it).</summary>
        public SqlStatement Delete<T>() where T : class
        {
            return new SqlStatement(this, "DROP TABLE IF EXISTS " + TableName(typeof(T)));
        }

        /// <summary>Inserts the row, replacing the one with the same primary key.</summary>
        public void Save<T>(T row) where T : class
        {
            var columns = Columns(typeof(T));
            // Placeholders are numbered in column order. For columns Id and name the text is
            // "INSERT OR REPLACE INTO table (Id, name) VALUES (@p0, @p1)". Without a primary key
            // column, REPLACE has no key to match, so each Save adds a new row.
            string sql = "INSERT OR REPLACE INTO " + TableName(typeof(T)) + " (" + string.Join(", ", columns.Select(c => c.Name))
                + ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            // ToDb runs here and again in Command. The second pass leaves converted values
            // unchanged, because 1, 0, strings and DBNull fall through it.
            Execute(sql, columns.Select(c => ToDb(c.Property.GetValue(row, null))).ToArray());
        }

        /// <summary>The rows of T matching where (null: all), its @p0, @p1... taken from values.</summary>
        public List<T> Select<T>(string where = null, params object[] values) where T : class, new()
        {
            var columns = Columns(typeof(T));
            var rows = new List<T>();
            lock (_gate)
            {
                // The where text is pasted in as given, and its @p placeholders are filled from
                // values by position.
                using (var command = Command("SELECT * FROM " + TableName(typeof(T)) + (string.IsNullOrEmpty(where) ? "" : " WHERE " + where), values))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new T();
                        foreach (var column in columns)
                        {
                            // Columns are found by name rather than by position, so the column
                            // order of SELECT * does not matter. Unmarked properties keep whatever
                            // new T() gave them.
                            int index = reader.GetOrdinal(column.Name);
                            // A NULL value becomes the type's default (0, false, default
                            // DateTime), or null for a reference type.
                            column.Property.SetValue(row, FromDb(reader.IsDBNull(index) ? null : reader.GetValue(index), column.Property.PropertyType), null);
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        /// <summary>Deletes the rows of T matching where; returns how many went.</summary>
        public int Remove<T>(string where, params object[] values) where T : class
        {
            // Unlike in Select, where is not optional here: the text is always appended after
            // WHERE.
            return Execute("DELETE FROM " + TableName(typeof(T)) + " WHERE " + where, values);
        }

        internal int Execute(string sql, params object[] values)
        {
            lock (_gate)
            {
                // The command is disposed before the lock is released.
                using (var command = Command(sql, values)) return command.ExecuteNonQuery();
            }
        }

        private SqliteCommand Command(string sql, object[] values)
        {
            // Execute and Select call this inside _gate, so the null check and the use that
            // follows see the same connection.
            if (_connection == null) throw new InvalidOperationException("the e-book database is not open");
            var command = _connection.CreateCommand();
            command.CommandText = sql;
            // Parameter names follow the array index, so values[0] is @p0 and values[1] is @p1. A
            // null values array adds no parameters.
            for (int i = 0; values != null && i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, ToDb(values[i]));
            return command;
        }

        private sealed class Column
        {
            public string Name;
            public PropertyInfo Property;
            public bool IsKey;
        }

        private static List<Column> Columns(Type type)
        {
            // The first Column attribute found on a property decides. The property is the key when
            // that attribute is a PrimaryKeyAttribute. Save calls this once and uses the one list
            // for both names and placeholders, so the two always line up.
            return type.GetProperties()
                .Select(p => new { p, a = (ColumnAttribute)p.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault() })
                .Where(x => x.a != null)
                .Select(x => new Column { Name = x.a.Name, Property = x.p, IsKey = x.a is PrimaryKeyAttribute })
                .ToList();
        }

        private static string TableName(Type type)
        {
            // The attribute is read from the type itself only (inherit false), so a subclass of a
            // marked row class needs its own EbookTable.
            var table = (EbookTableAttribute)type.GetCustomAttributes(typeof(EbookTableAttribute), false).FirstOrDefault();
            if (table == null) throw new ArgumentException(type.Name + " is not marked EbookTable");
            return table.Name;
        }

        private static string SqlType(Type type)
        {
            if (type == typeof(int) || type == typeof(long) || type == typeof(bool)) return ColType.INTEGER.ToString();
            if (type == typeof(float) || type == typeof(double)) return ColType.REAL.ToString();
            // Any type not listed above, such as string, DateTime or an enum, is stored as TEXT.
            return ColType.TEXT.ToString();
        }

        private static object ToDb(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is bool) return (bool)value ? 1 : 0;
            // The "o" format keeps the DateTime's Kind, and FromDb reads it back with
            // RoundtripKind.
            if (value is DateTime) return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            return value;
        }

        private static object FromDb(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            // Any non-zero integer reads back as true.
            if (type == typeof(bool)) return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            if (type == typeof(DateTime)) return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            // Other types go through Convert.ChangeType. For example, an INTEGER that comes back
            // as long becomes an int property here, and a REAL double becomes a float.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>One statement of SqliteMgr, run when DoCommandSync is called.</summary>
    public class SqlStatement
    {
        private readonly SqliteMgr _db;
        private readonly string _sql;

        internal SqlStatement(SqliteMgr db, string sql)
        {
            _db = db;
            _sql = sql;
        }

        public void DoCommandSync()
        {
            // Runs as a non-query and discards the count of changed rows.
            _db.Execute(_sql);
        }
    }
}

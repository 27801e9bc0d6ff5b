// AnnotationService: the local SQLite cache of annotations (Mono.Data.Sqlite). A class is a table named after the type,
// its public properties the columns (the [DbKey] one the integer row key; strings, numbers and bools as they are,
// anything else as JSON). Every value goes into the SQL as a parameter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Mono.Data.Sqlite;
using Newtonsoft.Json;

namespace AnnotationService.AnnotationService
{
    /// <summary>
    /// Marks the one property that becomes the INTEGER PRIMARY KEY AUTOINCREMENT column; a mapped
    /// type needs exactly one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)] public class DbKeyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class DbIgnoreAttribute : Attribute { }

    public enum NotifyTableChangedAction { Insert, Update, Delete }

    /// <summary>
    /// Built once per type by AnnoDb.Map. It covers the public instance properties that have both a
    /// getter and a setter and lack [DbIgnore].
    /// </summary>
    public class TableMapping
    {
        public readonly string TableName;
        public readonly Type MappedType;
        internal readonly PropertyInfo Key;
        internal readonly PropertyInfo[] Columns;

        internal TableMapping(Type type)
        {
            MappedType = type;
            TableName = type.Name;
            var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetCustomAttribute<DbIgnoreAttribute>() == null).ToArray();
            // First throws InvalidOperationException when no property carries [DbKey], so such a
            // type cannot be mapped.
            Key = props.First(p => p.GetCustomAttribute<DbKeyAttribute>() != null);
            // Every mapped property except the key, in reflection order; INSERT, UPDATE and the
            // parameter numbering all follow this order.
            Columns = props.Where(p => p != Key).ToArray();
        }
    }

    public class NotifyTableChangedEventArgs : EventArgs
    {
        public TableMapping Table { get; private set; }
        public NotifyTableChangedAction Action { get; private set; }

        public NotifyTableChangedEventArgs(TableMapping table, NotifyTableChangedAction action)
        {
            Table = table;
            Action = action;
        }
    }

    /// <summary>
    /// One SQLite file. TableChanged is raised after each insert, update or delete; inside InsertAll's transaction the
    /// changes are reported once, after the commit.
    /// </summary>
    public class AnnoDb : IDisposable
    {
        private readonly SqliteConnection _connection;
        private readonly Dictionary<Type, TableMapping> _tables = new Dictionary<Type, TableMapping>();
        /// <summary>
        /// Guards the connection and the mapping cache. Monitor locks are re-entrant, so Insert can
        /// take it again inside InsertAll's lock.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// The table most recently changed while IsInTransaction is set; InsertAll raises one event
        /// for it after the commit.
        /// </summary>
        private TableMapping _changedInTransaction;

        public event EventHandler<NotifyTableChangedEventArgs> TableChanged;

        public bool IsInTransaction { get; private set; }

        public string DatabasePath { get; private set; }

        public AnnoDb(string file)
        {
            // Creates the file's folder first, so SQLite can create a new database file there when
            // it opens.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            DatabasePath = file;
            _connection = new SqliteConnection("Data Source=" + file + ";Version=3;");
            _connection.Open();
        }

        /// <summary>
        /// Mapping and table creation happen on first use (Map), not here; the returned table reads
        /// nothing until it is enumerated.
        /// </summary>
        public AnnoTable<T> Table<T>() where T : new()
        {
            return new AnnoTable<T>(this, null);
        }

        public int Insert(object row)
        {
            var map = Map(row.GetType());
            // The key column is left out, so SQLite assigns it. For columns A and B this gives
            // INSERT INTO "T" ("A","B") VALUES (@p0,@p1).
            string sql = "INSERT INTO \"" + map.TableName + "\" (" + string.Join(",", map.Columns.Select(c => "\"" + c.Name + "\""))
                + ") VALUES (" + string.Join(",", map.Columns.Select((c, i) => "@p" + i)) + ")";
            lock (_lock)
            {
                int n = Execute(sql, map.Columns.Select(c => ToDb(c.GetValue(row), c.PropertyType)).ToArray());
                using (var cmd = new SqliteCommand("SELECT last_insert_rowid()", _connection))
                    map.Key.SetValue(row, Convert.ToInt32(cmd.ExecuteScalar()));
                Changed(map, NotifyTableChangedAction.Insert);
                return n;
            }
        }

        /// <summary>Writes every column of the row whose key is row's key.</summary>
        public int Update(object row)
        {
            var map = Map(row.GetType());
            // Columns take @p0 to @p(n-1) and the key takes @pn; with columns A and B this is SET
            // "A"=@p0,"B"=@p1 WHERE "Id"=@p2.
            string sql = "UPDATE \"" + map.TableName + "\" SET " + string.Join(",", map.Columns.Select((c, i) => "\"" + c.Name + "\"=@p" + i))
                + " WHERE \"" + map.Key.Name + "\"=@p" + map.Columns.Length;
            // The key is passed as it is, not through ToDb, because it is always an integer
            // column.
            var values = map.Columns.Select(c => ToDb(c.GetValue(row), c.PropertyType)).Concat(new[] { map.Key.GetValue(row) }).ToArray();
            lock (_lock)
            {
                int n = Execute(sql, values);
                // An update that matches no row changes nothing and raises no event.
                if (n > 0) Changed(map, NotifyTableChangedAction.Update);
                return n;
            }
        }

        /// <summary>Deletes the row whose key is row's key.</summary>
        public int Delete(object row)
        {
            var map = Map(row.GetType());
            return DeleteKeys(map, new[] { map.Key.GetValue(row) });
        }

        public int InsertAll(IEnumerable rows, bool runInTransaction = true)
        {
            if (!runInTransaction)
                return rows.Cast<object>().Sum(r => Insert(r));
            int n = 0;
            TableMapping changed;
            lock (_lock)
            {
                IsInTransaction = true;
                using (var transaction = _connection.BeginTransaction())
                {
                    try
                    {
                        // Each Insert calls Changed, which only records the table while
                        // IsInTransaction is set. If any insert throws, the transaction is
                        // disposed uncommitted and rolled back, and no event is raised.
                        foreach (var row in rows) n += Insert(row);
                        transaction.Commit();
                    }
                    finally
                    {
                        IsInTransaction = false;
                    }
                }
                changed = _changedInTransaction;
                _changedInTransaction = null;
            }
            // Raised after the lock is released, so handlers may read or write this database
            // without running inside the insert's lock.
            if (changed != null) Raise(changed, NotifyTableChangedAction.Insert);
            return n;
        }

        internal int DeleteKeys(TableMapping map, IEnumerable<object> keys)
        {
            int n = 0;
            lock (_lock)
            {
                // One DELETE per key; the counts are summed, and a key that matches no row adds 0.
                foreach (var key in keys)
                    n += Execute("DELETE FROM \"" + map.TableName + "\" WHERE \"" + map.Key.Name + "\"=@p0", key);
                // At most one Delete event per call, however many rows went.
                if (n > 0) Changed(map, NotifyTableChangedAction.Delete);
            }
            return n;
        }

        internal List<T> ReadAll<T>() where T : new()
        {
            var map = Map(typeof(T));
            var list = new List<T>();
            lock (_lock)
            {
                // Columns are read by name, so their order in the table does not matter.
                using (var cmd = new SqliteCommand("SELECT * FROM \"" + map.TableName + "\"", _connection))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new T();
                        // The key is converted with Convert.ToInt32 because SQLite hands integers
                        // back as 64-bit values.
                        map.Key.SetValue(row, Convert.ToInt32(reader[map.Key.Name]));
                        foreach (var c in map.Columns)
                            c.SetValue(row, FromDb(reader[c.Name], c.PropertyType));
                        list.Add(row);
                    }
                }
            }
            return list;
        }

        internal TableMapping Map(Type type)
        {
            lock (_lock)
            {
                TableMapping map;
                // Cached per type, so CREATE TABLE runs at most once per type for each AnnoDb.
                if (_tables.TryGetValue(type, out map)) return map;
                map = new TableMapping(type);
                string columns = "\"" + map.Key.Name + "\" INTEGER PRIMARY KEY AUTOINCREMENT"
                    + string.Concat(map.Columns.Select(c => ",\"" + c.Name + "\" " + SqlType(c.PropertyType)));
                // IF NOT EXISTS leaves a table that is already in the file as it is.
                Execute("CREATE TABLE IF NOT EXISTS \"" + map.TableName + "\" (" + columns + ")");
                _tables[type] = map;
                return map;
            }
        }

        private int Execute(string sql, params object[] values)
        {
            using (var cmd = new SqliteCommand(sql, _connection))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i] ?? DBNull.Value));
                return cmd.ExecuteNonQuery();
            }
        }

        private void Changed(TableMapping map, NotifyTableChangedAction action)
        {
            // Inside a transaction only the table is noted; the action is dropped because
            // InsertAll reports Insert.
            if (IsInTransaction) _changedInTransaction = map;
            else Raise(map, action);
        }

        private void Raise(TableMapping map, NotifyTableChangedAction action)
        {
            // Copied to a local so a handler removed on another thread between the test and the
            // call cannot leave it null.
            var handler = TableChanged;
            if (handler != null) handler(this, new NotifyTableChangedEventArgs(map, action));
        }

        private static string SqlType(Type t)
        {
            // bool is stored as 0 or 1 and read back by FromDb's non-zero test.
            if (t == typeof(int) || t == typeof(long) || t == typeof(bool)) return "INTEGER";
            if (t == typeof(float) || t == typeof(double)) return "REAL";
            return "TEXT";
        }

        private static object ToDb(object value, Type t)
        {
            // Strings and primitives pass straight to SQLite; anything else, such as a list or a
            // nested object, is stored as JSON text.
            if (value == null || t == typeof(string) || t.IsPrimitive) return value;
            return JsonConvert.SerializeObject(value);
        }

        private static object FromDb(object value, Type t)
        {
            // NULL becomes the type's default: 0 for numbers, false for bool, null for reference
            // types.
            if (value == null || value is DBNull) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return value.ToString();
            if (t == typeof(bool)) return Convert.ToInt64(value) != 0;
            // ChangeType narrows whatever numeric type the reader returns; an Int64 of 5 becomes
            // an int 5 for an int property.
            if (t.IsPrimitive) return Convert.ChangeType(value, t);
            return JsonConvert.DeserializeObject(value.ToString(), t);
        }

        public void Dispose()
        {
            _connection.Dispose();
        }
    }

    /// <summary>The rows of one table, narrowed by Where; read when enumerated.</summary>
    public class AnnoTable<T> : IEnumerable<T> where T : new()
    {
        private readonly AnnoDb _db;
        private readonly Func<T, bool> _filter;

        internal AnnoTable(AnnoDb db, Func<T, bool> filter)
        {
            _db = db;
            _filter = filter;
        }

        public AnnoTable<T> Where(Expression<Func<T, bool>> predicate)
        {
            // Filters run in memory on every row after the whole table has been read; the
            // expression is only compiled, not turned into SQL.
            var test = predicate.Compile();
            var before = _filter;
            // Returns a new table, leaving this one as it was; chained Where calls combine with
            // AND, earlier filter first.
            return new AnnoTable<T>(_db, before == null ? test : (x => before(x) && test(x)));
        }

        /// <summary>Deletes the rows of this table that match predicate; returns how many.</summary>
        public int Delete(Expression<Func<T, bool>> predicate)
        {
            var map = _db.Map(typeof(T));
            // Matches both this table's filter and predicate. ToList reads all the keys before any
            // DELETE runs, so the reader is closed first.
            return _db.DeleteKeys(map, Where(predicate).Select(r => map.Key.GetValue(r)).ToList());
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Each enumeration reads the table again, so it sees rows written since the previous
            // one.
            IEnumerable<T> rows = _db.ReadAll<T>();
            if (_filter != null) rows = rows.Where(_filter);
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

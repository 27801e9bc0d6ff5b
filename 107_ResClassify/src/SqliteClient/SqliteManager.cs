/*
 * Two enums: SQLite column types for table definitions, and the kind of operation being run, with
 * None meaning no operation.
 */
using Mono.Data.Sqlite;

namespace SqliteClient
{
    /// <summary>
    /// 字段类型
    /// </summary>
    public enum ColType
    {
        INTEGER,
        TEXT,
        REAL,
        NULL
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperateType
    {
        None,
        CreateTable,
        Select,
        Insert,
        Update,
        Delete
    }
}

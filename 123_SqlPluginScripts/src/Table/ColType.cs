/*
 * Names the SQLite storage classes INTEGER, TEXT, REAL and NULL as column types.
 */
namespace SqlPlugin.Scripts.Table
{
    public enum ColType
    {
        INTEGER,
        TEXT,
        REAL,
        NULL,
    }
}

using System;

namespace SqlPlugin.Scripts.Table
{
    /// <summary>The SQLite table a row class is stored in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EbookTableAttribute : Attribute
    {
        public EbookTableAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>A property stored in the column of that name.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>The column that identifies a row (a row saved with the same key replaces it).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : ColumnAttribute
    {
        public PrimaryKeyAttribute(string name) : base(name) { }
    }
}

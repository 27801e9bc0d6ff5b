// Company library VLSqlClient, written from its callers (151 FileCacheData, 100 WorkInfoBean): the table a class is
// kept in and the column each of its properties is kept in.
using System;

namespace VLSqlClient
{
    /// <summary>The table the rows of this class are kept in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>The column this property is kept in; properties without it are not stored.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

/*
 * Two attributes that each attach one read-only name, a column name or a table name, to the
 * declaration they mark.
 */
using System;
using UnityEngine;

namespace ResTransfer.SQL
{
    public sealed class Column: Attribute
    {
        public readonly string column;
        public Column(string column)
        { this.column = column; }
    }



    public sealed class Table : Attribute
    {
        public readonly string table;
        public Table(string table)
        { this.table = table; }
    }

}

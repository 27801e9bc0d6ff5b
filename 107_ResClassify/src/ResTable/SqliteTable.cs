/*
 * Row classes for three SQLite tables: Dimension, Resource and Tag. SqliteClient's Table and
 * Column attributes tie each property to a column name. Every key column is a string, and Resource
 * rows carry dimension_id and tag_id columns named like the key columns of the other two tables.
 */
using Mono.Data.Sqlite;
using System;
using UnityEngine;
using SqliteClient;
using System.Linq.Expressions;

namespace ResTable
{
    /// <summary>
    /// Each row pairs a dimension id with an area and a language value.
    /// </summary>
    [Table("Dimension")]
    public class TbDimension
    {
        [Column("dimension_id")]
        public string DimensionId
        {
            get;
            set;
        }
        [Column("area")]
        public string Area
        {
            get;
            set;
        }
        [Column("language")]
        public string Language
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The widest table. Its two DateTime columns are the only non-string columns in these classes.
    /// </summary>
    [Table("Resource")]
    public class TbResource
    {
        [Column("res_id")]
        public string ResId
        {
            get;
            set;
        }
        [Column("dimension_id")]
        public string DimensionId
        {
            get;
            set;
        }
        [Column("tag_id")]
        public string TagId
        {
            get;
            set;
        }
        [Column("name")]
        public string Name
        {
            get;
            set;
        }
        [Column("format_type")]
        public string FormatType
        {
            get;
            set;
        }
        [Column("program_type")]
        public string ProgramType
        {
            get;
            set;
        }
        [Column("cover")]
        public string Cover
        {
            get;
            set;
        }
        [Column("description")]
        public string Description
        {
            get;
            set;
        }
        [Column("update_time")]
        public DateTime UpdateTime
        {
            get;
            set;
        }
        [Column("create_time")]
        public DateTime CreateTime
        {
            get;
            set;
        }
        [Column("author")]
        public string Author
        {
            get;
            set;
        }
    }

    [Table("Tag")]
    public class TbTag
    {
        [Column("tag_id")]
        public string TagId
        {
            get;
            set;
        }
        /// <summary>
        /// This column is spelled dimensions_id, unlike dimension_id in Dimension and Resource, so
        /// queries on Tag must use it as written.
        /// </summary>
        [Column("dimensions_id")]
        public string DimensionsId
        {
            get;
            set;
        }
        [Column("name")]
        public string Name
        {
            get;
            set;
        }
        [Column("description")]
        public string Description
        {
            get;
            set;
        }
        [Column("cover")]
        public string Cover
        {
            get;
            set;
        }
        /// <summary>
        /// Holds another tag's id as a string, so tags can reference one another within the same
        /// table.
        /// </summary>
        [Column("parent_id")]
        public string ParentId
        {
            get;
            set;
        }
    }

}

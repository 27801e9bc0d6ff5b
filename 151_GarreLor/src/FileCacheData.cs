/*
 * Row shape of the table FileCacheTable: each property maps to its column through the Column
 * attribute, recording a cached file's resource, LOD, category, platform, path, version, creation
 * time, md5 and flags.
 */
using UnityEngine;
using VLSqlClient;

using UnityEngine.Events;
using System.Security.Cryptography;
using System;

namespace GarreLor
{
    [Table("FileCacheTable")]
    class FileCacheData
    {
        [Column("id")]
        public string Id { get; set; }
        [Column("resource_id")]
        public string ResourceId { get; set; }
        /// <summary>
        /// The LOD is kept as a string here, not as LODValue.
        /// </summary>
        [Column("lod")]
        public string LodValue { get; set; }
        [Column("category")]
        public string Category { get; set; }
        [Column("platform")]
        public string Platform { get; set; }
        [Column("file_path")]
        public string FilePath { get; set; }
        [Column("version")]
        public string Version { get; set; }
        [Column("create_time")]
        public DateTime CreateTime { get; set; }
        [Column("md5")]
        public string Md5Code { get; set; }
        [Column("islogo")]
        public bool IsLogo { get; set; }
        [Column("isLocal")]
        public bool IsLocal { get; set; }
        /// <summary>
        /// Carries no Column attribute and starts false.
        /// </summary>
        public bool invalid = false;
    }
}

/*
 * Groups three nested JSON shapes for a resource: Info with descriptive, publishing and licensing
 * fields, Spec with per-platform build details, and Relation with linked resource ids. The outer
 * class has no fields of its own, so each nested class is deserialized separately. Nearly every
 * value is held as a string, counts included.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class ResourceReponse
    {
        public class Info
        {
            [JsonProperty("code")]
            public string Code;

            [JsonProperty("project")]
            public string Project;

            [JsonProperty("object")]
            public string Object;

            [JsonProperty("type")]
            public string Type;

            [JsonProperty("catalog_id")]
            public string CatalogId;

            [JsonProperty("format_type")]
            public string FormatType;

            [JsonProperty("program_type")]
            public string ProgramType;

            [JsonProperty("title")]
            public string Title;

            [JsonProperty("description")]
            public string Description;

            [JsonProperty("language")]
            public string Language;

            [JsonProperty("preview")]
            public string Preview;

            [JsonProperty("version")]
            public string Version;

            [JsonProperty("status")]
            public string Status;

            /// <summary>
            /// Enable is a bool, so it is false when the key is absent, while the string fields
            /// stay null.
            /// </summary>
            [JsonProperty("enable")]
            public bool Enable;

            [JsonProperty("creator")]
            public string Creator;

            [JsonProperty("publisher")]
            public string Publisher;

            [JsonProperty("source_mode")]
            public string SourceMode;

            [JsonProperty("source")]
            public string Source;

            [JsonProperty("provider")]
            public string Provider;

            [JsonProperty("copyright")]
            public string Copyright;

            [JsonProperty("author")]
            public string Author;

            [JsonProperty("pay_mode")]
            public string PayMode;

            [JsonProperty("quality")]
            public string Quality;

            [JsonProperty("level")]
            public string Level;

            /// <summary>
            /// Face and vertex counts are held as strings, so they must be parsed before any
            /// numeric comparison.
            /// </summary>
            [JsonProperty("face_count")]
            public string FaceCount;

            [JsonProperty("vertex_count")]
            public string VertexCount;

            [JsonProperty("solid")]
            public string Solid;
        }

        public class Spec
        {
            /// <summary>
            /// Platform and Category are plain strings, not enum values.
            /// </summary>
            [JsonProperty("platform")]
            public string Platform;

            [JsonProperty("category")]
            public string Category;

            [JsonProperty("software")]
            public string Software;

            [JsonProperty("version")]
            public string Version;

            [JsonProperty("version_name")]
            public string VersionName;

            /// <summary>
            /// Active defaults to false when the key is missing.
            /// </summary>
            [JsonProperty("active")]
            public bool Active;
        }

        /// <summary>
        /// Both id lists have no initializer, so they are null rather than empty when the key is
        /// missing from the JSON.
        /// </summary>
        public class Relation
        {
            [JsonProperty("source_ids")]
            public List<string> SourceIds;

            [JsonProperty("target_ids")]
            public List<string> TargetIds;
        }
    }
}

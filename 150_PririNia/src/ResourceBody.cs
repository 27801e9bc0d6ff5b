/*
 * Newtonsoft.Json maps a resource's JSON record onto these plain fields. The record holds
 * top-level identifiers and a session, a nested Info block of display and mesh metadata,
 * per-platform Spec entries, category tag groups, a custom tag and coverages. Each JsonProperty
 * names the snake_case key that its field reads and writes. Fields without one, such as id, info
 * and specs, are matched by their own names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

namespace PririNia
{

    [Serializable]
    public class ResourceBody
    {
        public string id;
        [JsonProperty("session_id")] public string sessionId;
        /// <summary>
        /// This top-level version is separate from Info.Version; each reads a key named version at
        /// its own nesting level.
        /// </summary>
        [JsonProperty("version")] public string version;

        public Info info;

        public List<Spec> specs;

        [JsonProperty("category_tags")] public List<Category> categories;

        [JsonProperty("custom_tag")]
        public string customTag;

        [JsonProperty("coverages")]
        public List<string> coverages;

        [Serializable]
        public class Info
        {
            [JsonProperty("format_type")] public string FormatType;
            [JsonProperty("title")] public string Title;
            [JsonProperty("description")] public string Description;
            [JsonProperty("cover_dentry_id")] public string CoverDentryId;
            [JsonProperty("creator")] public string Creator;
            [JsonProperty("version")] public string Version;
            [JsonProperty("author")] public string Author;
            [JsonProperty("quality")] public string Quality;
            /// <summary>
            /// The counts are long, so values above int's 2,147,483,647 still deserialize.
            /// </summary>
            [JsonProperty("face_count")] public long FaceCount;
            [JsonProperty("vertex_count")] public long VertexCount;
            [JsonProperty("solid")] public bool Solid;
        }

        public class Spec
        {
            [JsonProperty("dentry_id")] public string DentryId;
            [JsonProperty("platform")] public string Platform;
            [JsonProperty("category")] public string Category;
            [JsonProperty("version_name")] public string Version;
        }

        public class Category
        {
            [JsonProperty("dimension_id")] public string DimensionId;
            /// <summary>
            /// If tag_ids is absent from the JSON, Json.NET leaves this list null rather than
            /// empty.
            /// </summary>
            [JsonProperty("tag_ids")] public List<string> TagIds;
        }
    }
}

/*
 * Fluent builder for the body that creates a copy map. Each Set method stores one value and
 * returns the same instance, so calls chain, for example new
 * CreateCopyMapBody().SetSessionId(s).SetTitle(t). Fields that are never set stay null, and
 * setting a field twice keeps the last value.
 */
using Newtonsoft.Json;
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CreateCopyMapBody
    {

        [JsonProperty("session_id")]
        public string sessionId;
        [JsonProperty("resource_id")]
        public string resourceId;
        [JsonProperty("version")]
        public string version;
        [JsonProperty("title")]
        public string title;
        [JsonProperty("description")]
        public string description;
        /// <summary>
        /// The field is spelled converDentryId, but it is written under the cover_dentry_id key.
        /// </summary>
        [JsonProperty("cover_dentry_id")]
        public string converDentryId;
        [JsonProperty("cover_type")]
        public string coverType;
        [JsonProperty("resource_dentry_id")]
        public string resourceDentryId;

        [JsonProperty("author")]
        public string author;

        /// <summary>
        /// Returns this rather than a copy, so every chained call edits the same object.
        /// </summary>
        public CreateCopyMapBody SetSessionId(string sessionId)
        {
            this.sessionId = sessionId;
            return this;
        }

        public CreateCopyMapBody SetResourceId(string resourceId)
        {
            this.resourceId = resourceId;
            return this;
        }

        public CreateCopyMapBody SetVersion(string version)
        {
            this.version = version;
            return this;
        }

        public CreateCopyMapBody SetTitle(string title)
        {
            this.title = title;
            return this;
        }

        public CreateCopyMapBody SetDescription(string description)
        {
            this.description = description;
            return this;
        }

        public CreateCopyMapBody SetConverDentryId(string converDentryId)
        {
            this.converDentryId = converDentryId;
            return this;
        }

        public CreateCopyMapBody SetCoverType(string coverType)
        {
            this.coverType = coverType;
            return this;
        }

        public CreateCopyMapBody SetResourceDentryId(string resourceDentryId)
        {
            this.resourceDentryId = resourceDentryId;
            return this;
        }
        /// <summary>
        /// No setter checks its argument; null or empty strings are stored exactly as given.
        /// </summary>
        public CreateCopyMapBody SetAuthor(string author)
        {
            this.author = author;
            return this;
        }
    }
}

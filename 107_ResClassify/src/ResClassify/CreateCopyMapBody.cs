/*
 * Request body for creating an item. Each setter stores one value and returns the same instance,
 * so calls chain, as in new CreateCopyMapBody().SetSessionId(s).SetTitle(t). Fields left unset
 * stay null, and under Newtonsoft's default settings they are still written as JSON nulls.
 */
using Newtonsoft.Json;

namespace ResClassify
{
    /// <summary>
    /// 制图包创建的请求body
    /// </summary>
    [System.Serializable]
    public class CreateCopyMapBody
    {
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

        /// <summary>
        /// The setter and field keep the spelling converDentryId, yet the field serializes as
        /// "cover_dentry_id", the key CopyMapCoverBody also sends.
        /// </summary>
        public CreateCopyMapBody SetConverDentryId(string converDentryId)
        {
            this.converDentryId = converDentryId;
            return this;
        }

        /// <summary>
        /// The values the code defines for this key are CopyMapCoverBody.COVER_TYPE_COMMON and
        /// COVER_TYPE_360. The setter itself accepts any string unchecked.
        /// </summary>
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

        public CreateCopyMapBody SetAuthor(string author)
        {
            this.author = author;
            return this;
        }
        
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
        
        [JsonProperty("cover_dentry_id")]
        public string converDentryId;
        
        [JsonProperty("cover_type")]
        public string coverType;
        
        /// <summary>
        /// This id is separate from resourceId and is sent under its own "resource_dentry_id" key.
        /// </summary>
        [JsonProperty("resource_dentry_id")]
        public string resourceDentryId;

        [JsonProperty("author")]
        public string author;
    }
}

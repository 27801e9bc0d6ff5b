/*
 * Request body for updating an app, with twenty-seven fields that each have a chained setter
 * storing one value and returning this. Unset strings stay null and unset ints stay 0.
 * Newtonsoft's default settings write both, so a partly filled body still sends every key.
 */
using Newtonsoft.Json;

namespace ResClassify
{
    [System.Serializable]
    public class LobbyUpdateProductBody
    {
        public LobbyUpdateProductBody SetAppId(string appId)
        {
            this.appId = appId;
            return this;
        }
        /// <summary>
        /// Fills "resid". The next setters fill pkg_resid and the per-platform pc_resid, web_resid,
        /// android_resid, ios_resid and wp_resid, each a separate field, so setting one leaves the
        /// others null.
        /// </summary>
        public LobbyUpdateProductBody SetResId(string id)
        {
            this.resId = id;
            return this;
        }
        public LobbyUpdateProductBody SetPkgResId(string pkgId)
        {
            this.pkgResId = pkgId;
            return this;
        }
        public LobbyUpdateProductBody SetPcResId(string id)
        {
            this.pcResId = id;
            return this;
        }
        public LobbyUpdateProductBody SetWebResId(string id)
        {
            this.webResId = id;
            return this;
        }
        public LobbyUpdateProductBody SetAndroidResId(string id)
        {
            this.androidResId = id;
            return this;
        }
        public LobbyUpdateProductBody SetIosResId(string id)
        {
            this.iosResId = id;
            return this;
        }
        public LobbyUpdateProductBody SetWpResId(string id)
        {
            this.wpResId = id;
            return this;
        }
        /// <summary>
        /// Grouped with the resid setters, but its "editor_resid" field sits near the end of the
        /// field list.
        /// </summary>
        public LobbyUpdateProductBody SetEditorResId(string id)
        {
            this.editorResId = id;
            return this;
        }

        /// <summary>
        /// The parameter productName is stored in appName and sent as "app_name".
        /// </summary>
        public LobbyUpdateProductBody SetAppName(string productName)
        {
            this.appName = productName;
            return this;
        }

        public LobbyUpdateProductBody SetIcon(string icon)
        {
            this.icon = icon;
            return this;
        }

        /// <summary>
        /// Each tag field travels as one string, although LobbyDetailItem reads "game_tags" and
        /// "edu_tags" back as arrays, so any joining happens before this call.
        /// </summary>
        public LobbyUpdateProductBody SetGameTags(string gameTags)
        {
            this.gameTags = gameTags;
            return this;
        }

        public LobbyUpdateProductBody SetEduTags(string eduTags)
        {
            this.eduTags = eduTags;
            return this;
        }

        /// <summary>
        /// Also a single string, while LobbyDetailItem reads "screenshot" as a string array.
        /// </summary>
        public LobbyUpdateProductBody SetScreenshot(string screenshot)
        {
            this.screenshot = screenshot;
            return this;
        }

        public LobbyUpdateProductBody SetIntroduction(string introduction)
        {
            this.introduction = introduction;
            return this;
        }

        /// <summary>
        /// An int, so leaving it unset sends 0.
        /// </summary>
        public LobbyUpdateProductBody SetPrivacy(int privacy)
        {
            this.privacy = privacy;
            return this;
        }

        public LobbyUpdateProductBody SetVersion(string version)
        {
            this.version = version;
            return this;
        }

        /// <summary>
        /// baseId goes out as "baseid" with no underscore, while baseVersion uses "base_version".
        /// Keep each key exactly as written.
        /// </summary>
        public LobbyUpdateProductBody SetBaseId(string baseId)
        {
            this.baseId = baseId;
            return this;
        }

        public LobbyUpdateProductBody SetBaseVersion(string baseVersion)
        {
            this.baseVersion = baseVersion;
            return this;
        }

        /// <summary>
        /// releaseMode and releaseTimeMode are ints sent as "release_mode" and "releasetime_mode",
        /// and both go out as 0 when unset.
        /// </summary>
        public LobbyUpdateProductBody SetReleaseMode(int releaseMode)
        {
            this.releaseMode = releaseMode;
            return this;
        }

        public LobbyUpdateProductBody SetReleaseTimeMode(int releaseTimeMode)
        {
            this.releaseTimeMode = releaseTimeMode;
            return this;
        }

        public LobbyUpdateProductBody SetArea(string area)
        {
            this.area = area;
            return this;
        }

        /// <summary>
        /// Sent as "update_content", the key LobbyDetailItem reads back into updateInformation.
        /// </summary>
        public LobbyUpdateProductBody SetUpdateContent(string updateContent)
        {
            this.updateContent = updateContent;
            return this;
        }

        /// <summary>
        /// isExpProtocol is an int sent next to the expProtocol string. The two setters are
        /// independent, and nothing here ties one to the other.
        /// </summary>
        public LobbyUpdateProductBody SetIsExpProtocol(int isExpProtocol)
        {
            this.isExpProtocol = isExpProtocol;
            return this;
        }

        public LobbyUpdateProductBody SetExpProtocol(string expProtocol)
        {
            this.expProtocol = expProtocol;
            return this;
        }

        /// <summary>
        /// scheduleTime is a plain string, and no date format is applied or checked.
        /// </summary>
        public LobbyUpdateProductBody SetScheduleTime(string scheduleTime)
        {
            this.scheduleTime = scheduleTime;
            return this;
        }

        /// <summary>
        /// Like the other ints, limit is sent as 0 when not set.
        /// </summary>
        public LobbyUpdateProductBody SetLimit(int limit)
        {
            this.limit = limit;
            return this;
        }
        /// <summary>
        /// Each JsonProperty string is the exact key written, whatever the member is called.
        /// </summary>
        [JsonProperty("app_id")] public string appId;
        [JsonProperty("resid")] public string resId;
        [JsonProperty("pkg_resid")] public string pkgResId;
        [JsonProperty("pc_resid")] public string pcResId;
        [JsonProperty("web_resid")] public string webResId;
        [JsonProperty("android_resid")] public string androidResId;
        [JsonProperty("ios_resid")] public string iosResId;
        [JsonProperty("wp_resid")] public string wpResId;
        [JsonProperty("app_name")] public string appName;
        [JsonProperty("icon")] public string icon;
        [JsonProperty("game_tags")] public string gameTags;
        [JsonProperty("edu_tags")] public string eduTags;
        [JsonProperty("screenshot")] public string screenshot;
        [JsonProperty("introduction")] public string introduction;
        [JsonProperty("privacy")] public int privacy;
        [JsonProperty("version")] public string version;
        [JsonProperty("baseid")]public string baseId;
        [JsonProperty("base_version")]public string baseVersion;
        [JsonProperty("release_mode")] public int releaseMode;
        [JsonProperty("releasetime_mode")] public int releaseTimeMode;
        [JsonProperty("area")]public string area;
        [JsonProperty("update_content")]public string updateContent;
        [JsonProperty("is_exp_protocol")] public int isExpProtocol;
        [JsonProperty("exp_protocol")] public string expProtocol;
        [JsonProperty("limit")] public int limit;
        [JsonProperty("editor_resid")] public string editorResId;
        [JsonProperty("schedule_time")] public string scheduleTime;
    }
}

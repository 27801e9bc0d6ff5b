// Stand-in for the resource platform's business server ("bs": the classification, storefront, personal-store and account
// back end of 107_ResClassify and 150_PririNia), reached at http://localhost:PORT/bs/ + the API path. It keeps JSON
// documents in DATA/bs/ (see JsonService.cs) and answers from them:
//   given (put the files there): tag_dimensions, categories, resources (the storefront; a resource lists its tag_ids,
//     its tag_dimension_id, and may be "recommended" and carry "download_url" / "downloads" {platform: url}),
//     version_logs, organizations, schools (user_id -> school), school_categories, school_types;
//   made by the requests: favorites (each its user's: the user centre's id of the request's token, else the token) and
//     favorite_categories, theme_packages, user_store_catalogs and user_store_resources, user_copymap_catalogs and
//     user_copymaps, school_resources, sessions (upload sessions), searches (the words searched, for the hot words), users,
//     revoked_tokens; uploaded files in DATA/bs/files/.
// Uploads: a GET of an upload_info (or v0.1/csession/avatar) opens a session; POST v0.1/upload?session=ID (multipart:
// filePath, scope, file) stores the file at filePath; GET v0.1/static/PATH gives it back.
// A personal resource created with the resource_dentry_id of a file on the content server (the cs service, 048's
// upload through 110) is also published to the resource-info service (DATA/res/assets/ID.json, its source that file, and
// its config file too for a format type ending in CONFIG_FILE),
// as the platform does, so that it downloads by id; deleting the personal resource removes that record.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace LocalServer.Handlers
{
    internal class BusinessHandler : IServiceHandler
    {
        public string Service => "bs";

        private const string Id = "(?<id>[^/]+)";
        private static readonly string Shop = "v1.0/(?:front_end_categories(?:/tag_dimension)?|special_recommendations|online_opuses)";
        private static readonly JsonRoutes Routes = new JsonRoutes()
            // storefront
            .Add("GET", "v1.0/tag_dimension_id/dynamic/list", (c, m) => c.Reply(new JArray(c.Load("tag_dimensions").Where(d =>
                c.Query("project_guid") != null ? (string)d["project_guid"] == c.Query("project_guid")
                : Matches(d, "group_code", c.Query("group_code")) && Matches(d, "area", c.Query("area"))))))
            .Add("GET", "v1.0/(?:front_end_categories|special_recommendations)/children", (c, m) => c.Reply(new JArray(c.Load("categories").Where(t =>
                Matches(t, "dimension_id", c.Query("tag_dimension_id")) && ((string)t["parent_id"] ?? "") == (c.Query("parent_tag_id") ?? "")))))
            .Add("GET", "v1.0/front_end_categories", (c, m) => c.Reply(new JArray(c.Load("categories").Where(t =>
                Matches(t, "dimension_id", c.Query("tag_dimension_id")) && (string.IsNullOrEmpty(c.Query("tag_id"))
                || Subtree(c, c.Query("tag_id")).Contains((string)t["id"]) && (string)t["id"] != c.Query("tag_id"))))))
            .Add("GET", Shop + "/resources|v1.0/online_opuses/actions/query", (c, m) => c.Reply(c.Page(Search(c, m.Value.StartsWith("v1.0/special")))))
            .Add("GET", "v1.0/(?:front_end_categories|special_recommendations)/resources/" + Id + "/relation_resources", Related)
            .Add("GET", "v1.0/online_opuses/hot_word/(?<kind>default|list|match)", HotWords)
            .Add("GET", Shop + "(?:/resources)?/" + Id + "/download_info", DownloadUrl)
            .Add("GET", Shop + "(?:/resources)?/" + Id, (c, m) => Answer(c, c.Find(c.Load("resources"), "id", m.Groups["id"].Value), "resource"))
            .Add("GET", "v1.0/general/resources/_batch", (c, m) => c.Reply(new JArray(c.Load("resources").Where(r =>
                (c.Query("ids") ?? "").Split(',').Contains((string)r["id"])))))
            // favourites
            .Add("POST", "favorite/api/v1.0/book/create_category", (c, m) => c.Reply(Create(c, "favorite_categories", "category_guid",
                new JObject { ["category_name"] = c.Body["category_name"], ["book_num"] = "0" })))
            .Add("GET", "favorite/api/v1.0/book/all_category", (c, m) => c.Reply(c.Page(c.Load("favorite_categories").Select(k =>
            {
                k["book_num"] = Favorites(c).Count(f => (string)f["category_guid"] == (string)k["category_guid"]).ToString();
                return k;
            }))))
            .Add("GET", "favorite/api/v1.0/book/resource_exist", (c, m) => c.Reply(new JObject { ["is_exist"] = Favorites(c).Any(f =>
                (string)f["id"] == c.Query("guid") && Matches(f, "category_guid", c.Query("category_guid"))) ? 1 : 0 }))
            .Add("POST", "favorite/api/v1.0/book/(?:add_resource|batch_add_resource|add_resource_to_multi_category)", Favor)
            .Add("POST", "favorite/api/v1.0/book/batch_delete_resource", Unfavor)
            .Add("POST", "favorite/api/v1.0/book/move_resource", (c, m) => Edit(c, "favorites", "id", (string)c.Body["resource"]["guid"],
                f => f["category_guid"] = c.Body["target_category_guid"]))
            .Add("POST", "favorite/api/v1.0/book/update_category", (c, m) => Edit(c, "favorite_categories", "category_guid",
                (string)c.Body["category_guid"], k => k["category_name"] = c.Body["category_name"]))
            .Add("POST", "favorite/api/v1.0/book/delete_category", (c, m) => Remove(c, "favorite_categories", "category_guid", (string)c.Body["category_guid"]))
            .Add("GET", "favorite/api/v1.0/book/get_all_resource(?:_with_category)?", (c, m) => c.Reply(c.Page(Favorites(c).Where(f =>
                Matches(f, "category_guid", c.Query("category_guid")) && Contains(f, "title", c.Query("search_name"))))))
            // theme packs
            .Add("POST", "v1.0/theme_packages", (c, m) => c.Reply(Create(c, "theme_packages", "theme_package_id",
                new JObject { ["name"] = c.Body["name"], ["cover"] = "", ["sticky"] = false, ["resource_ids"] = new JArray() })))
            .Add("GET", "v1.0/theme_packages", (c, m) => c.Reply(new JArray(c.Load("theme_packages").OrderByDescending(p => (bool?)p["sticky"] ?? false))))
            .Add("PUT", "v1.0/theme_packages/" + Id + "/name", (c, m) => Edit(c, "theme_packages", "theme_package_id", m.Groups["id"].Value, p => p["name"] = c.Body["name"]))
            .Add("PUT", "v1.0/theme_packages/" + Id + "/sticky", (c, m) => Edit(c, "theme_packages", "theme_package_id", m.Groups["id"].Value, p => p["sticky"] = c.Body["be_stickied"]))
            .Add("DELETE", "v1.0/theme_packages/" + Id, (c, m) => Remove(c, "theme_packages", "theme_package_id", m.Groups["id"].Value))
            .Add("POST", "v1.0/theme_packages/add/resources", (c, m) => AddToPacks(c, new[] { (string)c.Body["theme_package_id"] }, c.Body["resource_ids"].Select(r => (string)r)))
            .Add("POST", "v1.0/theme_packages/collect/resources", (c, m) => AddToPacks(c, c.Body["theme_package_ids"].Select(p => (string)p), new[] { (string)c.Body["resource_id"] }))
            .Add("DELETE", "v1.0/theme_packages/" + Id + "/resources/(?<res>[^/]+)", (c, m) => Edit(c, "theme_packages", "theme_package_id", m.Groups["id"].Value,
                p => p["resource_ids"] = new JArray(p["resource_ids"].Where(r => (string)r != m.Groups["res"].Value))))
            .Add("GET", "v1.0/theme_packages/" + Id + "/resources", (c, m) => WithPack(c, m, p => c.Reply(c.Page(Sort(c, c.Load("resources").Where(r =>
                p["resource_ids"].Any(i => (string)i == (string)r["id"]) && Contains(r, "title", c.Query("words"))))))))
            .Add("GET", "v1.0/theme_packages/" + Id + "/resource_ids", (c, m) => WithPack(c, m, p => c.Reply(p["resource_ids"])))
            .Add("POST", "v1.0/theme_packages/" + Id + "/check/resources", (c, m) => WithPack(c, m, p => c.Reply(new JArray(c.Body["resource_ids"].Select(r =>
                new JObject { ["resource_id"] = r, ["have_been_added"] = p["resource_ids"].Any(i => (string)i == (string)r) })))))
            .Add("PUT", "v1.0/theme_packages/preview", (c, m) => EditAll(c, "theme_packages", "theme_package_id", c.Body["theme_package_ids"].Select(p => (string)p),
                p => p["cover"] = (bool?)c.Body["be_empty"] == true ? "" : (string)(c.Find(c.Load("resources"), "id", (string)c.Body["resource_id"]) ?? new JObject())["cover"]))
            // personal store
            .Add("POST", "v1.0/user_store_catalogs", (c, m) => c.Reply(Create(c, "user_store_catalogs", "catalog_id", new JObject { ["name"] = c.Body["name"] })))
            .Add("GET", "v1.0/user_store_catalogs", (c, m) => c.Reply(c.Load("user_store_catalogs")))
            .Add("PUT", "v1.0/user_store_catalogs/" + Id + "/name", (c, m) => Edit(c, "user_store_catalogs", "catalog_id", m.Groups["id"].Value, k => k["name"] = c.Body["name"]))
            .Add("DELETE", "v1.0/user_store_catalogs/" + Id, (c, m) => Remove(c, "user_store_catalogs", "catalog_id", m.Groups["id"].Value))
            .Add("GET", "v1.0/(?:user_store_resources|general/resource|user_copymaps|school_library)/upload_info|v1.0/general/resource_upload_info", OpenSession)
            .Add("POST", "v1.0/user_store_catalogs/" + Id + "/resources", (c, m) => c.Reply(Publish(c, Stored(c, "user_store_resources", m.Groups["id"].Value))))
            .Add("GET", "v1.0/user_store_catalogs/" + Id + "/resources", (c, m) => c.Reply(c.Page(Sort(c, c.Load("user_store_resources").Where(r =>
                (string)r["catalog_id"] == m.Groups["id"].Value)))))
            .Add("PUT", "v1.0/user_store_resources/" + Id + "/(?<field>title|catalog|info)", (c, m) => Edit(c, "user_store_resources", "id", m.Groups["id"].Value, r =>
            {
                var body = c.Body;
                if (body["title"] != null) r["name"] = body["title"];
                if (body["target_catalog_id"] != null) r["catalog_id"] = body["target_catalog_id"];
                if (body["description"] != null) r["description"] = body["description"];
                if (body["custom_tags"] != null) r["custom_tags"] = body["custom_tags"];
            }))
            .Add("DELETE", "v1.0/user_store_resources/" + Id, (c, m) =>
            {
                string record = ResRecord(c, m.Groups["id"].Value);
                if (record != null && File.Exists(record)) File.Delete(record);
                Remove(c, "user_store_resources", "id", m.Groups["id"].Value);
            })
            .Add("GET", "v1.0/user_store_resources/" + Id + "/download_info", (c, m) => FileUrl(c, c.Find(c.Load("user_store_resources"), "id", m.Groups["id"].Value)))
            // saved maps (copymaps)
            .Add("POST", "v1.0/user_copymap_catalogs", (c, m) => c.Reply(Create(c, "user_copymap_catalogs", "catalog_id", new JObject { ["name"] = c.Body["name"] })))
            .Add("GET", "v1.0/user_copymap_catalogs", (c, m) => c.Reply(c.Load("user_copymap_catalogs")))
            .Add("PUT", "v1.0/user_copymap_catalogs/" + Id + "/name", (c, m) => Edit(c, "user_copymap_catalogs", "catalog_id", m.Groups["id"].Value, k => k["name"] = c.Body["name"]))
            .Add("GET", "v1.0/user_copymap_catalogs/" + Id + "/new_name", NewName)
            .Add("DELETE", "v1.0/user_copymap_catalogs/" + Id, (c, m) => Remove(c, "user_copymap_catalogs", "catalog_id", m.Groups["id"].Value))
            .Add("POST", "v1.0/user_copymaps|v1.0/user_copymap_catalogs/" + Id + "/copymaps", (c, m) => c.Reply(Stored(c, "user_copymaps", m.Groups["id"].Value)))
            .Add("GET", "v1.0/user_copymap_catalogs/" + Id + "/copymaps", (c, m) => c.Reply(c.Page(Sort(c, c.Load("user_copymaps").Where(r =>
                (string)r["catalog_id"] == m.Groups["id"].Value && Contains(r, "name", c.Query("words")))))))
            .Add("PUT", "v1.0/user_copymaps/change_catalog", (c, m) => EditAll(c, "user_copymaps", "id", (c.Query("copymap_ids") ?? "").Split(','),
                r => r["catalog_id"] = c.Body["target_catalog_id"]))
            .Add("PUT", "v1.0/user_copymaps/" + Id + "/(?<field>title|description|cover|author)", (c, m) => Edit(c, "user_copymaps", "id", m.Groups["id"].Value, r =>
            {
                var body = c.Body;
                string field = m.Groups["field"].Value;
                r[field == "title" ? "name" : field] = field == "cover" ? body["cover_dentry_id"] : body[field];
            }))
            .Add("POST", "v1.0/user_copymaps/" + Id + "/new_version", (c, m) => Edit(c, "user_copymaps", "id", m.Groups["id"].Value, r => Version(c, r)))
            .Add("GET", "v1.0/user_copymaps/" + Id + "/download_info", (c, m) => FileUrl(c, c.Find(c.Load("user_copymaps"), "id", m.Groups["id"].Value)))
            .Add("GET", "v1.0/user_copymaps/" + Id, (c, m) => Answer(c, c.Find(c.Load("user_copymaps"), "id", m.Groups["id"].Value), "copymap"))
            .Add("DELETE", "v1.0/user_copymaps", (c, m) => RemoveAll(c, "user_copymaps", "id", (c.Query("copymap_ids") ?? "").Split(',')))
            .Add("POST", "v1.0/resource_sharing/" + Id, (c, m) => c.Reply(new JObject { ["share_code"] = Code(m.Groups["id"].Value + "/" + c.Body["share_scene"]) }))
            // school library
            .Add("GET", "v1.0/user/organization/dynamic/list", (c, m) => c.Reply(c.Load("organizations")))
            .Add("GET", "v1.0/school_library/user/" + Id + "/school_info", (c, m) => Answer(c, c.Find(c.Load("schools"), "user_id", m.Groups["id"].Value), "school"))
            .Add("GET", "v1.0/school_library/resource/categories", (c, m) => c.Reply(new JArray(c.Load("school_categories").Where(k =>
                ((string)k["parent_path"] ?? "") == (c.Query("parent_path") ?? "")))))
            .Add("GET", "v1.0/school_library/resource/types", (c, m) => c.Reply(c.Load("school_types")))
            .Add("POST", "v1.0/school_library/upload_resources", (c, m) => c.Reply(Stored(c, "school_resources", null)))
            .Add("POST", "v1.0/school_library/resource/" + Id + "/sharing", ShareToSchool)
            .Add("GET", "v1.0/school_library/resource/actions/query", (c, m) => c.Reply(c.Page(c.Load("school_resources").Where(r =>
                ((string)c.Query("all_resource_store") == "true" || Matches(r, "school_id", c.Query("school_id"))) && Matches(r, "format_type", c.Query("type"))
                && Matches(r, "pattern_path", c.Query("pattern_path")) && Contains(r, "title", c.Query("words"))))))
            .Add("GET", "v1.0/school_library/resource/audit_infos", (c, m) => c.Reply(c.Page(c.Load("school_resources").Where(r =>
                Matches(r, "school_id", c.Query("school_id")) && Matches(r, "format_type", c.Query("resource_type"))
                && Matches(r, "audit_status", c.Query("audit_status"))))))
            // versions and account
            .Add("GET", "v1.0/client_version_logs", (c, m) => Answer(c, c.Load("version_logs").OfType<JObject>().Where(v =>
                Matches(v, "file_type", c.Query("file_type")) && Matches(v, "version", c.Query("version")))
                .OrderByDescending(v => (string)v["create_time"]).FirstOrDefault(), "version log"))
            .Add("DELETE", "tokens/" + Id, Logout)
            .Add("PATCH", "users/" + Id, (c, m) =>
            {
                var users = c.Load("users");
                var user = c.Find(users, "user_id", m.Groups["id"].Value);
                if (user == null) users.Add(user = new JObject { ["user_id"] = m.Groups["id"].Value });
                user.Merge(c.Body);
                c.Save("users", users);
                c.Reply(user);
            })
            .Add("GET", "v0.1/csession/avatar", (c, m) =>
            {
                var session = Session(c, "/avatar/" + c.User);
                c.Reply(new JObject { ["session"] = session["session_id"], ["path"] = session["dist_path"] });
            })
            .Add("POST", "v0.1/upload", Upload)
            .Add("GET", "v0.1/static/(?<path>.+)", (c, m) =>
            {
                string file = FilePath(c, m.Groups["path"].Value);
                if (file == null || !File.Exists(file)) c.Error(404, "CS/FILE_NOT_FOUND", m.Groups["path"].Value + " not found");
                else Server.Send(c.Context, 200, "application/octet-stream", File.ReadAllBytes(file));
            });

        public void Handle(HttpListenerContext context, string[] path, string folder)
        {
            Routes.Dispatch(new JsonCall(context, path, folder));
        }

        /// <summary>An empty or missing filter value matches all.</summary>
        private static bool Matches(JToken item, string field, string value)
        {
            return string.IsNullOrEmpty(value) || (string)item[field] == value;
        }

        private static bool Contains(JToken item, string field, string words)
        {
            return string.IsNullOrEmpty(words) || ((string)item[field] ?? "").IndexOf(words, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static void Answer(JsonCall c, JToken item, string what)
        {
            if (item == null) c.Error(404, "LANBETEC/RESOURCE_NOT_FOUND", what + " not found");
            else c.Reply(item);
        }

        /// <summary>The category and every category below it.</summary>
        private static HashSet<string> Subtree(JsonCall c, string tagId)
        {
            var categories = c.Load("categories");
            var found = new HashSet<string> { tagId };
            for (bool grew = true; grew;)
            {
                var below = categories.Where(t => found.Contains((string)t["parent_id"] ?? "") && !found.Contains((string)t["id"])).Select(t => (string)t["id"]).ToList();
                grew = below.Count > 0;
                found.UnionWith(below);
            }
            return found;
        }

        /// <summary>
        /// The storefront's resources under the query's dimension (tag_dimension_id) and category (tag_id, with the
        /// categories below it), whose title holds the words (kept for the hot words), with the custom tag
        /// (custom_tag_name), sorted by sorts; only the recommended ones for the special recommendations.
        /// </summary>
        private static IEnumerable<JToken> Search(JsonCall c, bool recommended)
        {
            string words = c.Query("words");
            if (!string.IsNullOrEmpty(words))
            {
                var searches = c.Load("searches");
                var entry = c.Find(searches, "word", words);
                if (entry == null) searches.Add(entry = new JObject { ["word"] = words, ["count"] = 0 });
                entry["count"] = (int)entry["count"] + 1;
                c.Save("searches", searches);
            }
            var tags = string.IsNullOrEmpty(c.Query("tag_id")) ? null : Subtree(c, c.Query("tag_id"));
            return Sort(c, c.Load("resources").Where(r =>
                Matches(r, "tag_dimension_id", c.Query("tag_dimension_id"))
                && (tags == null || (r["tag_ids"] ?? new JArray()).Any(t => tags.Contains((string)t)))
                && Contains(r, "title", words)
                && (string.IsNullOrEmpty(c.Query("custom_tag_name")) || (r["custom_tags"] ?? new JArray()).Any(t => (string)t == c.Query("custom_tag_name")))
                && (!recommended || (bool?)r["recommended"] == true)));
        }

        /// <summary>sorts: fields separated by commas, each maybe followed by " desc" (or " asc").</summary>
        private static IEnumerable<JToken> Sort(JsonCall c, IEnumerable<JToken> items)
        {
            var keys = (c.Query("sorts") ?? "").Split(',').Select(s => s.Trim().Split(' ')).Where(s => s[0].Length > 0).ToList();
            if (keys.Count == 0) return items;
            IOrderedEnumerable<JToken> sorted = null;
            foreach (var key in keys)
            {
                string field = key[0];
                bool desc = key.Length > 1 && key[1].Equals("desc", StringComparison.OrdinalIgnoreCase);
                Func<JToken, string> value = r => r[field] == null ? "" : r[field].Type == JTokenType.Date ? ((DateTime)r[field]).ToString("o") : r[field].ToString();
                sorted = sorted == null ? (desc ? items.OrderByDescending(value, StringComparer.Ordinal) : items.OrderBy(value, StringComparer.Ordinal))
                    : (desc ? sorted.ThenByDescending(value, StringComparer.Ordinal) : sorted.ThenBy(value, StringComparer.Ordinal));
            }
            return sorted;
        }

        /// <summary>The other resources sharing a category with the resource, of the format asked (format_type).</summary>
        private static void Related(JsonCall c, Match m)
        {
            var resources = c.Load("resources");
            var resource = c.Find(resources, "id", m.Groups["id"].Value);
            if (resource == null)
            {
                Answer(c, null, "resource");
                return;
            }
            var tags = new HashSet<string>((resource["tag_ids"] ?? new JArray()).Select(t => (string)t));
            c.Reply(new JArray(resources.Where(r => (string)r["id"] != m.Groups["id"].Value && Matches(r, "format_type", c.Query("format_type"))
                && (r["tag_ids"] ?? new JArray()).Any(t => tags.Contains((string)t)))));
        }

        /// <summary>The resource's address for the platform asked (spec_platform in its "downloads"), else its download_url.</summary>
        private static void DownloadUrl(JsonCall c, Match m)
        {
            var resource = c.Find(c.Load("resources"), "id", m.Groups["id"].Value);
            string platform = c.Query("spec_platform");
            string url = resource == null ? null : (string)(!string.IsNullOrEmpty(platform) && resource["downloads"] != null ? resource["downloads"][platform] : null)
                ?? (string)resource["download_url"];
            if (url == null) c.Error(404, "LANBETEC/RESOURCE_NOT_FOUND", "no download of " + m.Groups["id"].Value + " for " + (platform ?? "any platform"));
            else c.Reply(new JObject { ["url"] = url });
        }

        /// <summary>The words searched most (list, up to max_return_number), the first of them (default), or those holding keyword (match).</summary>
        private static void HotWords(JsonCall c, Match m)
        {
            var words = c.Load("searches").OrderByDescending(s => (int)s["count"]).ThenBy(s => (string)s["word"], StringComparer.Ordinal)
                .Select(s => (string)s["word"]).ToList();
            int max = c.IntQuery("max_return_number", 10);
            switch (m.Groups["kind"].Value)
            {
                case "default": c.Reply(new JObject { ["default_keyword"] = words.FirstOrDefault() ?? "" }); break;
                case "list": c.Reply(new JArray(words.Take(max))); break;
                default: c.Reply(new JArray(words.Where(w => w.IndexOf(c.Query("keyword") ?? "", StringComparison.OrdinalIgnoreCase) >= 0).Take(max))); break;
            }
        }

        /// <summary>Adds item to the collection under a new id (key), with the time and the user; returns it.</summary>
        private static JObject Create(JsonCall c, string collection, string key, JObject item)
        {
            var items = c.Load(collection);
            item[key] = Guid.NewGuid().ToString();
            item["user_id"] = c.User;
            item["create_time"] = item["update_time"] = DateTime.UtcNow;
            items.Add(item);
            c.Save(collection, items);
            return item;
        }

        private static void Edit(JsonCall c, string collection, string key, string id, Action<JObject> change)
        {
            EditAll(c, collection, key, new[] { id }, change);
        }

        /// <summary>Changes the items of the ids (404 when one is missing) and answers {}.</summary>
        private static void EditAll(JsonCall c, string collection, string key, IEnumerable<string> ids, Action<JObject> change)
        {
            var items = c.Load(collection);
            foreach (var id in ids)
            {
                var item = c.Find(items, key, id);
                if (item == null)
                {
                    c.Error(404, "LANBETEC/RESOURCE_NOT_FOUND", collection + " " + id + " not found");
                    return;
                }
                change(item);
                item["update_time"] = DateTime.UtcNow;
            }
            c.Save(collection, items);
            c.Reply(new JObject());
        }

        private static void Remove(JsonCall c, string collection, string key, string id)
        {
            RemoveAll(c, collection, key, new[] { id });
        }

        /// <summary>Removes the items of the ids (404 when none was there) and answers {}.</summary>
        private static void RemoveAll(JsonCall c, string collection, string key, IEnumerable<string> ids)
        {
            var items = c.Load(collection);
            var gone = items.Where(i => ids.Contains((string)i[key])).ToList();
            if (gone.Count == 0)
            {
                c.Error(404, "LANBETEC/RESOURCE_NOT_FOUND", collection + " " + string.Join(",", ids) + " not found");
                return;
            }
            foreach (var item in gone) item.Remove();
            c.Save(collection, items);
            c.Reply(new JObject());
        }

        private static void WithPack(JsonCall c, Match m, Action<JObject> answer)
        {
            var pack = c.Find(c.Load("theme_packages"), "theme_package_id", m.Groups["id"].Value);
            if (pack == null) c.Error(404, "LANBETEC/RESOURCE_NOT_FOUND", "theme package " + m.Groups["id"].Value + " not found");
            else answer(pack);
        }

        private static void AddToPacks(JsonCall c, IEnumerable<string> packs, IEnumerable<string> resources)
        {
            var ids = resources.ToList();
            EditAll(c, "theme_packages", "theme_package_id", packs, p =>
            {
                var have = (JArray)p["resource_ids"];
                foreach (var id in ids) if (!have.Any(r => (string)r == id)) have.Add(id);
            });
        }

        /// <summary>Collects the body's resource(s) into its folder(s), with the storefront's title, cover and author.</summary>
        private static void Favor(JsonCall c, Match m)
        {
            var body = c.Body;
            var resources = c.Load("resources");
            var favorites = c.Load("favorites");
            string user = Owner(c);
            // A single add (CollectBook) sends "multi_resource": null beside its "resource".
            var many = body["multi_resource"];
            var ids = (many != null && many.Type == JTokenType.Array ? many : new JArray(body["resource"])).Select(r => (string)r["guid"]).ToList();
            var folders = body["multi_category_guid"] != null ? body["multi_category_guid"].Select(k => (string)k).ToList() : new List<string> { (string)body["category_guid"] ?? "" };
            foreach (var id in ids)
            {
                foreach (var folder in folders)
                {
                    if (favorites.Any(f => (string)f["id"] == id && (string)f["category_guid"] == folder && (string)f["user"] == user)) continue;
                    var resource = c.Find(resources, "id", id) ?? new JObject();
                    favorites.Add(new JObject
                    {
                        ["id"] = id, ["user"] = user, ["category_guid"] = folder, ["title"] = resource["title"], ["cover"] = resource["cover"],
                        ["creator"] = resource["author"], ["description"] = resource["description"], ["version"] = resource["version"],
                        ["custom"] = resource["custom_properties"], ["collect_time"] = DateTime.UtcNow,
                    });
                }
            }
            c.Save("favorites", favorites);
            c.Reply(new JObject());
        }

        /// <summary>Removes the body's resources from its folder (from every folder when it names none).</summary>
        private static void Unfavor(JsonCall c, Match m)
        {
            var body = c.Body;
            var ids = body["multi_resource"].Select(r => (string)r["guid"]).ToList();
            string folder = (string)body["category_guid"];
            var favorites = c.Load("favorites");
            string user = Owner(c);
            foreach (var f in favorites.Where(f => ids.Contains((string)f["id"]) && Matches(f, "category_guid", folder) && (string)f["user"] == user).ToList()) f.Remove();
            c.Save("favorites", favorites);
            c.Reply(new JObject());
        }

        /// <summary>An upload session for the user: resource_id, session_id, dist_path and the upload_host to send the file to.</summary>
        private static void OpenSession(JsonCall c, Match m)
        {
            string resource = c.Query("resource_id") ?? c.Query("copymap_id") ?? Guid.NewGuid().ToString();
            var session = Session(c, "/" + c.User + "/" + resource);
            session["resource_id"] = resource;
            session["cover_dist_path"] = session["dist_path"] + ".cover";
            session["version"] = "1";
            session["upload_host"] = c.BaseUrl;
            c.Reply(session);
        }

        private static JObject Session(JsonCall c, string distPath)
        {
            var sessions = c.Load("sessions");
            var session = new JObject { ["session_id"] = Guid.NewGuid().ToString(), ["dist_path"] = distPath, ["user_id"] = c.User };
            sessions.Add(session);
            c.Save("sessions", sessions);
            return session;
        }

        /// <summary>
        /// Stores the body of a create (a personal resource, a copymap, a school resource) in the collection, in the
        /// catalog given, with the file of its upload session; answers the stored item.
        /// </summary>
        private static JObject Stored(JsonCall c, string collection, string catalog)
        {
            var body = c.Body;
            var session = c.Find(c.Load("sessions"), "session_id", (string)body["session_id"]);
            var item = Create(c, collection, "id", new JObject());
            var items = c.Load(collection);
            var stored = c.Find(items, "id", (string)item["id"]);
            stored.Merge(body);
            stored["id"] = (string)body["resource_id"] ?? (string)item["id"];
            stored["name"] = body["title"];
            stored["catalog_id"] = catalog;
            stored["path"] = session != null ? session["dist_path"] : null;
            if (collection == "school_resources") stored["audit_status"] = 0;
            c.Save(collection, items);
            return stored;
        }

        /// <summary>Publishes a personal resource whose body names a content-server dentry to the res service; answers it.</summary>
        private static JObject Publish(JsonCall c, JObject stored)
        {
            string dentry = (string)c.Body["resource_dentry_id"];
            string infoFolder = Path.Combine(Path.GetDirectoryName(c.Folder.TrimEnd(Path.DirectorySeparatorChar)), "cs", "info");
            string record = ResRecord(c, (string)stored["id"]);
            if (string.IsNullOrEmpty(dentry) || record == null || !Directory.Exists(infoFolder)) return stored;
            var info = Directory.GetFiles(infoFolder, "*.json", SearchOption.AllDirectories).Select(f => JObject.Parse(File.ReadAllText(f)))
                .FirstOrDefault(i => (string)i["dentry_id"] == dentry);
            if (info == null) return stored;
            string now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'+0000'");
            var source = new JObject { ["location"] = "${ref-path}" + info["path"], ["size"] = info["inode"]["size"], ["md5"] = info["inode"]["md5"], ["format"] = info["inode"]["mime"] };
            var resource = new JObject
            {
                ["identifier"] = stored["id"],
                ["title"] = (string)stored["name"] ?? "",
                ["life_cycle"] = new JObject { ["version"] = "v0.1", ["status"] = "CREATED", ["creator"] = c.User, ["create_time"] = now, ["last_update"] = now },
                ["tech_info"] = new JObject { ["source"] = source, ["href"] = source.DeepClone() },
                ["preview"] = new JObject(),
            };
            // A configuration file (format type ..._CONFIG_FILE, as 048 uploads) is also the resource's "config" file.
            if (((string)c.Body["format_type"] ?? "").EndsWith("CONFIG_FILE")) resource["tech_info"]["config"] = source.DeepClone();
            Directory.CreateDirectory(Path.GetDirectoryName(record));
            File.WriteAllText(record, resource.ToString());
            return stored;
        }

        /// <summary>The request's user: the user centre's id of its token (DATA/uc/tokens.json), else the token itself.</summary>
        private static string Owner(JsonCall c)
        {
            string tokens = Path.Combine(Path.GetDirectoryName(c.Folder.TrimEnd(Path.DirectorySeparatorChar)), "uc", "tokens.json");
            var token = File.Exists(tokens) ? c.Find(JArray.Parse(File.ReadAllText(tokens)), "access_token", c.User) : null;
            return token != null ? (string)token["user_id"] : c.User;
        }

        /// <summary>The favourites of the request's user.</summary>
        private static IEnumerable<JToken> Favorites(JsonCall c)
        {
            string user = Owner(c);
            return c.Load("favorites").Where(f => (string)f["user"] == user);
        }

        /// <summary>The res service's record file of the resource id (null for an id that is no file name).</summary>
        private static string ResRecord(JsonCall c, string id)
        {
            if (string.IsNullOrEmpty(id) || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
            return Path.Combine(Path.GetDirectoryName(c.Folder.TrimEnd(Path.DirectorySeparatorChar)), "res", "assets", id + ".json");
        }

        /// <summary>A new version of a copymap: the file of the body's upload session.</summary>
        private static void Version(JsonCall c, JObject copymap)
        {
            var body = c.Body;
            var session = c.Find(c.Load("sessions"), "session_id", (string)body["session_id"]);
            if (session != null) copymap["path"] = session["dist_path"];
            copymap["version"] = ((int?)copymap["version"] ?? 1) + 1;
        }

        private static void ShareToSchool(JsonCall c, Match m)
        {
            var body = c.Body;
            var own = c.Find(c.Load("user_store_resources"), "id", m.Groups["id"].Value) ?? c.Find(c.Load("user_copymaps"), "id", m.Groups["id"].Value);
            if (own == null)
            {
                Answer(c, null, "resource");
                return;
            }
            var school = c.Load("school_resources");
            var shared = new JObject
            {
                ["id"] = Guid.NewGuid().ToString(), ["source_id"] = own["id"], ["school_id"] = body["school_id"], ["title"] = body["title"],
                ["description"] = body["description"], ["custom_tags"] = body["custom_tags"], ["pattern_path"] = body["pattern_path"],
                ["format_type"] = own["format_type"], ["path"] = own["path"], ["creator"] = c.User, ["audit_status"] = 0,
                ["create_time"] = DateTime.UtcNow, ["update_time"] = DateTime.UtcNow,
            };
            school.Add(shared);
            c.Save("school_resources", school);
            c.Reply(new JObject());
        }

        /// <summary>The download address of a stored item's file (v0.1/static/PATH here), 404 when it has none.</summary>
        private static void FileUrl(JsonCall c, JObject item)
        {
            if (item == null || item["path"] == null || item["path"].Type == JTokenType.Null) c.Error(404, "LANBETEC/RESOURCE_NOT_FOUND", "no file");
            else c.Reply(new JObject { ["url"] = c.BaseUrl + "v0.1/static" + (string)item["path"] });
        }

        /// <summary>name, or name(2), name(3)... the first that no copymap catalog has.</summary>
        private static void NewName(JsonCall c, Match m)
        {
            var names = new HashSet<string>(c.Load("user_copymap_catalogs").Select(k => (string)k["name"]));
            string name = c.Query("name") ?? "";
            string candidate = name;
            for (int i = 2; names.Contains(candidate); i++) candidate = name + "(" + i + ")";
            c.Reply(new JObject { ["new_name"] = candidate });
        }

        private static void Logout(JsonCall c, Match m)
        {
            var revoked = c.Load("revoked_tokens");
            string token = m.Groups["id"].Value;
            if (revoked.Any(t => (string)t == token))
            {
                c.Error(401, "UC/AUTH_TOKEN_EXPIRED", "token " + token + " has been logged out");
                return;
            }
            revoked.Add(token);
            c.Save("revoked_tokens", revoked);
            c.Reply(new JObject());
        }

        private static string Code(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").Substring(0, 8).ToLowerInvariant();
        }

        /// <summary>The file under DATA/bs/files for a stored path (null when it leaves that folder).</summary>
        private static string FilePath(JsonCall c, string path)
        {
            string root = Path.GetFullPath(Path.Combine(c.Folder, "files"));
            string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
            return file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? file : null;
        }

        /// <summary>Stores the multipart upload's file at its filePath, for an open session; answers the stored entry.</summary>
        private static void Upload(JsonCall c, Match m)
        {
            if (c.Find(c.Load("sessions"), "session_id", c.Query("session")) == null)
            {
                c.Error(403, "CS/INVALID_SESSION", "no upload session " + c.Query("session"));
                return;
            }
            var parts = Multipart(c);
            string distPath = parts.ContainsKey("filePath") ? Encoding.UTF8.GetString(parts["filePath"].Item2) : null;
            string file = distPath == null ? null : FilePath(c, distPath);
            if (file == null || !parts.ContainsKey("file"))
            {
                c.Error(400, "CS/INVALID_ARGUMENT", "filePath and file are needed");
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, parts["file"].Item2);
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            c.Reply(new JObject
            {
                ["dentry_id"] = Guid.NewGuid().ToString(), ["path"] = distPath, ["name"] = Path.GetFileName(distPath),
                ["other_name"] = parts["file"].Item1, ["type"] = 1, ["create_at"] = now, ["update_at"] = now,
                ["scope"] = int.TryParse(parts.ContainsKey("scope") ? Encoding.UTF8.GetString(parts["scope"].Item2) : "0", out int scope) ? scope : 0,
            });
        }

        /// <summary>The parts of a multipart/form-data body by name: (file name or null, bytes).</summary>
        private static Dictionary<string, Tuple<string, byte[]>> Multipart(JsonCall c)
        {
            var parts = new Dictionary<string, Tuple<string, byte[]>>();
            var type = Regex.Match(c.Context.Request.ContentType ?? "", "boundary=\"?([^\";]+)\"?");
            if (!type.Success) return parts;
            byte[] body = c.RawBody, boundary = Encoding.ASCII.GetBytes("--" + type.Groups[1].Value);
            int at = IndexOf(body, boundary, 0);
            while (at >= 0)
            {
                int start = at + boundary.Length + 2, next = IndexOf(body, boundary, start);
                if (next < 0) break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                var name = Regex.Match(headers, "name=\"([^\"]*)\"");
                var fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                int dataStart = headerEnd + 4, dataEnd = next - 2;
                if (name.Success) parts[name.Groups[1].Value] = Tuple.Create(fileName.Success ? fileName.Groups[1].Value : null,
                    body.Skip(dataStart).Take(Math.Max(0, dataEnd - dataStart)).ToArray());
                at = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = Math.Max(0, from); i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}

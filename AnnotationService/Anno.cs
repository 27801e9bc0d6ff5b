// AnnotationService: the annotation record kept in the local SQLite cache and sent to the annotation service.
using System;
using Newtonsoft.Json;

namespace AnnotationService.AnnotationService
{
    /// <summary>The user who created or last changed an annotation, as the service answers it.</summary>
    public class AnnoUser
    {
        [JsonProperty("user_id")] public string UserId { get; set; }
        [JsonProperty("user_name")] public string UserName { get; set; }
    }

    /// <summary>
    /// One annotation of a relation (an e-book's guid): ExtendInfo is the caller's data (kept as JSON in the cache).
    /// Id is the local row; AnnoId the service's id (a new guid until the service answers). Delete 1 marks a row
    /// deleted locally while the service has not taken the delete; IsServerData false marks a change not yet synced.
    /// </summary>
    public class Anno<T>
    {
        [JsonIgnore, DbKey] public int Id { get; set; }
        [JsonProperty("anno_id")] public string AnnoId { get; set; }
        [JsonProperty("relation_id")] public string RelationId { get; set; }
        [JsonProperty("extend_info")] public T ExtendInfo { get; set; }
        [JsonProperty("create_user_id")] public string CreateUserId { get; set; }
        [JsonProperty("create_user_name")] public string CreateUserName { get; set; }
        [JsonProperty("update_user_id")] public string UpdateUserId { get; set; }
        [JsonProperty("update_user_name")] public string UpdateUserName { get; set; }
        [JsonIgnore] public bool IsServerData { get; set; }
        [JsonProperty("delete")] public int Delete { get; set; }
        [JsonProperty("creator"), DbIgnore] public AnnoUser Creator { get; set; }
        [JsonProperty("updator"), DbIgnore] public AnnoUser Updator { get; set; }

        public Anno() { }

        public Anno(string relationId, T extendInfo, string userId, string userName)
        {
            AnnoId = Guid.NewGuid().ToString();
            RelationId = relationId;
            ExtendInfo = extendInfo;
            CreateUserId = UpdateUserId = userId;
            CreateUserName = UpdateUserName = userName;
        }
    }

    /// <summary>The service's answer: Code 0 is success, Msg the error text otherwise.</summary>
    public class BaseEntry<T>
    {
        [JsonProperty("code")] public int Code { get; set; }
        [JsonProperty("msg")] public string Msg { get; set; }
        [JsonProperty("data")] public T Data { get; set; }

        public bool IsSuccess() { return Code == 0; }
    }

    public class ListEntry<T>
    {
        [JsonProperty("count")] public int Count { get; set; }
        [JsonProperty("list")] public System.Collections.Generic.List<T> ListData { get; set; }
    }

    /// <summary>A request body naming one id (a relation or an annotation).</summary>
    public class IdEntry
    {
        [JsonProperty("id")] public string Id { get; set; }

        public IdEntry() { }
        public IdEntry(string id) { Id = id; }
    }
}

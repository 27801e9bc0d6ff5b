/*
 * Models resource lifecycle records for Newtonsoft JSON. ResLifeCycleUpdateData is the body for
 * one update. ResLifeCycleRecordData holds a page of returned records together with a success flag
 * and error text. ResLifeCycleUpdateInfoItem is one such record, using the same JSON names as the
 * update body plus an identifier and a contribute time.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ResTransfer
{
    /// <summary>
    /// CC资源流程更新接口提交数据
    /// </summary>
    public class ResLifeCycleUpdateData
    {
        [JsonProperty("target_name")]
        public string targetName;

        [JsonProperty("target_type")]
        public string targetType;

        [JsonProperty("target_id")]
        public string targetID;

        [JsonProperty("message")]
        public string message;

        [JsonProperty("lifecycle_status")]
        public string lifeCycleStatus;

        [JsonProperty("process")]
        public int process;

        [JsonProperty("role_id")]
        public string roleID;

        [JsonProperty("role_name")]
        public string roleName;

        public ResLifeCycleUpdateData(string name , string id , string msg , ResLifeCycleStatus status , int processValue ,
            string role_id = null , string role_name = null)
        {
            this.targetName = name;
            // The target type is fixed to USER, whatever name and id are passed in.
            this.targetType = "USER";
            this.targetID = id;
            this.message = msg;
            // The status is sent as its enum name.
            this.lifeCycleStatus = status.ToString();
            this.process = processValue;
            // Role id and role name are assigned only when non-empty, so an empty or null argument
            // leaves the field null.
            if (string.IsNullOrEmpty(role_id) == false)
                this.roleID = role_id;
            if (string.IsNullOrEmpty(role_name) == false)
                this.roleName = role_name;
        }
    }

    public class ResLifeCycleRecordData
    {
        [JsonProperty("limit")]
        public string limit;

        [JsonProperty("total")]
        public int total;

        [JsonProperty("items")]
        public List<ResLifeCycleUpdateInfoItem> recordData;

        // 错误返回标志位
        public bool isSuccess = true; // 请求服务器是否成功

        /// <summary>
        /// Neither this field nor isSuccess carries a JsonProperty name. The error text starts
        /// empty and isSuccess starts true, so a record object reads as successful until a caller
        /// marks it otherwise.
        /// </summary>
        public string ErrorMsg = ""; //错误描述
    }

    public class ResLifeCycleUpdateInfoItem
    {
        [JsonProperty("identifier")]
        public string identifier;

        [JsonProperty("contribute_time")]
        public string contributeTime;

        [JsonProperty("target_name")]
        public string targetName;

        [JsonProperty("target_type")]
        public string targetType;

        [JsonProperty("target_id")]
        public string targetID;

        [JsonProperty("message")]
        public string message;

        [JsonProperty("lifecycle_status")]
        public string lifeCycleStatus;

        /// <summary>
        /// Read as a string here, although the update body sends process as an int.
        /// </summary>
        [JsonProperty("process")]
        public string process;


        [JsonProperty("role_id")]
        public string roleID;

        [JsonProperty("role_name")]
        public string roleName;

    }
}

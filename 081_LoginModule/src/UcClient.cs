/*
 * Data types for the user service. UcUserInfo merges a MAC token and a user record into one flat
 * public object. UcResponse holds a single code, and UcVerifyCode holds a status flag with a code.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Web;
using LitJson;
using BestHTTP;

namespace LoginModule
{
    /// <summary>
    /// Ybt服务用户信息
    /// </summary>
    public class UcUserInfo
    {
        /// <summary>
        /// Ucapi授权Id（机构类型,例如H_Id）+userId相关联起来的Id标识
        /// </summary>
        public  string UserId;

        /// <summary>
        /// 访问令牌
        /// </summary>
        public  string AccessToken;

        /// <summary>
        /// 访问令牌过期时间
        /// </summary>
        public DateTime ExpiresAt;

        /// <summary>
        /// MAC密钥
        /// </summary>
        public string MacKey;

        /// <summary>
        /// 链接时间
        /// </summary>
        public DateTime ServerTime;

        /// <summary>
        /// 账号
        /// </summary>
        public string UserName;

        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName;

        /// <summary>
        /// 昵称全拼
        /// </summary>
        public string NickNameFull;

        /// <summary>
        /// 昵称简称
        /// </summary>
        public string NickNameShort;

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email;

        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime;

        /// <summary>
        /// 子业务领域信息
        /// </summary>
        public Dictionary<string, string> RealmExinfo;

        /// <summary>
        /// 三方机构信息，用户可从其它机构同步过来的扩展信息
        /// </summary>
        public Dictionary<string, object> OrgExinfo;

        /// <summary>
        /// 来源平台
        /// </summary>
        public string SourcePlat;

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string RealName;

        /// <summary>
        /// 性别
        /// </summary>
        public string Gender;

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime Birthday;

        /// <summary>
        /// Internal, so only this assembly can build the object. Both ucMacToken and ucUser are
        /// dereferenced and must not be null. Token fields come from ucMacToken and profile fields
        /// from ucUser, while birthday comes from the argument and not from ucUser.
        /// </summary>
        internal UcUserInfo(UcMacToken ucMacToken, UcUser ucUser, DateTime birthday)
        {
            UserId = ucMacToken.UserId;  
            
            AccessToken = ucMacToken.AccessToken;
            ExpiresAt = ucMacToken.ExpiresAt;
            MacKey = ucMacToken.MacKey;
            ServerTime = ucMacToken.ServerTime;

            UserName = ucUser.UserName;
            NickName = ucUser.NickName;
            NickNameFull = ucUser.NickNameFull;
            NickNameShort = ucUser.NickNameShort;
            Email = ucUser.Email;
            Mobile = ucUser.Mobile;
            CreateTime = ucUser.CreateTime;

            // The dictionaries are assigned by reference, so a change made through either object
            // shows in both.
            RealmExinfo = ucUser.RealmExinfo;
            OrgExinfo = ucUser.OrgExinfo;
            SourcePlat = ucUser.SourcePlat;
            RealName = ucUser.RealName;
            // A gender entry in OrgExinfo takes precedence and is stored in its string form. For
            // example, an OrgExinfo entry of gender 1 gives "1" whatever ucUser.Gender holds.
            Gender = ucUser.OrgExinfo != null && ucUser.OrgExinfo.ContainsKey("gender") ? ucUser.OrgExinfo["gender"].ToString() : ucUser.Gender;
            Birthday = birthday;
        }
    }

    /// <summary>
    /// Holds only a code string and has no other state.
    /// </summary>
    internal class UcResponse
    {
        public string Code { get; set; }

        public UcResponse()
        {
        }
    }

    /// <summary>
    /// Pairs a status flag with a code string; both are plain settable properties.
    /// </summary>
    internal class UcVerifyCode
    {
        public bool Status { get; set; }
        public string Code { get; set; }

        public UcVerifyCode()
        {
        }
    }
}

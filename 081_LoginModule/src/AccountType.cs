/*
 * Names the accepted account and sign-in channels as string constants whose values equal their own
 * names, so they can be compared or stored as plain strings. The static EnableRegisterAccounts
 * list is filled from outside through Login.SetRegisterAccounts.
 */
using System.Collections.Generic;

namespace LoginModule
{
    public class AccountType
    {
        public const string Lannerex = "Lannerex"; //91盒子账户
        public const string Edmodo = "Edmodo"; //Edmodo账户
        public const string Acccount99U = "Acccount99U"; //99U账户平台
        public const string Acccount101PPT = "Acccount101PPT"; //101PPT账户平台
        public const string Acccount101Lms = "Acccount101Lms"; //101Lms账户平台
        public const string Frt = "Frt"; //一课通账户平台
        public const string Wjt = "Wjt"; //外教通账户平台
        public const string Hwt = "Hwt"; //华文通账户平台
        public const string QQ = "QQ"; //QQ登录
        public const string Weixin = "Weixin"; //微信登录
        public const string Weibo = "Weibo"; //微博登录
        public const string Facebook = "Facebook"; //Facebook登录
        public const string Google = "Google"; //谷歌登录
        public const string Twitter = "Twitter"; //推特登录
        public const string Guest = "Guest"; //游客登录



        /// <summary>
        /// Null until Login.SetRegisterAccounts assigns it; that assignment stores the caller's
        /// list reference, so later edits to that list show up here.
        /// </summary>
        internal static List<string> EnableRegisterAccounts;
    }
}

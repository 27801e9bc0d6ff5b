/*
 * Resolves the current user's id from the application context bundle through a single instance
 * created on first access.
 */
using Context;
using ResClassify;
using UnityEngine;

namespace SqlPlugin.Scripts
{
    /// <summary>
    /// 数据库操作工具类
    /// </summary>
    public class SqlUtils
    {
        private static SqlUtils sinstance;

        /// <summary>
        /// The instance is built the first time this getter finds the field null, and later calls
        /// reuse it.
        /// </summary>
        public static SqlUtils Instance
        {
            get
            {
                if (sinstance == null)
                {
                    if (sinstance == null)
                    {
                        sinstance = new SqlUtils();
                    }
                }
                return sinstance;
            }
        }

        /// <summary>
        /// Returns an empty string without a bundle, "10000" when the stored id is null or empty,
        /// otherwise the stored id.
        /// </summary>
        public string GetUserId()
        {
            var bundle = ((Context.Context)ApplicationContext.Instance).GetBundle();
            if (bundle != null)
            {
                var userId = bundle.GetValue<string>("UserInfo.UserId");
                if (string.IsNullOrEmpty(userId))
                {
                    userId = "10000";
                }
                else
                {
                    // A non-empty stored id clears visitor status, a side effect repeated on every
                    // such call.
                    Authentication.SetVisitorStatus(false);
                }
                return userId;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}

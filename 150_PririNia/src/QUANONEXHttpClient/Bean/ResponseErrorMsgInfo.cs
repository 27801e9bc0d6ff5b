/*
 * Error body returned by the server, with code, detail, host id, request id, message and server
 * time as public fields. The private constants are server code strings, and the two helpers
 * compare code against them.
 */
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class ResponseErrorMsgInfo
    {
        private const string VR_COPYMAP_TITLE_ILLEGAL = "LANBETEC/VR_COPYMAP_TITLE_ILLEGAL";
        private const string VR_COPYMAP_NOT_EXISTS = "LANBETEC/VR_COPYMAP_NOT_EXISTS";
        private const string VR_COPYMAP_DESCRIPTION_ILLEGAL = "LANBETEC/VR_COPYMAP_DESCRIPTION_ILLEGAL";
        private const string VR_COPYMAP_CATALOG_NAME_ILLEGAL = "LANBETEC/VR_COPYMAP_CATALOG_NAME_ILLEGAL";
        private const string CATALOG_SERVICE_NAME_IS_EXIST = "LANBETEC/CATALOG_SERVICE_NAME_IS_EXIST";
        private const string VR_COPYMAP_RESOURCE_SESSION_NOT_EMPTY = "LANBETEC/VR_COPYMAP_RESOURCE_SESSION_NOT_EMPTY";
        private const string VR_COPYMAP_RESOURCE_DENTRY_NOT_EMPTY = "LANBETEC/VR_COPYMAP_RESOURCE_DENTRY_NOT_EMPTY";
        private const string VR_COPYMAP_RESOURCE_VERSION_NOT_EMPTY = "LANBETEC/VR_COPYMAP_RESOURCE_VERSION_NOT_EMPTY";
        private const string VR_COPYMAP_RESOURCE_ID_NOT_EMPTY = "LANBETEC/VR_COPYMAP_RESOURCE_ID_NOT_EMPTY";
        private const string VR_COPYMAP_USER_MISMATCH = "LANBETEC/VR_COPYMAP_USER_MISMATCH";
        //资源不存在消息头
        private const string LANBETEC_RESOURCE_NOT_EXIST = "LANBETEC/RESOURCE_NOT_FOUND";
        //资源不存在消息头
        private const string LC_RESOURCE_NOT_EXIST = "LC/RESOURCE_NOT_FOUND";

        public string code;

        public string detail;

        public string host_id;

        public string message;

        public string request_id;

        public string server_time;

        /// <summary>
        /// True when code equals either not-found code; for example, code LC/RESOURCE_NOT_FOUND
        /// gives true, and a null code gives false.
        /// </summary>
        public bool IsResourceNotFound()
        {
            return code == LANBETEC_RESOURCE_NOT_EXIST || code == LC_RESOURCE_NOT_EXIST;
        }

        /// <summary>
        /// Uses ordinal string equality, so a code that differs only in letter case returns false.
        /// </summary>
        public bool IsCatalogNameExist()
        {
            return code == CATALOG_SERVICE_NAME_IS_EXIST;
        }
    }

}

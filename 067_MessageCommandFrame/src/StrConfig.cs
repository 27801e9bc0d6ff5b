/*
 * Holds shared strings: a per-product folder under the user's application data, plus JSON message
 * templates with numbered placeholders and menu intent names.
 */
using System;
using UnityEngine;

namespace MessageCommandFrame
{
    public class StrConfig
    {
        //本地文件Temp目录
        public static String PATH_LocalTemp = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName);//动态取得文档、音乐之类的特殊文件夹
        /// <summary>
        /// 发送给录音机的相应关键词 intent slots key normalValue
        /// </summary>
        public static string MESSAGE_Temp = "{\"intent\":\"{0}\",\"slots\":[{\"key\":\"{1}\",\"normValue\":\"{2}\"}]}";//slots有数组其他字段只有保留字段"intent"，key所指向的内容

        /// <summary>
        /// Only the timestamp placeholder is quoted; the others are written bare, so they must be
        /// valid JSON numbers or booleans.
        /// </summary>
        public static string MESSAGE_Temp_TouchResponse = "{\"eventType\":{0},\"x\":{1},\"y\":{2},\"timestamp\":\"{3}\",\"touchType\":{4},\"touchCount\":{5},\"onPlayer\":{6}}";
        public static string MESSAGE_Temp_WindowInfo = "{\"x\":{0},\"y\":{1}}";

        /// <summary>
        /// 模型菜单的ItemResponse的INTENT
        /// </summary>
        public static string MESSAGE_Intent_Response_Menu = "3D_menuResponse";
        public static string MESSAGE_Key_menuMsg = "menuId";
        public static string MESSAGE_Intent_Menu = "3D_Item_Order";
    }
}

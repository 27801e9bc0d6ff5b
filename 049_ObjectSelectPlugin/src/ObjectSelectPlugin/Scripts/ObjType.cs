using UnityEngine;

namespace ObjectSelectPlugin.Scripts
{
    /// <summary>
    /// Kind of book content a child object holds; only text is selectable.
    /// </summary>
    public enum ObjType
    {
        /// <summary>
        /// Objects not handled by the plugin.
        /// </summary>
        none,                    //非插件对象
        text,                    //图书中文字
        image,                   //图书中图片
        video,                   //图书中视频
        button,                  //图书中按钮
        audio,                   //图书中音频
        model,                   //图书中模型
        Drawing,                 //图书中涂画 (010 takes a click on it as handled)
        // The names 010's annotations and 031's reader ask for
        Text = text,
        Video = video,
        Audio = audio,
    }
}

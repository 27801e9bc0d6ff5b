/*
 * Describes a UI dump as a version string plus UIData, whose sketchpad and widgets are stored as
 * strings.
 */
using System;
using Newtonsoft.Json;
using NAssetsDatabase;
using Tomato.Editor;
using UIEditor;

namespace UIEditor
{
    public class UIData
    {
        #region 序列化数据
        public string Sketchpad { get; set; }
        public string Widgets { get; set; }
        #endregion
    }

    public class UIDump
    {
        public string Version { get; set; }

        /// <summary>
        /// Starts non-null on every new dump, though a caller can still assign null.
        /// </summary>
        public UIData UiData { get; set; } = new UIData();
    }
}

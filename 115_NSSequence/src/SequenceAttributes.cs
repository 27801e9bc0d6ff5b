using System;

namespace NS_Sequence
{
    ///<summary>
    /// 关键帧字段在编辑器面板中的显示方式: a keyframe field the editor shows for editing.
    ///</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ShowUIAttribute : Attribute
    {
        public Style style = Style.normal;

        //单独一个控件(如一个勾选框)
        public bool bSingle = false;

        //下拉列表选中项写入的字段名
        public string SelItem;

        //循环次数、循环间隔所在的字段名
        public string LoopTimesFlag;
        public string LoopSpaceFlag;

        public ShowUIAttribute()
        {
        }

        public ShowUIAttribute(Style style)
        {
            this.style = style;
        }
    }

    ///<summary>
    /// 拖拽资源到轨道时填写的字段: what a resource dropped on a track fills in (its guid, the loaded
    /// object) or gives (its name, its length in seconds).
    ///</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DragInfoAttribute : Attribute
    {
        public bool bGuid = false;
        public bool bObj = false;
        public bool bName = false;
        public bool bLength = false;
    }
}

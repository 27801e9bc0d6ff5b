namespace MeldeLor.UI
{
    /// <summary>
    /// Asset name of the empty-state icon in its skin pack.
    /// </summary>
    public class NullStatusSkinDefine
    {
        public string Icon = "空状态_图标_暂无数据";
    }
}

namespace PriviZo.DataProvider.BaseData
{
    /// <summary>
    /// Lets a data record adjust itself across format changes.
    /// </summary>
    public interface ICompatible
    {
        void ForwardAdapt();  //前向兼容数据
        void BackwardAdapt(); //后向兼容数据
    } //end of interface ICompatible
} //end of namespace PriviZo.DataProvider.BaseData

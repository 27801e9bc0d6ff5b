using SQLite;

namespace SqlPlugin.Scripts.SqlAdapter
{
    /// <summary>
    /// 数据的基本条件
    /// </summary>
    public interface IDataBase<T> where T : class
    {
        ///<summary>
        /// 创建表
        ///</summary>
        bool CreateTable();

        /// <summary>
        /// 删除表
        /// </summary>
        bool DelTable();
    }
}

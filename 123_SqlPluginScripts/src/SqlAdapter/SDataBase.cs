/*
 * Creates or deletes the table mapped to T through the shared SqliteMgr, waiting synchronously for
 * each command.
 */
using SQLite;

namespace SqlPlugin.Scripts.SqlAdapter
{
    /// <summary>
    /// 数据的基本条件
    /// </summary>
    public class SDataBase<T>:IDataBase<T> where T : class
    {
        ///<summary>
        /// 创建表
        /// </summary>
        public bool CreateTable()
        {
            SqliteMgr.Intance.CreateTable<T>().DoCommandSync();
            // The command's result is not inspected, so true comes back whenever no exception is
            // thrown.
            return true;
        }
        /// <summary>
        /// 删除表
        /// </summary>
        public bool DelTable()
        {
            SqliteMgr.Intance.Delete<T>().DoCommandSync();
            return true;
        }
    }
}

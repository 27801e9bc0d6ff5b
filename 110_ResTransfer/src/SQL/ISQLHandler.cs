namespace ResTransfer.SQL
{
    /// <summary>
    /// SQl支持的数据类型: INTEGER,TEXT, REAL, NULL
    /// </summary>
    public enum ColType
    {
        /// <summary>
        /// Storage classes a column may declare; the names match SQLite's type keywords.
        /// </summary>
        INTEGER,
        TEXT,
        REAL,
        NULL
    }
   
    /// <summary>
    /// Kind of database operation; numeric values are fixed explicitly, so existing numbers must
    /// not be changed.
    /// </summary>
    public enum OperateType
    {
        //空
        None = 0,
        //创建表
        CreateTable = 1,
        //查询
        Select = 2,
        //插入
        Insert = 3,
        //更新
        Update = 4,
        //删除
        Delete = 5,
    }


}

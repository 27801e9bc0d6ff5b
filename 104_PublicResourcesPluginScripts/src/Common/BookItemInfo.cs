namespace PublicResourcesPlugin.Scripts.Common
{
    /// <summary>
    /// Flat UI model for one book; the fields from publish onward come from the custom JSON.
    /// </summary>
    public class BookItemInfo
    {
        //书籍id
        public string bookId;
        //书名
        public string name;
        //作者
        public string author;
        //简介
        public string description;
        //版本
        public string version;
        //是否收藏
        public bool isCollect;
        //书籍大小
        public string bookSize;
        //出版社
        public string publish;
        //书号
        public string bookNumber;
        //图书分类
        public string bookType;
        //学段1
        public string studySpace1;
        //学段2
        public string studySpace2;
        //学段3
        public string studySpace3;
        //学段4
        public string studySpace4;
        //学段5
        public string studySpace5;
    }
}

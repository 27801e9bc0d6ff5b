namespace EBookToolPlugin
{
   /// <summary>
   /// Keys under which the book fields live in a resource's customProperties. Both dialogs write
   /// and read these same keys, so renaming one hides the value on books already published.
   /// </summary>
   public class CommonParam
    {
        /// <summary>
        /// 书籍编码
        /// </summary>
        public const string BOOK_NUMBER = "isbn";

        /// <summary>
        /// 出版社
        /// </summary>
        public const string PUBLISHER = "publisher";

        /// <summary>
        /// 书籍大小
        /// </summary>
        public const string BOOK_SIZE = "booksize";

        /// <summary>
        /// 书籍类型
        /// </summary>
        public const string BOOK_TYPE = "booktype";

        /// <summary>
        /// 学习空间 1
        /// </summary>
        public const string STUDY_SPACE1 = "studyspace1";

        /// <summary>
        /// 学习空间 2
        /// </summary>
        public const string STUDY_SPACE2 = "studyspace2";

        /// <summary>
        /// 学习空间 3
        /// </summary>
        public const string STUDY_SPACE3 = "studyspace3";

        /// <summary>
        /// 学习空间 4
        /// </summary>
        public const string STUDY_SPACE4 = "studyspace4";

        /// <summary>
        /// 学习空间 5
        /// </summary>
        public const string STUDY_SPACE5 = "studyspace5";
    }
}

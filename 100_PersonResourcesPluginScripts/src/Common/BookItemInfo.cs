/*
 * Holds the display form of one book, filled by DataConvert from a Book and from the JSON in that
 * book's custom field.
 */
namespace PersonResourcesPlugin.Scripts.Common
{
    public class BookItemInfo
    {
        /// <summary>
        /// Set from Book.resId, which in turn comes from CollectBookInfo.collectBookId for
        /// collected books.
        /// </summary>
        public string bookId;

        public string name;
        public string author;
        public string description;
        public string version;
        public bool isCollect;
        public string bookSize;
        public string publish;
        public string bookNumber;
        public string bookType;
        public string studySpace1;
        public string studySpace2;
        public string studySpace3;
        public string studySpace4;
        public string studySpace5;
    }  
}

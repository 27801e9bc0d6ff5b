/*
 * Plain data holder for a book's id, name and author.
 */
namespace EBookPlugin.Scripts
{
    public class EBookInfo
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
    }
}

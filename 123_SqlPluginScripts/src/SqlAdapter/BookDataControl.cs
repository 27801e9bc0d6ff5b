/*
 * Declares an empty class with a constructor that does nothing.
 */
namespace SqlPlugin.Scripts.SqlAdapter
{
    public class BookDataControl
    {
        public BookDataControl()
        {

        }
    }
}

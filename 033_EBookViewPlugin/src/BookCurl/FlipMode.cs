/*
 * Names the two directions in which a book's pages can be turned.
 */
namespace BookCurl
{
    public enum FlipMode
    {
        RightToLeft,
        LeftToRight
    }
}

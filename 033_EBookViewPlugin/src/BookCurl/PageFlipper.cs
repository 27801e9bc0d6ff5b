using System;
using System.Collections;
using UnityEngine;

namespace BookCurl
{
    /// <summary>
    /// Turns a page of a BookPro without the pointer (031's book-opening effect): the right page
    /// (RightToLeft) or the left page is taken up, turned over the duration and laid down
    /// (TweenForward), then onComplete runs; also when there is no page to turn that way.
    /// </summary>
    public static class PageFlipper
    {
        public static void FlipPage(BookPro book, float duration, FlipMode mode, Action onComplete)
        {
            if (book == null)
            {
                return;
            }
            bool started = mode == FlipMode.RightToLeft ? book.OnMouseDragRightPage() : book.OnMouseDragLeftPage();
            book.StartCoroutine(Flip(book, started ? duration : 0f, started, onComplete));
        }

        private static IEnumerator Flip(BookPro book, float duration, bool started, Action onComplete)
        {
            if (duration > 0f)
            {
                yield return new WaitForSeconds(duration);
            }
            if (started)
            {
                book.EndPageDragging();
                book.TweenForward();
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }
}

/*
 * String names of messages used by the plugin: window-manager init finished, a click on a
 * non-interactive book, animation end, book size change and successful page drag.
 */
using PublicResourcesPlugin.Scripts.BookLoader;

namespace EBookPlugin.Scripts
{
    public class EBookMsgName
    {
        public const string WINMGR_INIT_FINISH = "WindowMgr_Init_Finish";
        public const string ON_CLICK_BOOK_NONINTERACT = "On_Click_Book_NonInteract";
        public const string ANIMATION_FINISH = "Animation_Finish";
        public const string BOOK_SIZE_CHANGE = "BookSizeChange";
        public const string PAGE_DRAGPAGE_SUCCESS = "PageDragPageSuccess";
    }
}

/*
 * Declares the style, layout, page count, visible page count and current page settings a
 * pagination control exposes.
 */
using MeldeLor.UI;
using UICommon._3dpControl;

namespace PaginationControl {
    public interface IPaginationControl {
        Pagination.Style Style { get; set; }
        Pagination.LayoutMode Layout { get; set; }
        int Amount { get; set; }
        int DisplayAmount { get; set; }
        int Cur { get; set; }
    }
}

/*
 * Holds no state beyond the visibility that ModelBase provides.
 */
namespace ViewComponent
{
    public class GestureIconModel : ModelBase
    {
    }
}

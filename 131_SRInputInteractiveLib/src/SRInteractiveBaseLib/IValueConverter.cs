/*
 * Two-way value conversion contract in which each direction takes an extra parameter object.
 */
namespace SRInteractiveBaseLib
{
    public interface IValueConverter
    {
        object Convert(object source, object parameter);

        object ConvertBack(object target, object parameter);
    }
}

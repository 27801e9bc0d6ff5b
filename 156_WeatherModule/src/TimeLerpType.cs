/*
 * Declares two named choices, Normal and PreSpan, for the time interpolation type.
 */
namespace WeatherModule
{
    public enum TimeLerpType
    {
        Normal,
        PreSpan
    }

}

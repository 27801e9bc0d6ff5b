using System.Collections.Generic;

namespace UICommon
{
    /// <summary>
    /// A control's value field set from its property setter.
    /// </summary>
    public static class PropertyExtension
    {
        /// <summary>
        /// Stores value in field; true when it differed, so the setter knows to update the view.
        /// </summary>
        public static bool SetProperty<T>(ref this T field, T value) where T : struct
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            return true;
        }
    }
}

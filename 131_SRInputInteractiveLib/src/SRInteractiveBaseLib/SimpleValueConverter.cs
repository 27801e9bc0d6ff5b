/*
 * Wraps two optional delegates as an IValueConverter, with GetSimpleValueConverter as a shorthand
 * for the constructor. Both directions ignore the converter parameter and throw
 * NotSupportedException when their delegate is null.
 */
using System;

namespace SRInteractiveBaseLib
{
    public class SimpleValueConverter : IValueConverter
    {
        Func<object, object> convertFunc;
        Func<object, object> convertBackFunc;

        public static IValueConverter GetSimpleValueConverter(Func<object, object> convertFunc, Func<object, object> convertBackFunc = null) {
            return new SimpleValueConverter(convertFunc, convertBackFunc);
        }

        public SimpleValueConverter(Func<object, object> convertFunc, Func<object, object> convertBackFunc = null)
        {
            this.convertFunc = convertFunc;
            this.convertBackFunc = convertBackFunc;
        }

        public object Convert(object source, object parameter)
        {
            if (convertFunc != null)
            {
                return convertFunc(source);
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Binding.SetValue calls ConvertBack before its try block, so a converter built without a
        /// back function makes SetValue throw to its caller.
        /// </summary>
        public object ConvertBack(object target, object parameter)
        {
            if (convertBackFunc != null)
            {
                return convertBackFunc(target);
            }
            throw new NotSupportedException();
        }
    }
}

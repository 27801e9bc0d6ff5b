/*
 * Exception carrying only a message, thrown by DefalutConvert.FromBody.
 */
using System;
using UnityEngine;

namespace Retrofit.Converter
{
    public class ConversionException:Exception
    {
        public ConversionException(string message):base(message)
        {

        }
    }
}

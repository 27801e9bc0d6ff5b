/*
 * Converts between JSON text and objects with Newtonsoft.Json. FromBody parses and turns any parse
 * error into a ConversionException, while ToBody serializes.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Retrofit.Converter
{
    public class DefalutConvert:Converter
    {
        public T FromBody<T>(string body)
        {
            var isError = false;
            var errorMessage = "";
            var result = JsonConvert.DeserializeObject<T>(body,new JsonSerializerSettings 
            { 
                Error = (sender, args) =>
                {
                    // Marking the error handled stops Newtonsoft from throwing mid-parse. Only the
                    // last error's message survives, and the partly filled result is dropped by
                    // the throw below.
                    args.ErrorContext.Handled = true;
                    errorMessage = args.ErrorContext.Error.Message;
                    isError = true;
                }
            });
            if (isError)
            {
                throw new ConversionException(errorMessage);
            }
            return result;
        }


        public string ToBody(object data)
        {
            string result = "";
            // Uses default settings, so null fields are written as JSON null.
            result = JsonConvert.SerializeObject(data);
            return result;
        }
    }
}

// Stand-in for the Retrofit-for-Unity library (partial local copy in this folder), written from its callers in the tree:
// RestMethodInfo, one call of an API interface method with its arguments bound through the method's attributes, which
// an HttpImplement turns into a request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Retrofit.Methods;
using Retrofit.Parameters;

namespace Retrofit
{
    public class RestMethodInfo
    {
        /// <summary>A file part of a multipart body (no API in the tree declares one: Part stays null).</summary>
        public class MultipartPart
        {
            public string Field;
            public string FileName;
            public string Mimetype;
            public byte[] Data;

            public byte[] GetBinaryData() { return Data; }
        }

        public Method Method { get; private set; }
        /// <summary>The path with its placeholders filled and the query added (relative to the service's base URL).</summary>
        public string Path { get; private set; }
        /// <summary>The Body argument as its converter writes it (null without one).</summary>
        public string bodyString;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
        public readonly Dictionary<string, string> HeaderParameterMap = new Dictionary<string, string>();
        public readonly Dictionary<string, object> FieldParameterMap = new Dictionary<string, object>();
        public bool IsMultipart { get { return Part != null; } }
        public bool GotPart { get { return Part != null; } }
        public MultipartPart Part;

        /// <summary>
        /// Binds args to method's parameters by position: {name} of the path takes Path("name"), Query("key") adds
        /// key=value (a null value is left out), Body goes through converter. Values are URL-escaped; a bool is
        /// written true/false. A Callback argument and a parameter without attribute bind to nothing.
        /// </summary>
        public RestMethodInfo(MethodInfo method, object[] args, Converter.Converter converter)
        {
            var verb = (MethodAttribute)method.GetCustomAttributes(typeof(MethodAttribute), true).FirstOrDefault();
            if (verb == null) throw new ArgumentException(method.DeclaringType.Name + "." + method.Name + " has no HTTP method attribute");
            Method = verb.Method;
            string path = verb.Path;
            var query = new StringBuilder();
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length && i < args.Length; i++)
            {
                object value = args[i];
                foreach (object attribute in parameters[i].GetCustomAttributes(false))
                {
                    var pathAttribute = attribute as PathAttribute;
                    var queryAttribute = attribute as QueryAttribute;
                    if (pathAttribute != null)
                        path = path.Replace("{" + pathAttribute.Name + "}", Uri.EscapeDataString(Text(value)));
                    else if (queryAttribute != null && value != null)
                        query.Append(query.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(queryAttribute.Key))
                            .Append('=').Append(Uri.EscapeDataString(Text(value)));
                    else if (attribute is BodyAttribute)
                        bodyString = converter.ToBody(value);
                }
            }
            if (query.Length > 0) path += (path.Contains("?") ? "&" : "?") + query;
            Path = path;
        }

        private static string Text(object value)
        {
            if (value == null) return "";
            if (value is bool) return (bool)value ? "true" : "false";
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }
    }
}

/*
 * Resolves member names to values by reflection. ExtractPropertyName turns a lambda such as () =>
 * Name into the string "Name". GetValueByName and SetValueByName read or write a public instance
 * property or field named by a string, and they parse that string the same way. "Member[args]"
 * reads the member and then indexes its value. A name starting with a digit, such as "2,3",
 * indexes the source object itself, and any other name is a plain member. Reading reports failure
 * by throwing, while writing catches every exception and returns false.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;


namespace SRInteractiveBaseLib
{
   
    public static class PropertySupport
    {

        /// <summary>
        /// Only the lambda's body is inspected, so () =&gt; this.Title and () =&gt; other.Title
        /// both give "Title"; the object that owns the member is never evaluated.
        /// </summary>
        public static string ExtractPropertyName <T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            return ExtractPropertyNameFromLambda(propertyExpression);
        }

        /// <summary>
        /// Accepts only a body that directly accesses a non-static property, and each failed check
        /// throws ArgumentException with its own message key. Fields, method calls and conversion
        /// nodes wrapped around the member are rejected, for example the boxing Convert that an
        /// Expression&lt;Func&lt;object&gt;&gt; adds around an int property.
        /// </summary>
        internal static string ExtractPropertyNameFromLambda(LambdaExpression expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            var memberExpression = expression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException(@"NotMemberAccessExpression", "expression");
            }

            var propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException(@"ExpressionNotProperty", "expression");
            }

            if (propertyInfo.GetGetMethod().IsStatic)
            {
                throw new ArgumentException(@"StaticExpression", "expression");
            }

            return memberExpression.Member.Name;
        }

        /// <summary>
        ///     获取对象属性的值
        /// </summary>
        /// <param name="source">源</param>
        /// <param name="nameofPropOfField">
        ///     属性名称，也可以表示子项前
        ///     前面加数字表示数组索引，也可以直接为属性(域)加上[]来制定参数
        ///     ，如果参数为多个，[]内部用逗号隔开
        /// </param>
        /// <returns>属性(域)的值</returns>
        public static object GetValueByName(this object source, string nameofPropOfField)
        {
            // Throws here, whereas SetValueByName returns false for the same empty input.
            if (string.IsNullOrEmpty(nameofPropOfField)) throw new Exception("属性不得为空");

            var isindex = false;
            var membername = nameofPropOfField;
            object[] parameters = null;
            int index;
            // Bracket form: "Items[2]" gives membername "Items" and parameters {2}, while
            // "Map[a,1]" gives {"a", 1}, because each comma-separated piece that parses as an int
            // is boxed as an int and the rest stay strings. An empty prefix such as "[0]" leaves
            // membername empty, so the source itself is indexed.
            if (nameofPropOfField.EndsWith("]"))
            {
                isindex = true;
                var r = new Regex(@"^(.*?)\[(.+?)\]$");
                var m = r.Match(nameofPropOfField);
                // If the pattern does not match, as with "x[]", which has nothing between the
                // brackets, parameters stays null and the isindex check below rejects the name.
                if (m.Success)
                {
                    membername = m.Groups[1].Value;
                    parameters =
                        m.Groups[2].Value.Split(',').Cast<object>().ToArray();
                    for (var i = 0; i < parameters.Length; i++)
                    {
                        int result;
                        if (int.TryParse(parameters[i].ToString(), out result))
                        {
                            parameters[i] = result;
                        }
                    }
                }
            }
            else if (int.TryParse(nameofPropOfField[0].ToString(), out index))
            {
                isindex = true;
                membername = null;
                parameters =
                    nameofPropOfField.Split(',')
                        .Select(x => int.Parse(x))
                        .Cast<object>()
                        .ToArray();
            }

            if (isindex && parameters == null) throw new Exception("Index属性参数非法");

            // source must not be null, because every path below calls GetType() on it or on
            // valueFrom, which may be source itself.
            object valueFrom;
            if (!string.IsNullOrEmpty(membername))
            {
                // GetMember can return several members with the same name, and only the first is
                // used. If that first member is a method or a write-only property, the call throws
                // below.
                var member = source.GetType().GetMember(membername,
                    BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault();
                if (member == null) throw new Exception("找不到属性或域");

                if (member is PropertyInfo && ((PropertyInfo) member).CanRead)
                {
                    valueFrom = ((PropertyInfo) member).GetValue(source, null);
                }
                else if (member is FieldInfo)
                {
                    valueFrom = ((FieldInfo) member).GetValue(source);
                }
                else
                {
                    throw new Exception("找不到可读属性或域");
                }
            }
            else
            {
                valueFrom = source;
            }

            if (isindex)
            {
                // Arrays are indexed through Array.GetValue with the int parameters only, since
                // OfType<int> drops string pieces. For example, "Grid[1,2]" reads element [1,2] of
                // a two-dimensional array.
                if (valueFrom.GetType().IsArray)
                {
                    return ((Array) valueFrom).GetValue(
                        parameters.OfType<int>().ToArray());
                }

                // Any other type must expose an indexer, which C# names "Item", and all
                // parameters, ints and strings alike, are passed as its index arguments. So
                // "Map[key]" reads a Dictionary<string, ...> entry. If the type declares more than
                // one indexer, GetProperty throws AmbiguousMatchException.
                var pro = valueFrom.GetType().GetProperty("Item");
                if (pro == null) throw new Exception("属性中包含Index参数，但属性不是Index属性");
                return pro.GetValue(valueFrom, parameters);
            }
            return valueFrom;
        }

        /// <summary>
        ///     设置对象属性的值
        /// </summary>
        /// <param name="source">源</param>
        /// <param name="nameofPropOfField">
        ///     属性名称，也可以表示子项前
        ///     前面加数字表示数组索引，也可以直接为属性(域)加上[]来制定参数
        ///     ，如果参数为多个，[]内部用逗号隔开
        /// </param>
        /// <param name="value">值</param>
        /// <returns>成功与否</returns>
        public static bool SetValueByName(this object source, string nameofPropOfField,
            object value)
        {
            // Every failure here ends in false. The explicit checks below return it directly, and
            // any exception, such as a FormatException from a bad index or a failed conversion, is
            // caught at the end.
            if (string.IsNullOrEmpty(nameofPropOfField)) return false;

            var isindex = false;
            int index;
            var membername = nameofPropOfField;
            object[] parameters = null;
            try
            {
                if (nameofPropOfField.EndsWith("]"))
                {
                    isindex = true;
                    var r = new Regex(@"^(.*?)\[(.+?)\]$");
                    var m = r.Match(nameofPropOfField);
                    if (m.Success)
                    {
                        membername = m.Groups[1].Value;
                        parameters =
                            m.Groups[2].Value.Split(',').Cast<object>().ToArray();
                        for (var i = 0; i < parameters.Length; i++)
                        {
                            int result;
                            if (int.TryParse(parameters[i].ToString(), out result))
                            {
                                parameters[i] = result;
                            }
                        }
                    }
                }
                else if (
                    int.TryParse(
                        nameofPropOfField[0].ToString(), out index))
                {
                    isindex = true;
                    membername = null;
                    parameters =
                        nameofPropOfField.Split(',')
                            .Select(x => int.Parse(x))
                            .Cast<object>()
                            .ToArray();
                }

                if (isindex && parameters == null)
                {
                    return false;
                }

                MemberInfo member;
                // Plain names are written through ConvertTo, so a string "3" can be stored into an
                // int or int? member. On this path the full name equals membername.
                if (!isindex)
                {
                    member = source.GetType().GetMember(nameofPropOfField,
                        BindingFlags.Public | BindingFlags.Instance)
                        .FirstOrDefault();
                    if (member == null)
                    {
                        return false;
                    }

                    if (member is PropertyInfo && ((PropertyInfo) member).CanWrite)
                    {
                        ((PropertyInfo) member).SetValue(source,
                            ConvertTo(value,
                                ((PropertyInfo) member).PropertyType), null);
                    }
                    else if (member is FieldInfo)
                    {
                        ((FieldInfo) member).SetValue(source,
                            ConvertTo(value,
                                ((FieldInfo) member).FieldType));
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    object valueFrom;
                    if (!string.IsNullOrEmpty(membername))
                    {
                        member = source.GetType().GetMember(membername,
                            BindingFlags.Public | BindingFlags.Instance)
                            .FirstOrDefault();

                        if (member == null)
                        {
                            return false;
                        }

                        if (member is PropertyInfo && ((PropertyInfo) member).CanRead)
                        {
                            valueFrom = ((PropertyInfo)member).GetValue(source, null);
                        }
                        else if (member is FieldInfo)
                        {
                            valueFrom = ((FieldInfo)member).GetValue(source);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        valueFrom = source;
                    }

                    // Indexed writes pass value unconverted, so it must already match the element
                    // or indexer type; otherwise SetValue throws and the method returns false.
                    // With the digit-first form the source itself is indexed, so "0" sets element
                    // 0 of an array source.
                    if (valueFrom.GetType().IsArray)
                    {
                        ((Array) valueFrom).SetValue(value,
                            parameters.OfType<int>().ToArray());
                    }
                    else
                    {
                        var pro = valueFrom.GetType()
                            .GetProperty("Item");
                        if (pro == null)
                        {
                            return false;
                        }

                        pro.SetValue(valueFrom, value, parameters);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adapts value to a member type. A Nullable target is unwrapped to its underlying type and
        /// keeps null as null. An enum target takes a name string through Enum.Parse or a number
        /// through Enum.ToObject, and everything else goes through Convert.ChangeType. For example,
        /// ("3", typeof(int?)) yields 3. A null value for a non-nullable value type makes
        /// ChangeType throw, which SetValueByName turns into false.
        /// </summary>
        private static object ConvertTo(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null && underlying != null) return null;
            var target = underlying ?? type;
            if (target.IsEnum)
            {
                return value is string
                    ? Enum.Parse(target, (string) value)
                    : Enum.ToObject(target, value);
            }
            return Convert.ChangeType(value, target);
        }

        /// <summary>
        ///     获取某类型的默认值
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static object GetDefaultValue(this Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            // Reference types, including interfaces, give null. Value types give their
            // zero-initialized instance from Activator.CreateInstance, such as 0 for int or false
            // for bool.
            if (!type.IsValueType) return null;

            return Activator.CreateInstance(type);
        }
    }
}

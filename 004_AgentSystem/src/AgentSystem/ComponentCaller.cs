/*
 * Dispatches calls from Lua to a C# component. Invoke copies the Lua arguments out of their table,
 * and Call picks the first overload whose parameters accept them. Call then asks
 * AgentSystem.singleton whether the call runs locally, converts each value to its parameter type
 * and invokes the method by reflection. Packed, Takes and CanConvert decide which overload fits.
 * Convert, ToDelegate and CallFunction turn Lua numbers and functions into C# values and
 * delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using AgentAttributeInCSharp;
using NLua;

namespace AgentSystem
{
    /// <summary>
    /// What a component's Lua table calls: the method by name with the Lua arguments converted to its parameter
    /// types (numbers to the numeric or enum type, a Lua function to a delegate parameter, missing arguments to the
    /// parameter's default). The call then runs here or goes over the link, as the method's FuncNetPro says.
    /// </summary>
    public class ComponentCaller
    {
        readonly AgentComponentBase component;
        /// <summary>
        /// Maps each method name to its overloads. Call tries them in list order, so the first
        /// overload that accepts the arguments wins.
        /// </summary>
        readonly Dictionary<string, List<MethodInfo>> methods;

        internal ComponentCaller(AgentComponentBase component, Dictionary<string, List<MethodInfo>> methods)
        {
            this.component = component;
            this.methods = methods;
        }

        internal IEnumerable<string> Names { get { return methods.Keys; } }

        /// <summary>
        /// Lua tables are 1-based and their keys arrive as long, so element i+1 fills slot i: with
        /// count 3 the values are args[1], args[2] and args[3]. Calls made from Lua are never
        /// marked as coming over the link.
        /// </summary>
        public object Invoke(string name, int count, LuaTable args)
        {
            var values = new object[count];
            for (int i = 0; i < count; i++)
                values[i] = args[(long)(i + 1)];
            return Call(name, values, false);
        }

        /// <summary>
        /// Calls the method with these values; fromLink marks a call that came over the link, which runs here
        /// (a server passes a broadcast on to its clients).
        /// </summary>
        internal object Call(string name, object[] values, bool fromLink)
        {
            List<MethodInfo> overloads;
            if (!methods.TryGetValue(name, out overloads))
                throw new MissingMethodException(component.GetType().Name, name);
            // The first overload that takes these values (in number and type).
            var method = overloads.FirstOrDefault(m => Takes(m.GetParameters(), Packed(m.GetParameters(), values)));
            if (method == null)
                throw new ArgumentException(component.GetType().Name + "." + name + " takes no such arguments");
            var attribute = AgentAttriInFunction.GetCustom(method);
            // RunsHere gets the raw, unconverted values. When it answers false, no local call is
            // made and Call returns null.
            if (!AgentSystem.singleton.RunsHere(component, method.Name, attribute.FuncNetPro, values, fromLink))
                return null;
            var parameters = method.GetParameters();
            values = Packed(parameters, values);
            var converted = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // A non-null value is converted. A missing trailing argument takes its declared
                // default. Anything else becomes the type's zero value or null. For f(int a,
                // string b = "x") called with (null), a is 0 and b is "x".
                if (i < values.Length && values[i] != null)
                    converted[i] = Convert(values[i], parameters[i].ParameterType);
                else if (i >= values.Length && parameters[i].HasDefaultValue)
                    converted[i] = parameters[i].DefaultValue;
                else
                    converted[i] = parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null;
            }
            try
            {
                // Reflection wraps the method's own exception in TargetInvocationException, so the
                // inner exception is rethrown to give Lua the original exception type.
                return method.Invoke(component, converted);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>A params parameter (011's Event.OnClick(name, params args)) takes the values from its place on as one array.</summary>
        static object[] Packed(ParameterInfo[] parameters, object[] values)
        {
            // Values pass through unchanged when there is no params parameter, or when one array
            // already sits in the last slot. For M(string s, params int[] rest) called with ("a",
            // 1.0, 2.0), rest becomes int[] {1, 2} and the result is {"a", rest}. Called with just
            // ("a"), rest is an empty int[].
            int last = parameters.Length - 1;
            if (last < 0 || !parameters[last].IsDefined(typeof(ParamArrayAttribute), false)
                || (values.Length == parameters.Length && parameters[last].ParameterType.IsInstanceOfType(values[last])))
                return values;
            Type element = parameters[last].ParameterType.GetElementType();
            var rest = Array.CreateInstance(element, Math.Max(0, values.Length - last));
            for (int i = last; i < values.Length; i++)
                rest.SetValue(values[i] == null ? null : Convert(values[i], element), i - last);
            var packed = new object[parameters.Length];
            Array.Copy(values, packed, Math.Min(last, values.Length));
            packed[last] = rest;
            return packed;
        }

        static bool Takes(ParameterInfo[] parameters, object[] values)
        {
            // More values than parameters never fit, because surplus params arguments were packed
            // already. A missing value needs a declared default, and a null value fits any
            // parameter.
            if (values.Length > parameters.Length)
                return false;
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= values.Length)
                {
                    if (!parameters[i].HasDefaultValue)
                        return false;
                }
                else if (values[i] != null && !CanConvert(values[i], parameters[i].ParameterType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Acceptance mirrors Convert. Strings go only to string, Lua functions only to delegate
        /// types and booleans only to bool. Other convertible values, such as Lua numbers, go to
        /// enums and non-bool primitives. So a string "5" is refused for an int parameter.
        /// </summary>
        static bool CanConvert(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
                return true;
            if (value is string)
                return type == typeof(string);
            if (value is LuaFunction)
                return typeof(Delegate).IsAssignableFrom(type);
            if (value is bool)
                return type == typeof(bool);
            return value is IConvertible && (type.IsEnum || (type.IsPrimitive && type != typeof(bool)));
        }

        internal static object Convert(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
                return value;
            // Enum values go through Int64. A Lua number 2.0 becomes the member with value 2, and
            // 2.6 rounds to 3.
            if (type.IsEnum)
                return Enum.ToObject(type, System.Convert.ToInt64(value));
            var function = value as LuaFunction;
            if (function != null && typeof(Delegate).IsAssignableFrom(type))
                return ToDelegate(function, type);
            // The invariant culture makes number conversions ignore the machine's locale.
            // ChangeType still throws for values out of the target type's range.
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            throw new ArgumentException("cannot pass " + value.GetType().Name + " as " + type.Name);
        }

        /// <summary>A delegate of the given type that calls the Lua function with its arguments (and returns its first result).</summary>
        static Delegate ToDelegate(LuaFunction function, Type delegateType)
        {
            // Builds (a, b) => (R)CallFunction(function, new object[] { a, b }, typeof(R)) for the
            // delegate's signature, boxing value-type arguments. For a void delegate the call is
            // wrapped in a void block so the lambda returns nothing.
            var invoke = delegateType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var args = Expression.NewArrayInit(typeof(object), parameters.Select(p => (Expression)Expression.Convert(p, typeof(object))));
            Expression body = Expression.Call(typeof(ComponentCaller).GetMethod("CallFunction", BindingFlags.NonPublic | BindingFlags.Static),
                Expression.Constant(function), args, Expression.Constant(invoke.ReturnType, typeof(Type)));
            body = invoke.ReturnType == typeof(void) ? (Expression)Expression.Block(typeof(void), body) : Expression.Convert(body, invoke.ReturnType);
            return Expression.Lambda(delegateType, body, parameters).Compile();
        }

        static object CallFunction(LuaFunction function, object[] args, Type returnType)
        {
            // Only the first Lua result counts. A missing or nil result gives the return type's
            // zero value or null, and any other result goes through Convert, so 3.0 returned to an
            // int delegate becomes 3.
            var results = function.Call(args);
            if (returnType == typeof(void))
                return null;
            object first = results != null && results.Length > 0 ? results[0] : null;
            if (first == null)
                return returnType.IsValueType ? Activator.CreateInstance(returnType) : null;
            return Convert(first, returnType);
        }
    }
}

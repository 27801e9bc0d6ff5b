/*
 * Minimal reflection-based container that maps an interface type to an implementation type and
 * builds instances on demand. Resolve takes the first public constructor of the implementation and
 * resolves each of its parameters recursively through the same map, so every parameter type must
 * itself be registered. It builds a new instance on every call; NAssetDependencyInjection adds the
 * caching.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace NAssetsDatabase.Common
{
    class Container
    {
        private readonly Dictionary<Type, Type> _dict = new Dictionary<Type, Type>();

        public Container()
        {
        }

        /// <typeparam name="TYpetoResolve">接口类型</typeparam>
        /// <typeparam name="TResolvedType">实现类型</typeparam>
        public void Register<TYpetoResolve, TResolvedType>()
        {
            // Each interface can be registered once; a second registration throws, even with the
            // same implementation.
            if (_dict.ContainsKey(typeof(TYpetoResolve)))
            {
                throw new Exception("Type " + typeof(TYpetoResolve).FullName + " already registered.");
            }

            _dict.Add(typeof(TYpetoResolve), typeof(TResolvedType));
        }

        /// <summary>
        /// Returns null when the type is not registered, without throwing.
        /// </summary>
        public Type GetResolvedType(Type typeResolved)
        {
            Type result;
            var succ = _dict.TryGetValue(typeResolved, out result);
            return result;
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private object Resolve(Type typeToResolve)
        {
            if (!_dict.ContainsKey(typeToResolve))
            {
                throw new Exception("Can't resolve type"
                                    + typeToResolve.FullName + ". Type is not registered.");
            }

            var resolvedType = _dict[typeToResolve];
            // Only the first constructor returned by reflection is used; other overloads are
            // ignored.
            var constructorInfo = resolvedType.GetConstructors().First();
            var parameters = constructorInfo.GetParameters().ToList();

            List<object> parameterCollection = new List<object>();
            // A parameter type that is not registered makes the nested Resolve throw, and that
            // exception aborts the outer construction.
            foreach (var p in parameters)
            {
                Type parameterType = p.ParameterType;
                object resolvedParameter = Resolve(parameterType);
                parameterCollection.Add(resolvedParameter);
            }

            return constructorInfo.Invoke(parameterCollection.ToArray());
        }
    }
}

// Stand-in for the Retrofit-for-Unity library (partial local copy in this folder), written from its callers in the tree:
// the attributes an API interface declares its requests with. A method attribute (Get, Post, Put, Delete, Patch, Head)
// gives the HTTP method and the path, which may hold {name} placeholders and a query; a parameter attribute says where
// the argument goes: Path("name") fills {name}, Query("key") adds key=value to the query (left out when null), Body sends
// it as the request's JSON body.
using System;
using Retrofit.Methods;

namespace Retrofit.Methods
{
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class MethodAttribute : Attribute
    {
        protected MethodAttribute(Method method, string path)
        {
            Method = method;
            Path = path;
        }

        public Method Method { get; private set; }
        public string Path { get; private set; }
    }

    public sealed class GetAttribute : MethodAttribute { public GetAttribute(string path) : base(Method.Get, path) { } }
    public sealed class PostAttribute : MethodAttribute { public PostAttribute(string path) : base(Method.Post, path) { } }
    public sealed class PutAttribute : MethodAttribute { public PutAttribute(string path) : base(Method.Put, path) { } }
    public sealed class DeleteAttribute : MethodAttribute { public DeleteAttribute(string path) : base(Method.Delete, path) { } }
    public sealed class PatchAttribute : MethodAttribute { public PatchAttribute(string path) : base(Method.Patch, path) { } }
    public sealed class HeadAttribute : MethodAttribute { public HeadAttribute(string path) : base(Method.Head, path) { } }
}

namespace Retrofit.Parameters
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class PathAttribute : Attribute
    {
        public PathAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class QueryAttribute : Attribute
    {
        public QueryAttribute(string key) { Key = key; }
        public string Key { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class BodyAttribute : Attribute
    {
    }
}

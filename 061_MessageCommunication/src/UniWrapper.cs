using System.Collections.Generic;

namespace MessageCommunication
{
    /// <summary>The JSON command wrapper that UniCore.ParseUniWrapper writes: {"msg":{"name":CMD,"param":{...}}}.</summary>
    public class UniWrapper
    {
        public UniBody msg = new UniBody();
    }

    /// <summary>A command: its name and its named arguments.</summary>
    public class UniBody
    {
        public string name = string.Empty;
        public Dictionary<string, object> param = new Dictionary<string, object>();
    }
}

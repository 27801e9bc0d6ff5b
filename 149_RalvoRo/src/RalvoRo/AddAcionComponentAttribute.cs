/*
 * Class-level attribute that carries action group names, action names and action types as plain
 * arrays.
 */
using System;

namespace RalvoRo {
    [AttributeUsage(AttributeTargets.Class)]
    public class AddAcionComponentAttribute : Attribute {
        public string[] ActionGroups { get; set; }
        public string[] Actions { get; set; }
        public Type[] ActionTypeArray { get; set; }
    }
}

/*
 * Keeps one lazily created shared instance holding a stack of inspector contexts, where the top
 * context supplies and receives the current widget pool.
 */
using System;
using System.Collections.Generic;

namespace Inspector.UI
{
    class InspectorContextCache : IInspectorContextCache, IInspectorContext
    {
        private static InspectorContextCache _instance = null;

        public static InspectorContextCache Instance => _instance ?? (_instance = new InspectorContextCache());

        public WigetHierarchyCache WidgetHierarchy { get; } = new WigetHierarchyCache();

        readonly Stack<InspectorContext> _stackContext = new Stack<InspectorContext>();

        /// <summary>
        /// Peek throws when the stack is empty, so Push must come before any read or write of
        /// Current or CurrentWidgetPool.
        /// </summary>
        public InspectorContext Current => _stackContext.Peek();

        public EditorWidgetPool CurrentWidgetPool 
        {
            get { return Current.CurrentWidgetPool; }
            set { Current.CurrentWidgetPool = value; }
        }

        public void Push(InspectorContext next)
        {
            _stackContext.Push(next);
        }

        public void Pop()
        {
            // An empty stack raises ApplicationException here instead of the exception from
            // Stack.Pop.
            if (_stackContext.Count == 0)
                throw new ApplicationException("_stackContext is empty.");

            _stackContext.Pop();
        }
    }
}

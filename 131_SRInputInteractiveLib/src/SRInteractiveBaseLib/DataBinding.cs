/*
 * Keeps at most one Binding per key, made from a property name and the view model's hash code;
 * each Binding watches that one property and forwards changes to a handler. Binding again under
 * the same key disposes the earlier Binding before storing the new one, and unsetting or removing
 * all bindings disposes them and drops them.
 */
using System;
using System.Collections.Generic;

namespace SRInteractiveBaseLib
{
    public class DataBinding
    {
        Dictionary<string, Binding> bindDict = new Dictionary<string, Binding>();

        public void SetBinding(BindableBase viewModel, string propertyName, EventHandler<ValueChangedEventArgs> action)
        {
            // The constructor resolves the path before the handler is attached, so the handler
            // hears only later changes.
            Binding bind = new Binding(viewModel, propertyName);
            bind.OnSourceValueChanged += action;
            AddToBindList(propertyName + viewModel.GetHashCode(), bind);
        }

        public void UnsetBinding(BindableBase viewModel, string propertyName)
        {
            RemoveToBindList(propertyName + viewModel.GetHashCode());
        }

        void AddToBindList(string key, Binding value)
        {
            if (bindDict.ContainsKey(key))
            {
                RemoveToBindList(key);
            }
            bindDict[key] = value;
        }

        void RemoveToBindList(string key)
        {
            Binding value;
            if (bindDict.TryGetValue(key, out value))
            {
                value.Dispose();
                bindDict.Remove(key);
            }
        }

        public void RemoveAllBindings()
        {
            foreach (var binding in bindDict.Values)
            {
                binding.Dispose();
            }
            bindDict.Clear();
        }
    }
}

/*
 * Keeps a parent and child tree of transform components. Setting parent is the way to link: it
 * removes this from the old parent's children and adds it to the new one's, and assigning the
 * current parent does nothing. DetachChildren clears every child's parent link directly and
 * empties the list, bypassing the setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalvoRo.ChemistryEngine.Core
{
    internal class Transform : EngineProcessor
    {
        private Transform _parent;
        public Transform parent
        {
            get => _parent;
            set
            {
                if (_parent == value)
                    return;

                if (_parent != null)
                {
                    _parent.RemoveChild(this);
                }

                _parent = value;

                if (_parent != null)
                {
                    _parent.AddChild(this);
                }
            }
        }

        private List<Transform> _children = new List<Transform>();
        public int childCount => _children.Count;
        public Transform GetChild(int i)
        {
            // Out-of-range indexes return null instead of throwing.
            if (i < 0 || i >= _children.Count)
                return null;
            return _children[i];
        }
        public Transform[] GetChildren() => _children.ToArray();

        /// <summary>
        /// A live view of the list: enumerating it while a child's parent changes throws.
        /// </summary>
        public IEnumerable<Transform> children => _children.AsEnumerable();

        public void DetachChildren()
        {
            foreach (var child in _children)
            {
                child._parent = null;
            }
            _children.Clear();
        }

        private void AddChild(Transform child)
        {
            _children.Add(child);
        }

        private void RemoveChild(Transform child)
        {
            _children.Remove(child);
        }

    }

}

/*
 * Holds pending asset descriptions until the next Update, which applies them in insertion order
 * and then empties the queue. Add rejects null, unbound or invalid descriptions, calls
 * NAssetResources.Initialize, and stores one entry per instance. Remove and Contains match by
 * Identifier and BindTarget instead of by instance, so they also find a different description
 * aimed at the same asset and target.
 */
using System.Collections.Generic;
using Autofac;

namespace NAssetsDatabase
{
    [Register(Singleton = true)]
    internal class AssetQueue : IAssetQueue
    {
        private readonly List<IAssetDescription> _list = new List<IAssetDescription>();

        public void Add(IAssetDescription description)
        {
            if (description == null || description.BindTarget == null || !description.IsValid)
                return;

            NAssetResources.Initialize();
            
            bool isContains = false;
            for (int i = 0; i < _list.Count; i++)
            {
                var desc = _list[i];
                // This is a reference comparison: re-adding the same instance overwrites its slot
                // and keeps its position, while a distinct instance is appended even when its
                // Identifier and BindTarget match an entry.
                if (desc == description)
                {
                    isContains       = true;
                    _list[i] = description;
                    break;
                }
            }

            if (!isContains)
            {
                _list.Add(description);
            }
        }

        public void Remove(IAssetDescription description)
        {
            if (description == null)
                return;

            for (var i = 0; i < _list.Count; i++)
            {
                var desc = _list[i];
                if (IsEqual(desc, description))
                {
                    _list.RemoveAt(i);
                    return;
                }
            }
        }
        
        public bool Contains(IAssetDescription description)
        {
            if (description == null)
                return false;
            
            foreach (var desc in _list)
            {
                if (IsEqual(desc, description))
                    return true;
            }

            return false;
        }

        public void Update()
        {
            if (_list.Count == 0)
                return;

            var i = 0;
            // i never advances, so each pass reads the front entry and removes it. One call
            // therefore drains everything, and entries whose BindTarget became null are dropped
            // unapplied. Because Count is rechecked, anything appended during ApplyRequest is
            // handled in the same call.
            while (i < _list.Count)
            {
                var desc = _list[i];
                if (desc.BindTarget != null) 
                    desc?.ApplyRequest();
                _list.RemoveAt(0);
            }
        }
        
        private bool IsEqual(IAssetDescription desc1, IAssetDescription desc2)
        {
            return desc1 != null && desc1?.Identifier == desc2?.Identifier && desc1?.BindTarget == desc2?.BindTarget;
        }
    }
}

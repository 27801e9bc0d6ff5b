using System;
using Autofac;
using Newtonsoft.Json;
using UnityEngine;

namespace NAssetsDatabase
{
    /// <summary>
    /// An asset a control uses, described by pack identifier, asset name and category (saved with the control).
    /// SetApplyCallback names the control and what to run when the asset is loaded or fails; Apply queues the request,
    /// and the next frame the subclass binds the loaded asset through the bridge (DoApplay). Unload drops the binding.
    /// </summary>
    public class AssetObject : IAssetDescription
    {
        private Action _success;
        private Action _error;

        protected Category ResCategory { get; set; }

        public Category Category
        {
            get { return ResCategory; }
            set { ResCategory = value; }
        }

        public string PackIdentifier { get; set; }

        public string Asset { get; set; }

        public Com.SydeVia.NDR.ResStyle Style { get; set; }

        public Com.SydeVia.NDR.LODLevel LodValue { get; set; }

        ResStyle IAssetDescription.Style
        {
            get { return (ResStyle)Style; }
            set { Style = (Com.SydeVia.NDR.ResStyle)value; }
        }

        LODLevel IAssetDescription.LodValue
        {
            get { return (LODLevel)LodValue; }
            set { LodValue = (Com.SydeVia.NDR.LODLevel)value; }
        }

        /// <summary>The cache key: the pack, and for a bundle the asset in it.</summary>
        [JsonIgnore]
        public string Identifier => Category == Category.AssetBundle && !string.IsNullOrEmpty(Asset) ? PackIdentifier + "/" + Asset : PackIdentifier;

        [JsonIgnore]
        public string LocalPath { get; set; }

        [JsonIgnore]
        public virtual bool IsValid => !string.IsNullOrEmpty(PackIdentifier);

        [JsonIgnore]
        public virtual bool IsFlushed => !string.IsNullOrEmpty(LocalPath);

        [JsonIgnore]
        public bool IsDirty { get; set; }

        [JsonIgnore]
        public GameObject Target { get; private set; }

        [JsonIgnore]
        public GameObject BindTarget => Target;

        [JsonIgnore]
        public Action<bool, AssetObject> OnApplayResultEvent { get; set; }

        [JsonIgnore]
        protected IBridgeBinder Bridge => DependencyInjection.Container.Resolve<IBridgeBinder>();

        private IAssetQueue Queue => DependencyInjection.Container.Resolve<IAssetQueue>();

        public void SetApplyCallback(GameObject target, Action success, Action error)
        {
            Target = target;
            _success = success;
            _error = error;
        }

        public void Apply()
        {
            Queue.Add(this);
        }

        public void Apply(string guid, string asset, Category category, ResStyle style, LODLevel level)
        {
            PackIdentifier = guid;
            Asset = asset;
            Category = category;
            Style = (Com.SydeVia.NDR.ResStyle)style;
            LodValue = (Com.SydeVia.NDR.LODLevel)level;
            Apply();
        }

        public void ApplyRequest()
        {
            DoApplay(BindTarget, () =>
            {
                _success?.Invoke();
                OnApplayResultEvent?.Invoke(true, this);
            }, () =>
            {
                _error?.Invoke();
                OnApplayResultEvent?.Invoke(false, this);
            });
        }

        /// <summary>A plain asset object has no type to load, so it reports failure.</summary>
        protected virtual void DoApplay(GameObject targetControl, Action success, Action error)
        {
            error?.Invoke();
        }

        public void Unload()
        {
            Queue.Remove(this);
            Bridge.Release(this, this);
            Clear();
        }

        protected virtual void Clear()
        {
            LocalPath = null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace HDAvatarEditer
{
    /// <summary>The kinds of modifier data a role description holds; ModifierFactory maps each to ModifierDataX and LoaderXProxy.</summary>
    public enum MODIFIER_TYPE
    {
        BodyPart,
        Dmap,
        Hair,
        Plugin,
        RoleConfig,
        ShoesInfo,
        ShoesMeshDelta,
        ShoesSkeleton,
        SkinColor,
        Subpart,
        SubpartColor,
        Morph,
        max,
    }

    /// <summary>The kinds of asset a loader worker fetches.</summary>
    public enum LoadResType
    {
        BodyPart,
        Skeleton,
        SkinColor,
        Slot,
        Subpart,
        SelfAdaptionSubpart,
        Tex,
        TexMask,
        Mat,
        ShoesBone,
    }

    /// <summary>One piece of a role's description (a body part, a subpart, a colour...), kept in the role XML.</summary>
    public interface IModifierData
    {
        MODIFIER_TYPE Type { get; }
        string Name { get; }
        void Serialize(XmlNode parentnode);
        void Deserialize(XmlNode node);
        bool isSingleValue();
        float GetValue();
    }

    /// <summary>What a loader proxy hands the character: kept in CharacterBase.Data under its Name.</summary>
    public interface ILoadedData
    {
        string Name { get; set; }
        List<ResId> RelativeResIdList { get; set; }
        void SaveToCharacterData(CharacterBase C);
        void LoadFromCharacterData(CharacterBase C);
    }

    /// <summary>A loaded data that names the resources it depends on.</summary>
    public interface IResIdInfo
    {
        List<ResId> GetRelativeIds();
    }

    /// <summary>Loads the assets one modifier data needs, then calls LoadFinished.</summary>
    public interface ILoaderProxy
    {
        void LoadInfo();
    }

    /// <summary>A loader worker: fetches one resource into the owner's cache (CharacterBase.CacheData).</summary>
    public interface ILoaderWorkerInterface
    {
        LoadResType LoaderType { get; }
        void LoadResinfo();
    }

    /// <summary>A cached asset of a role, keyed by its resource id.</summary>
    public interface IResCache
    {
        ResId Resid { get; set; }
        ResToLoaderInfo GetLoaderInfo();
    }

    /// <summary>Which loader worker (by full type name) fetches which resource.</summary>
    public struct ResToLoaderInfo
    {
        public ResId resid;
        public string LoaderName;
    }

    /// <summary>What a loader worker is asked to fetch: the resource and the part (category) it is for.</summary>
    public struct LoaderWorkerInfo : IResCache
    {
        public ResId Resid { get; set; }
        public string PartName;

        public LoaderWorkerInfo(ResId resid, string partName) : this()
        {
            Resid = resid;
            PartName = partName;
        }

        public ResToLoaderInfo GetLoaderInfo()
        {
            return new ResToLoaderInfo { resid = Resid };
        }
    }

    /// <summary>
    /// Base of the loader proxies: Owner, InputData and LoadFinished are set by ModifierFactory.CreateLoaderProxy;
    /// Finish(result) publishes OutputData, stores it on the owner and calls LoadFinished.
    /// </summary>
    public class LoaderProxyBase<TIn, TOut>
    {
        public CharacterBase Owner { get; set; }
        /// <summary>The modifier data to load (ModifierFactory sets it by reflection).</summary>
        public TIn InputData { get; set; }
        public TOut OutputData;
        public Action LoadFinished { get; set; }

        public LoaderProxyBase() { }

        public LoaderProxyBase(CharacterBase InOwner, TIn inputData, Action OnLoadFinish)
        {
            Owner = InOwner;
            InputData = inputData;
            LoadFinished = OnLoadFinish;
        }

        public virtual void Finish(TOut Result)
        {
            OutputData = Result;
            Finish();
        }

        /// <summary>Stores OutputData on the owner (when it is loaded data) and reports the end of the load.</summary>
        public virtual void Finish()
        {
            var loaded = OutputData as ILoadedData;
            if (loaded != null && Owner != null)
                loaded.SaveToCharacterData(Owner);
            if (LoadFinished != null)
                LoadFinished();
        }
    }

    /// <summary>
    /// A group of a role's loaded data or cached assets, each kept once under its key (its Name, or its resource id).
    /// </summary>
    public class CharactorDataGroup<T> where T : struct
    {
        private readonly Func<T, string> m_Key;
        public T?[] Datas = new T?[0];

        public CharactorDataGroup(Func<T, string> key)
        {
            m_Key = key;
        }

        public T? GetData(string name)
        {
            return Datas.FirstOrDefault(d => d.HasValue && m_Key(d.Value) == name);
        }

        public T? GetData(Predicate<T?> match)
        {
            return FindData(match);
        }

        public T? GetData(ResId id)
        {
            return Datas.FirstOrDefault(d => d.HasValue && d.Value is IResCache && ((IResCache)d.Value).Resid.Equal(id));
        }

        public T? FindData(Predicate<T?> match)
        {
            return Datas.FirstOrDefault(d => match(d));
        }

        public bool IsExist(Predicate<T?> match)
        {
            return Datas.Any(d => match(d));
        }

        public bool IsExist(ResId id)
        {
            return Datas.Any(d => d.HasValue && d.Value is IResCache && ((IResCache)d.Value).Resid.Equal(id));
        }

        /// <summary>Replaces the entry with the same key, or adds it.</summary>
        public void UpdateData(T data)
        {
            var key = m_Key(data);
            var list = Datas.ToList();
            int index = list.FindIndex(d => d.HasValue && m_Key(d.Value) == key);
            if (index >= 0)
                list[index] = data;
            else
                list.Add(data);
            Datas = list.ToArray();
        }

        public void AddData(T data)
        {
            var list = Datas.ToList();
            list.Add(data);
            Datas = list.ToArray();
        }

        public void RemoveData(string name)
        {
            Datas = Datas.Where(d => !(d.HasValue && m_Key(d.Value) == name)).ToArray();
        }

        public void Clear()
        {
            Datas = new T?[0];
        }
    }
}

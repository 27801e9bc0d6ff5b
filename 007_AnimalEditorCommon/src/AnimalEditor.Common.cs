/*
 * Loads game assets through Unity's WWW downloads and defines the XML-serialized configuration
 * types for animal resources. LocalLoader adds a platform file-URL prefix and forwards each
 * request to its own BaseLoader. BaseLoader starts a coroutine per request, reports download
 * progress while it waits, and calls the completion callback with the result or with null on
 * error. Asset bundles are decoded from the downloaded bytes, and a static dictionary keyed by an
 * MD5 of those bytes lets concurrent requests for identical content share one decode. The config
 * classes merge pairwise through Combine, Append and CombineSelf, which mostly build new
 * instances.
 */
namespace AnimalEditor.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using UnityEngine;
    /// <summary>
    /// Loads files from local storage by turning a plain path into a URL that WWW accepts, then
    /// delegating to a BaseLoader.
    /// </summary>
    public class LocalLoader : IAssetLoader
    {
        public LocalLoader()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    this._fileProtocol = "file://";
                    break;
                case RuntimePlatform.Android:
                    this._fileProtocol = "";
                    break;
                default:
                    this._fileProtocol = "file:///";
                    break;
            }
        }

        public void ClearLoadCache(string resId, AnimalAssetType type)
        {
        }

        /// <summary>
        /// Every Load* method here prepends _fileProtocol to the path, except LoadShader.
        /// </summary>
        public void LoadAssetBundle<T>(string path, Action<T> completeCb, Action<float> progressCb = null) where T: class
        {
            this._loader.LoadAssetBundle<T>(this._fileProtocol + path, completeCb, progressCb);
        }

        public void LoadAudioClip(string path, Action<AudioClip> completeCb, Action<float> progressCb = null)
        {
            this._loader.LoadAudioClip(this._fileProtocol + path, completeCb, progressCb);
        }

        public void LoadBytes(string path, Action<byte[]> completeCb, Action<float> progressCb = null)
        {
            this._loader.LoadBytes(this._fileProtocol + path, completeCb, progressCb);
        }

        /// <summary>
        /// No prefix is added here, so the caller must pass a complete URL.
        /// </summary>
        public void LoadShader(string url, Action<Shader> completeCb, Action<float> progressCb = null)
        {
            this._loader.LoadShader(url, completeCb, progressCb);
        }

        public void LoadText(string path, Action<string> completeCb, Action<float> progressCb = null)
        {
            this._loader.LoadText(this._fileProtocol + path, completeCb, progressCb);
        }

        public void LoadTexture(string path, Action<Texture2D> completeCb, Action<float> progressCb = null)
        {
            this._loader.LoadTexture(this._fileProtocol + path, completeCb, progressCb);
        }

        private string _fileProtocol;
        /// <summary>
        /// Each LocalLoader owns a separate BaseLoader. Bundle deduplication still spans all
        /// instances because BaseLoader's dictionary is static.
        /// </summary>
        private BaseLoader _loader = new BaseLoader();
    }

    public class BaseLoader : IAssetLoader
    {
        public void ClearLoadCache(string resId, AnimalAssetType type)
        {
        }

        /// <summary>
        /// Two stages: LoadWWW downloads the URL, then a second coroutine decodes the bytes into a
        /// bundle. A download error, null bytes or an exception all end in completeCb(null),
        /// because default(T) is null under the class constraint.
        /// </summary>
        public void LoadAssetBundle<T>(string url, Action<T> completeCb, Action<float> progressCb = null) where T: class
        {
            CoroutineHelper.Start(this.LoadWWW(url, delegate (WWW www) {
                if (this.CheckWWW(www, out string str))
                {
                    try
                    {
                        byte[] bytes = www.bytes;
                        if (bytes != null)
                        {
                            CoroutineHelper.Start(this.LoadAssetBundle<T>(bytes, completeCb));
                        }
                        else if (completeCb != null)
                        {
                            completeCb(default(T));
                        }
                    }
                    catch (Exception)
                    {
                        if (completeCb != null)
                        {
                            completeCb(default(T));
                        }
                    }
                }
                else if (completeCb != null)
                {
                    completeCb(default(T));
                }
            }, progressCb));
        }

        /// <summary>
        /// Turns downloaded bytes into the first asset of type T, with callers for identical bytes
        /// sharing one load. Each path that adds a key later removes it before invoking the
        /// callbacks.
        /// </summary>
        private IEnumerator LoadAssetBundle<T>(byte[] bytes, Action<T> completeCb) where T: class
        {
            // The key depends on the bytes' content, not the URL. Two URLs that serve identical
            // files therefore join the same pending load. The key is 16 hash bytes written as
            // dash-separated hex pairs.
            string md5Code = BitConverter.ToString(_md5.ComputeHash(bytes));
            // Wraps the typed callback so it can sit in the shared Action<object> multicast. If
            // the delivered object is not a T, the `as` cast yields null.
            Action<object> action = delegate (object obj) {
                if (completeCb != null)
                {
                    completeCb(obj as T);
                }
            };
            // A decode of these bytes is already pending. This caller's callback is chained onto
            // the multicast and the coroutine ends, and the first coroutine will invoke it.
            if (_assetbundleLoadDict.ContainsKey(md5Code))
            {
                _assetbundleLoadDict[md5Code] = (Action<object>) Delegate.Combine(_assetbundleLoadDict[md5Code], action);
            }
            else
            {
                // The key is registered before the first yield. Requests that arrive during the
                // async load see it and chain onto it instead of loading the bundle again.
                _assetbundleLoadDict.Add(md5Code, action);
                AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(bytes);
                yield return request;
                AssetBundle assetBundle = request.assetBundle;
                if (assetBundle)
                {
                    // LodAssetInfo is not itself a bundle asset. In that case the bundle's
                    // Texture2D assets are loaded and the first is wrapped with Lod 0, and the
                    // wrapper then passes the `as T` cast.
                    if (typeof(T) == typeof(LodAssetInfo))
                    {
                        AssetBundleRequest lodreq = assetBundle.LoadAllAssetsAsync<Texture2D>();
                        yield return lodreq;
                        // Unload(false) frees the bundle but keeps the assets already loaded from
                        // it, so the texture stays valid for the callbacks.
                        assetBundle.Unload(false);
                        // The delegate is read after the yields so that callbacks chained during
                        // the load are included. It is removed before invoking, so a callback that
                        // requests the same bytes starts a fresh load.
                        Action<object> lodobj = _assetbundleLoadDict[md5Code];
                        _assetbundleLoadDict.Remove(md5Code);
                        lodobj(new LodAssetInfo {
                            Object = lodreq.allAssets.FirstOrDefault() as Texture2D,
                            Lod = 0
                        });
                    }
                    else
                    {
                        AssetBundleRequest lodreq = assetBundle.LoadAllAssetsAsync<T>();
                        yield return lodreq;
                        assetBundle.Unload(false);
                        Action<object> lodobj = _assetbundleLoadDict[md5Code];
                        _assetbundleLoadDict.Remove(md5Code);
                        // FirstOrDefault delivers the first asset of type T, or null if the bundle
                        // holds none.
                        lodobj(lodreq.allAssets.FirstOrDefault());
                    }
                }
                else
                {
                    // The bytes did not form a bundle, so every waiting caller receives null.
                    Action<object> lodobj = _assetbundleLoadDict[md5Code];
                    _assetbundleLoadDict.Remove(md5Code);
                    lodobj(null);
                }
            }
        }

        public void LoadAudioClip(string url, Action<AudioClip> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Start(this.LoadWWW(url, delegate (WWW www) {
                if (this.CheckWWW(www, out string str))
                {
                    if (completeCb != null)
                    {
                        completeCb(www.GetAudioClip());
                    }
                }
                else if (completeCb != null)
                {
                    completeCb(null);
                }
            }, progressCb));
        }

        public void LoadBytes(string url, Action<byte[]> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Start(this.LoadWWW(url, delegate (WWW www) {
                if (this.CheckWWW(www, out string str))
                {
                    if (completeCb != null)
                    {
                        completeCb(www.bytes);
                    }
                }
                else if (completeCb != null)
                {
                    completeCb(null);
                }
            }, progressCb));
        }

        private bool CheckWWW(WWW www, out string error)
        {
            string str = www.error;
            if (string.IsNullOrEmpty(str))
            {
                error = null;
                return true;
            }
            error = $"BaseLoader.CheckWWW error:{str} url:{www.url}";
            return false;
        }

        /// <summary>
        /// The shared download step for every public loader. It yields until the WWW finishes, then
        /// passes the WWW itself to completeCb whether or not an error occurred, and leaves the
        /// checking to the caller.
        /// </summary>
        private IEnumerator LoadWWW(string url, Action<WWW> completeCb, Action<float> progressCb = null)
        {
            WWW www = new WWW(url);
            CoroutineHelper.Instance.Repeate(() => {
                if (progressCb != null)
                {
                    progressCb(www.progress);
                }
                return www.isDone;
            }, 0.0f);
            yield return www;
            if (completeCb != null)
            {
                completeCb(www);
            }
        }

        /// <summary>
        /// Goes through the bundle path with T = Shader, so identical shader bundles share one
        /// decode. The callback receives the first Shader in the bundle or null.
        /// </summary>
        public void LoadShader(string url, Action<Shader> completeCb, Action<float> progressCb = null)
        {
            this.LoadAssetBundle<Shader>(url, delegate (Shader sdr) {
                if (sdr != null)
                {
                    if (completeCb != null)
                    {
                        completeCb(sdr);
                    }
                }
                else if (completeCb != null)
                {
                    completeCb(null);
                }
            }, progressCb);
        }

        public void LoadText(string url, Action<string> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Start(this.LoadWWW(url, delegate (WWW www) {
                if (this.CheckWWW(www, out string str))
                {
                    if (completeCb != null)
                    {
                        completeCb(www.text);
                    }
                }
                else if (completeCb != null)
                {
                    completeCb(null);
                }
            }, progressCb));
        }

        public void LoadTexture(string url, Action<Texture2D> completeCb, Action<float> progressCb = null)
        {
            CoroutineHelper.Start(this.LoadWWW(url, delegate (WWW www) {
                if (this.CheckWWW(www, out string str))
                {
                    if (completeCb != null)
                    {
                        completeCb(www.texture);
                    }
                }
                else if (completeCb != null)
                {
                    completeCb(null);
                }
            }, progressCb));
        }

        /// <summary>
        /// Maps an MD5 key to the multicast of callbacks waiting on that decode. An entry exists
        /// only while its bundle is loading. The field is static, so all BaseLoader instances share
        /// it.
        /// </summary>
        private static Dictionary<string, Action<object>> _assetbundleLoadDict = new Dictionary<string, Action<object>>();
        /// <summary>
        /// A single static MD5 instance is shared for all bundle hashing.
        /// </summary>
        private static MD5 _md5 = new MD5CryptoServiceProvider();
        private Dictionary<string, int> urlDict = new Dictionary<string, int>();
    }

    [Serializable]
    public class DimensionItem
    {
        /// <summary>
        /// Name is the lookup key and NdCode is the value that ThemeConfig's lookups return.
        /// </summary>
        [XmlAttribute(AttributeName="Name")]
        public string Name;
        [XmlAttribute(AttributeName="NdCode")]
        public string NdCode;
    }

    [Serializable]
    public class ThemeConfig
    {
        public DimensionItem[] SubjectList;
        public DimensionItem[] StyleList;

        /// <summary>
        /// Does a linear, case-sensitive search and returns the NdCode of the first item whose Name
        /// matches, or null if none match. SubjectList must be non-null, or the foreach throws. The
        /// name being searched for is logged first.
        /// </summary>
        public string GetSubjectCode(string name)
        {
            Debug.Log($"查找学科:{name}");
            foreach (DimensionItem item in this.SubjectList)
            {
                if (item.Name == name)
                {
                    return item.NdCode;
                }
            }
            return null;
        }

        /// <summary>
        /// Works the same way as GetSubjectCode, but over StyleList. StyleList must be non-null.
        /// </summary>
        public string GetStyleCode(string name)
        {
            Debug.Log($"查找风格:{name}");
            foreach (DimensionItem item in this.StyleList)
            {
                if (item.Name == name)
                {
                    return item.NdCode;
                }
            }
            return null;
        }
    }

    [Serializable]
    public class AnimalCategoryConfig
    {
        /// <summary>
        /// None of these fields carry Xml attributes. XmlSerializer therefore reads each one from a
        /// child element named after the field.
        /// </summary>
        public string Root;
        public string AnimalResourceConfig;
        public string AnimalConfig;
        public string SkeletonConfig;
        public string Skeleton;
        public string Skin;
        public string Animation;
        public string SlotItem;
        public string Material;
        public string Texture;
        public string Shader;
        public string Dmap;
        public string Res_StaticModel;
        public string Res_DynamicModel;
        public string Res_Animation;
        public string Res_Config;
        public string Res_Shader;
        public string Res_Texture;
        public string Res_Picture;
        public string Res_CustomType;
        public string Res_AssetsType;
        public ThemeConfig ThemeConfig;
        public DimensionItem[] VipLevels;
        /// <summary>
        /// Builds a new XmlSerializer on each call. Malformed XML makes Deserialize throw, and the
        /// `as` cast yields null only if the root does not deserialize to this type.
        /// </summary>
        public static AnimalCategoryConfig LoadXml(string xml) => 
            (new XmlSerializer(typeof(AnimalCategoryConfig)).Deserialize(new StringReader(xml)) as AnimalCategoryConfig);
    }

    /// <summary>
    /// A read-only view over an AnimalCategoryConfig. It keeps a reference rather than a copy, so
    /// later changes to that config show through. AnimationClip reads the Animation field and
    /// Texture2D reads the Texture field. Dmap, Res_Picture, Res_CustomType, Res_AssetsType,
    /// ThemeConfig and VipLevels are not exposed.
    /// </summary>
    public class CategoryCode : ICategoryCode
    {
        private AnimalCategoryConfig _animalCategoryConfig;

        public CategoryCode(AnimalCategoryConfig animalCategoryConfig)
        {
            this._animalCategoryConfig = animalCategoryConfig;
        }

        public string Root =>
            this._animalCategoryConfig.Root;

        public string AnimalResourceConfig =>
            this._animalCategoryConfig.AnimalResourceConfig;

        public string AnimalConfig =>
            this._animalCategoryConfig.AnimalConfig;

        public string Skeleton =>
            this._animalCategoryConfig.Skeleton;

        public string SkeletonConfig =>
            this._animalCategoryConfig.SkeletonConfig;

        public string AnimationClip =>
            this._animalCategoryConfig.Animation;

        public string Texture2D =>
            this._animalCategoryConfig.Texture;

        public string Skin =>
            this._animalCategoryConfig.Skin;

        public string SlotItem =>
            this._animalCategoryConfig.SlotItem;

        public string Material =>
            this._animalCategoryConfig.Material;

        public string Shader =>
            this._animalCategoryConfig.Shader;

        public string Res_StaticModel =>
            this._animalCategoryConfig.Res_StaticModel;

        public string Res_DynamicModel =>
            this._animalCategoryConfig.Res_DynamicModel;

        public string Res_Animation =>
            this._animalCategoryConfig.Res_Animation;

        public string Res_Config =>
            this._animalCategoryConfig.Res_Config;

        public string Res_Shader =>
            this._animalCategoryConfig.Res_Shader;

        public string Res_Texture =>
            this._animalCategoryConfig.Res_Texture;
    }

    public class ArcSkin : NameableConfig<ArcSkin>, ICombineableConfig<ArcSkin>, IAppendableConfig<ArcSkin>
    {
        [XmlAttribute(AttributeName="Name")]
        public override string Name { get; set; }

        [XmlAttribute(AttributeName="ModelGuid")]
        public string Guid;

        [XmlAttribute(AttributeName="DMapType")]
        public DmapType DMapType;

        [Guid, XmlAttribute(AttributeName="DMapThin")]
        public string DMapThin;

        [Guid]
        [XmlAttribute(AttributeName="DMapFat")]
        public string DMapFat;

        [XmlArrayItem(ElementName="MaterialCongfig")]
        [XmlArray(ElementName="MaterialList")]
        public ArcSkinMaterial[] MaterialList;

        [XmlElement(ElementName="DynamicBoneConfig")]
        public DynamicBoneConfig DynamicBoneConfig;

        /// <summary>
        /// Keeps this Name but takes DMapType and DynamicBoneConfig from other. The displacement
        /// maps join only when both sides are set; for example, a null DMapThin with other "b"
        /// gives "b". Materials are merged with other's list first and then cut to other's length,
        /// so other with no materials yields an empty list.
        /// </summary>
        public ArcSkin Combine(ArcSkin other) => 
            new ArcSkin { 
                Name = this.Name,
                Guid = this.Guid.AppendWithSeparator(other.Guid),
                DMapType = other.DMapType,
                DMapThin = (this.DMapThin == null) ? other.DMapThin : ((other.DMapThin == null) ? this.DMapThin : this.DMapThin.AppendWithSeparator(other.DMapThin)),
                DMapFat = (this.DMapFat == null) ? other.DMapFat : ((other.DMapFat == null) ? this.DMapFat : this.DMapFat.AppendWithSeparator(other.DMapFat)),
                DynamicBoneConfig = other.DynamicBoneConfig,
                MaterialList = (from t in ((other.MaterialList ?? new ArcSkinMaterial[0]).CombineSame<ArcSkinMaterial>(this.MaterialList)) select t).Take<ArcSkinMaterial>((other.MaterialList ?? new ArcSkinMaterial[0]).Length).ToArray<ArcSkinMaterial>()
            };

        /// <summary>
        /// Copies every field and merges duplicate entries within this skin's own material list. A
        /// null list becomes an empty array.
        /// </summary>
        public ArcSkin CombineSelf() => 
            new ArcSkin { 
                Name = this.Name,
                Guid = this.Guid,
                DMapType = this.DMapType,
                DMapThin = this.DMapThin,
                DMapFat = this.DMapFat,
                DynamicBoneConfig = this.DynamicBoneConfig,
                MaterialList = (this.MaterialList ?? new ArcSkinMaterial[0]).CombineSame<ArcSkinMaterial>().ToArray<ArcSkinMaterial>()
            };

        /// <summary>
        /// For skins, appending is the same operation as combining.
        /// </summary>
        public ArcSkin Append(ArcSkin other) => 
            this.Combine(other);
    }

    [Serializable]
    public class ArcSkinPart : NameableConfig<ArcSkinPart>, ICombineableConfig<ArcSkinPart>, IAppendableConfig<ArcSkinPart>
    {
        [XmlAttribute(AttributeName="PartName")]
        public override string Name { get; set; }

        [XmlAttribute(AttributeName="Index")]
        public int Index;

        [XmlArrayItem(ElementName="Skin"), XmlArray(ElementName="SkinOptionList")]
        public ArcSkin[] SkinOptionList;

        /// <summary>
        /// Name and Index come from this. The option lists merge through CombineSame, with
        /// this.SkinOptionList used as-is, without the null guard that CombineSelf applies.
        /// </summary>
        public ArcSkinPart Combine(ArcSkinPart other) => 
            new ArcSkinPart { 
                Name = this.Name,
                Index = this.Index,
                SkinOptionList = this.SkinOptionList.CombineSame<ArcSkin>(other.SkinOptionList).ToArray<ArcSkin>()
            };

        /// <summary>
        /// Like Combine, but the skin lists join through AppendSame instead of CombineSame.
        /// </summary>
        public ArcSkinPart Append(ArcSkinPart other) => 
            new ArcSkinPart { 
                Name = this.Name,
                Index = this.Index,
                SkinOptionList = this.SkinOptionList.AppendSame<ArcSkin>(other.SkinOptionList).ToArray<ArcSkin>()
            };

        /// <summary>
        /// Merges duplicates within the part's own skin options, and treats a null list as empty.
        /// </summary>
        public ArcSkinPart CombineSelf() => 
            new ArcSkinPart { 
                Name = this.Name,
                Index = this.Index,
                SkinOptionList = (this.SkinOptionList ?? new ArcSkin[0]).CombineSame<ArcSkin>().ToArray<ArcSkin>()
            };
    }

    [Serializable]
    public class SlotCategory : NameableConfig<SlotCategory>, ICombineableConfig<SlotCategory>
    {
        /// <summary>
        /// This field is not serialized. Combine does not carry it over, so a combined category
        /// always has a null config.
        /// </summary>
        [XmlIgnore]
        public SlotItemConfig config;
        [XmlAttribute(AttributeName="Name")]
        public override string Name { get; set; }

        [Guid]
        [XmlAttribute(AttributeName="Guid")]
        public string Guid;

        /// <summary>
        /// Keeps this Name and joins both Guid strings.
        /// </summary>
        public SlotCategory Combine(SlotCategory other) => 
            new SlotCategory { 
                Name = this.Name,
                Guid = this.Guid.AppendWithSeparator(other.Guid)
            };

        /// <summary>
        /// Returns the same instance, not a copy, so changes to the result also change the
        /// original.
        /// </summary>
        public SlotCategory CombineSelf() => 
            this;
    }

    [Serializable]
    public class SlotPartResourceConfig : NameableConfig<SlotPartResourceConfig>, ICombineableConfig<SlotPartResourceConfig>, IAppendableConfig<SlotPartResourceConfig>
    {
        [XmlAttribute(AttributeName="Name")]
        public override string Name { get; set; }

        [XmlArrayItem(ElementName="SlotCategoryConfig"), XmlArray(ElementName="SlotCategoryResourceConfig")]
        public SlotCategory[] slotCategory;

        /// <summary>
        /// A null local list is treated as empty. other.slotCategory is passed to CombineSame
        /// unchanged.
        /// </summary>
        public SlotPartResourceConfig Combine(SlotPartResourceConfig other) => 
            new SlotPartResourceConfig { 
                Name = this.Name,
                slotCategory = (this.slotCategory ?? new SlotCategory[0]).CombineSame<SlotCategory>(other.slotCategory).ToArray<SlotCategory>()
            };

        /// <summary>
        /// For slot parts, appending is the same operation as combining.
        /// </summary>
        public SlotPartResourceConfig Append(SlotPartResourceConfig other) => 
            this.Combine(other);

        public SlotPartResourceConfig CombineSelf() => 
            new SlotPartResourceConfig { 
                Name = this.Name,
                slotCategory = (this.slotCategory ?? new SlotCategory[0]).CombineSame<SlotCategory>().ToArray<SlotCategory>()
            };
    }

    public class DecalPartResourceConfig : NameableConfig<DecalPartResourceConfig>, ICombineableConfig<DecalPartResourceConfig>, IAppendableConfig<DecalPartResourceConfig>
    {
        [XmlArrayItem(ElementName="DecalResource"), XmlArray(ElementName="DecalResourceList")]
        public DecalResourceConfig[] decalResourceList;
        [XmlAttribute(AttributeName="PartName")]
        public override string Name { get; set; }

        /// <summary>
        /// Merges the decal lists through CombineSame and keeps this Name. A null local list counts
        /// as empty.
        /// </summary>
        public DecalPartResourceConfig Combine(DecalPartResourceConfig other) => 
            new DecalPartResourceConfig { 
                Name = this.Name,
                decalResourceList = (this.decalResourceList ?? new DecalResourceConfig[0]).CombineSame<DecalResourceConfig>(other.decalResourceList).ToArray<DecalResourceConfig>()
            };

        /// <summary>
        /// Joins the decal lists through AppendSame rather than merging them with CombineSame.
        /// </summary>
        public DecalPartResourceConfig Append(DecalPartResourceConfig other) => 
            new DecalPartResourceConfig { 
                Name = this.Name,
                decalResourceList = (this.decalResourceList ?? new DecalResourceConfig[0]).AppendSame<DecalResourceConfig>(other.decalResourceList).ToArray<DecalResourceConfig>()
            };

        /// <summary>
        /// Merges duplicates within this part's own decal list, and treats a null list as empty.
        /// </summary>
        public DecalPartResourceConfig CombineSelf() => 
            new DecalPartResourceConfig { 
                Name = this.Name,
                decalResourceList = (this.decalResourceList ?? new DecalResourceConfig[0]).CombineSame<DecalResourceConfig>().ToArray<DecalResourceConfig>()
            };
    }

    public class ReplaceableTextureProperty
    {
        /// <summary>
        /// All three fields are read from XML attributes of the same name.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name;
        [XmlAttribute("MaterialName")]
        public string MaterialName;
        [XmlAttribute("TexturePropertyName")]
        public string TexturePropertyName;
    }
}

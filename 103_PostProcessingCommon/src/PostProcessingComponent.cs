/*
 * Provides the base for post-processing effects kept as Unity ScriptableObjects: serialized enable
 * and animator flags, empty virtual hooks for callbacks and rendering, and conversion of fields to
 * and from string-valued property records. Instances come from Create, which attaches the asset
 * loader that the Texture case later uses to fetch textures when reading property records.
 * Subclasses are found by short type name through a reflection map of every loaded subclass, built
 * on first use and then cached. The protected helpers GetSerializeField and SetSerialzedField
 * share one text format per kind, so subclass Serialize and Deserialize implementations can
 * round-trip values through them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace PostProcessing.Common
{
    [Serializable]
    public abstract class PostProcessingComponent : ScriptableObject, IPostProcessingComponent
    {
        /// <summary>
        /// Filled on the first read of ComponentDict and never rebuilt, so subclasses in assemblies
        /// loaded after that read are not found.
        /// </summary>
        private static Dictionary<string, Type> s_componentTypeDict;

        [SerializeField]
        private bool _isEnable = true;
        public bool IsEnable
        {
            get
            {
                return this._isEnable;
            }
            set
            {
                this._isEnable = value;
            }
        }

        [SerializeField]
        private bool _isAnimator = false;
        public bool IsAnimator
        {
            get
            {
                return this._isAnimator;
            }
            set
            {
                this._isAnimator = value;
            }
        }

        [SerializeField]
        private bool _isAnimatorEditor = false;
        public bool IsAnimatorEditor
        {
            get
            {
                return this._isAnimatorEditor;
            }
            set
            {
                this._isAnimatorEditor = value;
            }
        }

        [SerializeField]
        private bool _isRead = false;
		public bool IsReady
        {
            get
            {
                return this._isRead;
            }
            set
            {
                this._isRead = value;
            }
        }

        /// <summary>
        /// An auto-property with no [SerializeField], so Unity does not persist it; every new
        /// instance starts with false.
        /// </summary>
        public bool IsUnfold
        {
            get;
            set;
        }
        /// <summary>
        /// Unity calls OnEnable and OnDisable on a ScriptableObject, but the camera-stage hooks
        /// below run only when other code invokes them.
        /// </summary>
        public virtual void OnEnable()
        { 
        }
        public virtual void OnDisable()
        { 
        }
        public virtual void OnPreCull()
        { 
        }
        public virtual void OnPreRender()
        { 
        }
        public virtual void OnPostRender()
        { 
        }

        public virtual void SetRunTime(float time)
        { 
        }

        /// <summary>
        /// The default finishes at once and reports success before returning; a null callback is
        /// skipped. Overrides that load assets may call completeCb later.
        /// </summary>
        public virtual void Init(Action<AsyncResult> completeCb)
        {
            if (completeCb != null)
            {
                completeCb(AsyncResult.Success);
            }
        }

        /// <summary>
        /// Used only by the Texture case of SetSerialzedField; set through Create or
        /// SetAssetLoader, and when null, texture values are logged and skipped.
        /// </summary>
        protected IAssetLoader _assetLoader;
        /// <summary>
        /// The type must derive from PostProcessingComponent; otherwise the as cast gives null and
        /// the assignment on the next line throws NullReferenceException.
        /// </summary>
        public static PostProcessingComponent Create(Type type, IAssetLoader assetLoader)
        {
            PostProcessingComponent ppc = ScriptableObject.CreateInstance(type) as PostProcessingComponent;
            ppc._assetLoader = assetLoader;

            return ppc;
        }

        /// <summary>
        /// Keys are short type names without namespace, compared case-sensitively by the default
        /// comparer.
        /// </summary>
        public static Dictionary<string, Type> ComponentDict
        {
            get
            {
                Type tCom = typeof(PostProcessingComponent);
                if (s_componentTypeDict == null)
                {
                    var dict = new Dictionary<string, Type>();
                    var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach (var item in assemblies)
                    {
                        Type[] types;
                        try
                        {
                            // On ReflectionTypeLoadException, e.Types holds the types that did
                            // load and null for the rest; the null check below skips those
                            // entries.
                            types = item.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = e.Types;
                        }
                        foreach (var type in types)
                        {
                            // IsSubclassOf excludes PostProcessingComponent itself but includes
                            // abstract subclasses, so a name may map to a type CreateInstance
                            // cannot build.
                            if (type != null && type.IsSubclassOf(tCom))
                            {
                                // When two subclasses share a short name in different namespaces
                                // or assemblies, the first one found is kept.
                                if (!dict.ContainsKey(type.Name))
                                {
                                    dict.Add(type.Name, type);
                                }
                            }
                        }
                    }
                    // The field is assigned only after every assembly is scanned; if the scan
                    // throws anything else, it stays null and the next read scans again.
                    s_componentTypeDict = dict;
                }
                return s_componentTypeDict;
            }
        }

        /// <summary>
        /// Returns null for names not in the map, such as a misspelled name or a type loaded after
        /// the map was built.
        /// </summary>
        public static Type GetComponentType(string typeName)
        {
            if (ComponentDict.ContainsKey(typeName))
            {
                return ComponentDict[typeName];
            }
            return null;
        }

        public abstract PostProcessingFilterData Serialize();

        public abstract void Deserialize(PostProcessingFilterData filterData);

        public void SetAssetLoader(IAssetLoader assetLoader)
        {
            this._assetLoader = assetLoader;
        }

        public virtual void Update()
        {
        }

        public virtual void RenderImage(RenderTexture sourceTexture, RenderTexture destTexture, Camera camera)
        {
        }

        /// <summary>
        /// Type.GetFields() with no flags returns only public fields, inherited and static ones
        /// included, so private [SerializeField] fields such as _isEnable are not listed.
        /// </summary>
        public virtual List<FieldProxy> GetProperties()
        {
            Type type = this.GetType();
            List<FieldProxy> fieldProperties = new List<FieldProxy>();
            FieldInfo[] fieldInfos = type.GetFields();
            foreach (var fieldInfo in fieldInfos)
            {
                fieldProperties.Add(new FieldProxy(this, fieldInfo));
            }

            return fieldProperties;
        }

        /// <summary>
        /// The property name is prefix plus field name, e.g. prefix "bloom." and field intensity
        /// give "bloom.intensity". Field types are matched exactly, so unlisted types,
        /// RenderTexture among them, return null.
        /// </summary>
        protected FilterPropertyData GetSerializeField(FieldInfo fieldInfo, object target, string prefix = "")
        {
            // Only the texture's name is stored, or an empty string when the field is unassigned;
            // SetSerialzedField reloads it by that name.
            if (fieldInfo.FieldType == typeof(Texture2D) || fieldInfo.FieldType == typeof(Texture))
            {
                Texture tex = fieldInfo.GetValue(target) as Texture;
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = tex == null ? "" : tex.name, Type = FilterPropertyType.Texture };
            }
            else if (fieldInfo.FieldType == typeof(int))
            {
                // Int values use the current culture; floats, vectors and colours are written and
                // read with the invariant culture so the comma-split formats hold.
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = fieldInfo.GetValue(target).ToString(), Type = FilterPropertyType.Int };
            }
            else if (fieldInfo.FieldType == typeof(float))
            {
                // Invariant culture keeps the decimal point, e.g. 0.5f becomes "0.5" on any
                // machine locale.
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = ((float)fieldInfo.GetValue(target)).ToString(CultureInfo.InvariantCulture), Type = FilterPropertyType.Float };
            }
            else if (fieldInfo.FieldType == typeof(bool))
            {
                // Produces "True" or "False", which bool.Parse reads back.
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = fieldInfo.GetValue(target).ToString(), Type = FilterPropertyType.Bool };
            }
            else if (fieldInfo.FieldType == typeof(Vector2))
            {
                Vector2 value = (Vector2)fieldInfo.GetValue(target);
                // A Vector2 is padded with zeros to four parts, e.g. (1.5, 2) becomes "1.5,2,0,0",
                // so every vector shares the one format the Vector case splits.
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", value.x, value.y, 0, 0), Type = FilterPropertyType.Vector };
            }
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                Vector3 value = (Vector3)fieldInfo.GetValue(target);
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", value.x, value.y, value.z, 0), Type = FilterPropertyType.Vector };
            }
            else if (fieldInfo.FieldType == typeof(Vector4))
            {
                Vector4 value = (Vector4)fieldInfo.GetValue(target);
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", value.x, value.y, value.z, value.w), Type = FilterPropertyType.Vector };
            }
            else if (fieldInfo.FieldType == typeof(Color))
            {
                Color value = (Color)fieldInfo.GetValue(target);
                // Stored as "r,g,b,a", e.g. opaque red becomes "1,0,0,1".
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", value.r, value.g, value.b, value.a), Type = FilterPropertyType.Color };
            }
            else if (fieldInfo.FieldType.IsEnum)
            {
                // The member name is stored; a value with no named member gives its number as
                // text, which Enum.Parse also accepts.
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = fieldInfo.GetValue(target).ToString(), Type = FilterPropertyType.Enum };
            }
            else if (fieldInfo.FieldType == typeof(Gradient))
            {
                object value = fieldInfo.GetValue(target);
                // The gradient is written as XML, then base64-encoded so the text fits one
                // property value; a null gradient becomes an empty string.
                return new FilterPropertyData { PropertyName = string.Format("{0}{1}", prefix, fieldInfo.Name), Value = value == null ? "" : Base64Utils.EncodeBase64(XmlUtils.ToXml(value)), Type = FilterPropertyType.Object };
            }

            return null;
        }

        /// <summary>
        /// Dispatches on the record's stored type, not the field's type; if they disagree, SetValue
        /// throws ArgumentException, and malformed text makes the Parse calls throw
        /// FormatException.
        /// </summary>
        protected void SetSerialzedField(FieldInfo fieldInfo, FilterPropertyData propertyData, object target)
        {
            FilterPropertyType propertyType = propertyData.Type;
            switch (propertyType)
            {
                case FilterPropertyType.Int:
                    // Parsed with the current culture, matching how GetSerializeField writes ints.
                    fieldInfo.SetValue(target, int.Parse(propertyData.Value));
                    break;
                case FilterPropertyType.Float:
                    fieldInfo.SetValue(target, float.Parse(propertyData.Value, CultureInfo.InvariantCulture));
                    break;
                case FilterPropertyType.Bool:
                    fieldInfo.SetValue(target, bool.Parse(propertyData.Value));
                    break;
                case FilterPropertyType.Vector:
                    {
                        // At least four comma-separated parts are needed; fewer makes values[3]
                        // throw IndexOutOfRangeException.
                        string[] values = propertyData.Value.Split(',');
                        Vector4 vec = new Vector4(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture), float.Parse(values[3], CultureInfo.InvariantCulture));
                        object fieldValue = null;
                        // Extra parts are dropped to fit the field, e.g. "1.5,2,0,0" into a
                        // Vector2 gives (1.5, 2); any other field type receives the full Vector4.
                        if (fieldInfo.FieldType == typeof(Vector2))
                        {
                            fieldValue = new Vector2(vec.x, vec.y);
                        }
                        else if (fieldInfo.FieldType == typeof(Vector3))
                        {
                            fieldValue = new Vector3(vec.x, vec.y, vec.z);
                        }
                        else
                        {
                            fieldValue = vec;
                        }
                        fieldInfo.SetValue(target, fieldValue);
                    }
                    break;
                case FilterPropertyType.Color:
                    {
                        string[] values = propertyData.Value.Split(',');
                        fieldInfo.SetValue(target, new Color(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture), float.Parse(values[3], CultureInfo.InvariantCulture)));
                    }
                    break;
                case FilterPropertyType.Texture:
                    {
                        // An empty name leaves the field's current texture as it is rather than
                        // clearing it.
                        if (!string.IsNullOrEmpty(propertyData.Value))
                        {
                            if (this._assetLoader != null)
                            {
                                // The field is set inside the callback, which may run after this
                                // method returns, depending on the loader.
                                this._assetLoader.LoadTexture(propertyData.Value
                                    , (x) =>
                                    {
                                        fieldInfo.SetValue(target, x);
                                    }
                                    , null
                                );
                            }
                            else
                            {
                                Debug.Log("AssetLoader is Null");
                            }
                        }
                    }
                    break;
                case FilterPropertyType.Enum:
                    // Enum.Parse without an ignoreCase argument is case-sensitive, so the name
                    // must match as written.
                    fieldInfo.SetValue(target, Enum.Parse(fieldInfo.FieldType, propertyData.Value));
                    break;
                case FilterPropertyType.Object:
                    {
                        if (string.IsNullOrEmpty(propertyData.Value))
                        {
                            // An empty value gives a fresh instance from the parameterless
                            // constructor, e.g. a default Gradient, rather than null.
                            fieldInfo.SetValue(target, Activator.CreateInstance(fieldInfo.FieldType));
                        }
                        else
                        {
                            fieldInfo.SetValue(target, XmlUtils.LoadFromXml(fieldInfo.FieldType, Base64Utils.DecodeBase64(propertyData.Value)));
                        }
                    }
                    break;
                // Record types with no case here leave the field unchanged.
                default:
                    break;
            }
        }
    }
}

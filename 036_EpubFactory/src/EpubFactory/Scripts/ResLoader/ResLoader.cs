/*
 * Finds every loaded BaseBuilder subclass by reflection and maps each ResType to the builder class
 * marked with that type. Init must run before any GetRes call, since with an empty map GetRes
 * reports null at once. Each request creates a new builder instance, URL-decodes the reference and
 * casts the builder's result to the requested type, giving null when the types don't match.
 */
using System;
using System.Collections.Generic;
using AssemblyManager;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using RecordPlayer;
using Tomato;
using UIBook;
using UnityEngine;

namespace EpubFactory.Scripts.ResLoader {
    public class ResLoader
    {
        public enum ResType
        {
            NONE,
            IMAGE,
            AUDIO,
            VIDEO,
            MODEL,
			ANIMAL,
            AVATAR,
            PAGE,
        }

        private static ResLoader mInstance;

        private bool mInited;

        /// <summary>
        /// Candidate builder types gathered from all assemblies, before filtering by attribute.
        /// </summary>
        private List<Type> mLstBuilders = new List<Type>();

        private Dictionary<ResType, Type> mDicBuilders = new Dictionary<ResType, Type>();

        public static ResLoader GetInstance() {
            if(mInstance == null) {
                mInstance = new ResLoader();
            }
            return mInstance;
        }
        public void Init() {
            // Repeated calls are ignored, so the assemblies are scanned only once.
            if(mInited) {
                return;
            }
            mInited = true;
            GetBuilder();
            FilterBuilder();
        }


        private void GetBuilder()
        {
            AssemblyMgr.Instance.AddAssembly(new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies()));
            AssemblyMgr.Instance.AddFilterType(typeof(BaseBuilder));
            List<Type> lstClassTypes = AssemblyMgr.Instance.GetClassTypeList<BaseBuilder>();
            if (lstClassTypes == null)
            {
                return;
            }
            mLstBuilders.AddRange(lstClassTypes);
        }

        private void FilterBuilder()
        {
            // A null or non-builder type ends the loop, leaving the types after it unregistered.
            foreach (Type CurrentType in mLstBuilders)
            {
                if (CurrentType == null)
                {
                    Debug.Log("FilterBuilder error: Type is wrong!");
                    return;
                }

                if (!typeof(BaseBuilder).IsAssignableFrom(CurrentType))
                    {
                        Debug.Log("FilterBuilder error: Type is wrong!");
                    return;
                }

                // Only an exact ResTypeAttribute counts; when two classes carry the same type, the
                // later one in the list replaces the earlier.
                object resTypeObj = CurrentType.GetCustomAttributes(true).FirstOrDefault((theAttribute) => { return theAttribute.GetType() == typeof(ResTypeAttribute); });

                if (resTypeObj != null)
                {
                    ResType resType = ((ResTypeAttribute)resTypeObj).Type;
                    mDicBuilders[resType] = CurrentType;
                }
            }
        }

        private BaseBuilder InitBuilder(ResType resType)
        {
            if (mDicBuilders.ContainsKey(resType))
            {
                // Needs a public parameterless constructor on the builder class.
                return Activator.CreateInstance(mDicBuilders[resType]) as BaseBuilder;
            }
            return null;
        }

        public void GetImage(string param, Action<Texture2D> finish)
        {
            GetRes(param, ResType.IMAGE, finish);
        }

        public void GetRes<T>(string param, ResType type, Action<T> finish) where T : class
        {
            BaseBuilder builder = InitBuilder(type);
            if(builder == null) {
                if (finish != null) {
                    finish(null);
                }
                return;
            }
            // Decodes escapes before the builder classifies the reference, e.g. "My%20Clip.mp4"
            // becomes "My Clip.mp4".
            param = HttpUtility.UrlDecode(param, Encoding.UTF8);
            builder.GetRes(param, delegate(object obj) {
                if(finish != null) {
                    finish(obj as T);
                }
            });
        }
    }
}

/*
 * Turns one element-data tree from an EPUB page into Unity element objects and keeps track of the
 * objects it has made. CreateElementByData flattens the tree in pre-order into models, and cuts
 * DIV markup into filler paragraph models around the DIV's children. CreateElementObject then
 * groups the flat list so each text model takes in the non-text models that follow it, up to the
 * next text model. Prefabs are instantiated by reflection on each element class. Adjust links the
 * created objects to their parents by GUID, and ElementInit calls Init last. The model lists and
 * GUID map are rebuilt on each call, while the object list lasts until Clear.
 */
using EpubBase.Scripts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EpubFactory;
using EpubFactory.Scripts.ElementObject;
using eWord.Scripts.EpubBase.Scripts;
using UnityEngine;

namespace ElementObjectManager
{
    public class ElementObjectMgr
    {
        /// <summary>
        /// Destroys the GameObject of every tracked element and empties the list. The model lists,
        /// the GUID map and the prefab and field caches are left as they are, so cached prefabs
        /// stay loaded.
        /// </summary>
        public void Clear()
        {
            foreach (var item in mLstElementObj)
            {
                GameObject.Destroy(item.gameObject);
            }
            mLstElementObj.Clear();
        }

        /// <summary>
        /// An index outside the list is ignored. AddElementObject never stores the same element
        /// twice, so Remove drops exactly the entry at this index.
        /// </summary>
        public void RemoveElementObjectByIndex(int index)
        {
            if (index < 0 || index >= mLstElementObj.Count)
                return;
            var element = mLstElementObj[index];
            GameObject.Destroy(element.gameObject);
            mLstElementObj.Remove(element);
        }

        public int GetElementAmount()
        {
            return mLstElementObj.Count;
        }

        /// <summary>
        /// Returns null rather than throwing for an index outside 0 to count-1.
        /// </summary>
        public ElementBase GetElementObjectByIndex(int index)
        {
            if (index < 0 || index >= mLstElementObj.Count)
                return null;

            return mLstElementObj[index];
        }

        /// <summary>
        /// Refuses an element that is already in the list and reports false, so the list holds each
        /// element once. CreateElementBase relies on this when it adds every new object.
        /// </summary>
        public bool AddElementObject(ElementBase obj)
        {
            if (mLstElementObj.Contains(obj))
                return false;

            mLstElementObj.Add(obj);
            return true;
        }

        /// <summary>
        /// Returns the first object in the manager's list, or null for null data or when nothing
        /// was created. The four steps must run in this order: models must exist before objects,
        /// objects must be registered by GUID before Adjust can link them, and Init runs only after
        /// parents and children are set. The object list is not reset here, so index 0 and the Init
        /// pass also cover objects kept from earlier calls until Clear.
        /// </summary>
        public ElementBase CreateElementByData(IElementData data, Transform transform = null, Action<ElementBase> oneByOne = null)
        {
            if (data == null)
            {
                return null;
            }
            mLstElementData.Clear();
            mLstTextElementData.Clear();
            mDicElementInfo.Clear();
            RecursiveSolution(data);
            CreateElementObject(transform);
            Adjust();
            ElementInit();
            if (mLstElementObj.Count > 0)
            {
                return mLstElementObj[0];
            }
            return null;
        }

        /// <summary>
        /// Skips entries that compare equal to null; with Unity's equality this includes elements
        /// whose GameObject has been destroyed.
        /// </summary>
        private void ElementInit()
        {
            for (int i = 0; i < mLstElementObj.Count; i++)
            {
                var item = mLstElementObj[i];
                if (item == null)
                    continue;

                item.Init();
            }
        }

        /// <summary>
        /// Adds a model for data before the models for its children. This makes mLstElementData a
        /// pre-order list of the whole tree, and mLstTextElementData keeps the text-type models (P,
        /// H1 to H6, LI) in the same order. Styles come from the text style manager, keyed by the
        /// element's tag.
        /// </summary>
        private void RecursiveSolution(IElementData data)
        {
            if (data == null)
                return;

            ElementModel newElementModel = new ElementModel(data);
            var dicStyle = EpubFactory.Scripts.TextStyleMgr.GetInstance().GetStyleDictionary(data.GetElementType());
            newElementModel.AddStyles(dicStyle);
            mLstElementData.Add(newElementModel);
            if (GetElementType(data.GetElementType()) == typeof(Element_Text))
            {
                mLstTextElementData.Add(newElementModel);
            }

            if (data.GetChildElement() != null)
            {
                // A DIV with markup is cut into pieces, and each stretch of its HTML between
                // consecutive children becomes a filler P model. Example: with content
                // "ab<img/>cd" and one child whose markup is "<img/>", the child is found at 2 and
                // "ab" becomes a filler. The child is then recursed, the search moves to 8, and
                // "cd" becomes a trailing filler.
                if (data.GetElementType().ToUpper() == "DIV" && !string.IsNullOrEmpty(data.GetHtmlContent()))
                {
                    string htmlContent = data.GetHtmlContent();
                    int startIndex = 0;
                    int endIndex = 0;

                    foreach (var childFileData in data.GetChildElement())
                    {
                        endIndex = htmlContent.IndexOf(childFileData.GetOiginal(), startIndex,
                            StringComparison.Ordinal);
                        // A gap becomes a filler only if the child's markup was found, the gap is
                        // not empty, and the gap is not whitespace only.
                        if (endIndex >= 0 && startIndex != endIndex &&
                                 !string.IsNullOrEmpty(htmlContent.Substring(startIndex, endIndex - startIndex)
                                    .TrimEnd()))
                        {
                            IElementData noChildElementData = CreateElement((htmlContent.Substring(startIndex, endIndex - startIndex)), data);
                            RecursiveSolution(noChildElementData);
                        }

                        // SPAN and A children get a filler P holding their own markup, so their
                        // text is laid out as a paragraph. The child is still recursed next; its
                        // tag maps to no element class, so it adds a model but no text model.
                        if (childFileData.GetElementType().ToUpper() == "SPAN" || childFileData.GetElementType().ToUpper() == "A")
                        {
                            IElementData noChildElementData = CreateElement(childFileData.GetOiginal(), data);
                            RecursiveSolution(noChildElementData);
                        }
                        RecursiveSolution(childFileData);
                        // The search goes on after this child's markup; if the child's markup was
                        // not found, the search position stays where it was.
                        if (endIndex >= 0)
                            startIndex = endIndex + childFileData.GetOiginal().Length;
                    }

                    // The DIV's markup after the last matched child becomes one more filler model.
                    if (startIndex < htmlContent.Length - 1)
                    {
                        IElementData noChildElementData = CreateElement(htmlContent.Substring(startIndex, htmlContent.Length - startIndex), data);
                        RecursiveSolution(noChildElementData);
                        return;
                    }
                }
                else
                {
                    // Any other element with children, or a DIV with empty markup, just recurses
                    // into each child in order.
                    foreach (var childData in data.GetChildElement())
                    {
                        RecursiveSolution(childData);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a synthetic P element whose HTML, original markup and text are all the given
        /// string, carrying the parent's attributes, so it is handled like any other paragraph.
        /// </summary>
        private IElementData CreateElement(string content, IElementData data)
        {
            var fillerData = new FillerData();
            fillerData.SetHtmlContent(content);
            fillerData.SetOiginal(content);
            fillerData.SetTextContent(content);
            fillerData.SetElementType("P");
            fillerData.SetAttribute(data.GetAttribuites());
            return fillerData;
        }

        //重新调整ElementData的父子关系
        private void Adjust()
        {
            // A model is linked only when its own GUID and its parent GUID both map to objects
            // created in this call. Otherwise it is skipped, and its object gets no parent here.
            for (int i = 0; i < mLstElementData.Count; i++)
            {
                ElementModel elementModel = mLstElementData[i];
                if (elementModel != null && !string.IsNullOrEmpty(elementModel.mParentGuid) && !string.IsNullOrEmpty(elementModel.mGuid))
                {
                    if (mDicElementInfo.ContainsKey(elementModel.mGuid) && mDicElementInfo.ContainsKey(elementModel.mParentGuid))
                    {
                        ElementBase childObj = mDicElementInfo[elementModel.mGuid];
                        ElementBase parent = mDicElementInfo[elementModel.mParentGuid];

                        if (childObj == null)
                            continue;

                        childObj.Parent = parent;

                        if (parent == null)
                            continue;

                        // Children are appended in the order their models appear in the flattened
                        // list.
                        parent.mLstChildren.Add(childObj);
                    }
                }
            }
        }


        private void CreateElementObject(Transform transfrom = null)
        {
            // Splits the flat model list into groups, each led by a text model. Example: for
            // models [DIV, P1, IMG, SPAN, P2, AUDIO] with text models [P1, P2], DIV comes before
            // the first text model and is created alone. P1 gets the range [IMG, SPAN] (indices 2
            // to 3, stopping at P2 at 4), and P2, the last text model, gets [AUDIO] up to the end
            // of the list.
            int index = 0;
            int nextTextIndex = 0;
            // With no text models at all, every model is created on its own with no range.
            if (mLstElementData.Count > 0 && mLstTextElementData.Count == 0)
            {
                foreach (var item in mLstElementData)
                {
                    CreateElementBase(item, null, transfrom);
                }
            }

            if (mLstTextElementData.Count > 0)
            {
                ElementModel textFirst = mLstTextElementData[0];
                index = mLstElementData.IndexOf(textFirst);
                // Models ahead of the first text model belong to no group and are created on their
                // own.
                if (index >= 1)
                {
                    foreach (var item in mLstElementData.GetRange(0, index))
                    {
                        CreateElementBase(item, null, transfrom);
                    }
                }
            }

            for (int j = 0; j < mLstTextElementData.Count; j++)
            {
                ElementModel textItem = mLstTextElementData[j];
                if (textItem != null)
                {
                    List<ElementModel> lstRange = null;
                    index = mLstElementData.IndexOf(textItem);
                    if (GetNextTextIndex(j, out nextTextIndex))
                    {
                        // Adjacent text models leave lstRange null, so the text element takes its
                        // plain text content.
                        if (nextTextIndex > index + 1)
                        {
                            lstRange = mLstElementData.GetRange(index + 1, nextTextIndex - index - 1);
                        }
                    }
                    CreateElementBase(textItem, lstRange, transfrom);
                }
            }
        }

        /// <summary>
        /// Does nothing for a tag with no element class or when the prefab could not be
        /// instantiated. A repeated GUID overwrites its map entry. The object joins the list before
        /// SetContent, so it comes before any objects GetTextConvert creates for its range.
        /// </summary>
        private void CreateElementBase(ElementModel data, List<ElementModel> lstRange, Transform transfrom)
        {
            var type = GetElementType(data.mType);
            ElementBase elementBase = null;
            if (type != null)
            {
                elementBase = GetElementBase(type, data.mDicAttributes, transfrom);
                if (elementBase == null)
                    return;

                elementBase.GUID = data.mGuid;
                mDicElementInfo[elementBase.GUID] = elementBase;
                AddElementObject(elementBase);
                elementBase.Type = data.mType;
                elementBase.SetAttribute(data.mDicAttributes);
                elementBase.SetStyle(data.GetStyles());


                // Without a range the element shows its plain text. With a range it shows its HTML
                // after the range's markup has been replaced or removed.
                if (lstRange == null || lstRange.Count == 0)
                {
                    elementBase.SetContent(data.mTextContent);
                }
                else
                {
                    elementBase.SetContent(GetTextConvert(lstRange, data.mHtmlContent, transfrom));
                }

            }
        }

        /// <summary>
        /// Walks the range in order and replaces the first remaining occurrence of each model's
        /// original markup. Untyped models and IMG/IMAGE models are inlined as their converted
        /// text. Every other typed model has its markup replaced by an empty string and is created
        /// as a separate object. If the markup is not found, or ConvertText returns null so the
        /// replace is refused, the model is created as an object instead; for an untyped model this
        /// does nothing.
        /// </summary>
        private string GetTextConvert(List<ElementModel> lstData, string htmlContent, Transform transfrom)
        {
            // Null or empty HTML yields null content.
            if (string.IsNullOrEmpty(htmlContent))
                return null;

            if (lstData == null || lstData.Count == 0)
                return htmlContent;

            var result = htmlContent;
            foreach (var item in lstData)
            {
                if (item == null)
                    continue;

                string convertContent = string.Empty;
                var type = GetElementType(item.mType);
                if (type == null || item.mType == "IMG" || item.mType == "IMAGE")
                {
                    convertContent = item.ConvertText();
                }

                if (ReplaceFirst(result, item.mOiginal, convertContent, out result))
                {
                    if (type != null)
                    {
                        if (item.mType != "IMG" && item.mType != "IMAGE")
                        {
                            CreateElementBase(item, null, transfrom);
                        }

                    }

                }
                else
                {
                    CreateElementBase(item, null, transfrom);
                }
            }

            return result;
        }


        /// <summary>
        /// Ordinal replace of the first match only; on any failure newContent is the input
        /// unchanged. Example: content "a&lt;x&gt;b&lt;x&gt;" with oldValue "&lt;x&gt;" and
        /// newValue "" gives "ab&lt;x&gt;". An empty newValue deletes the match, while a null one
        /// is refused.
        /// </summary>
        private bool ReplaceFirst(string content, string oldValue, string newValue, out string newContent)
        {
            newContent = content;

            if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(oldValue) || newValue == null)
                return false;

            int index = content.IndexOf(oldValue, StringComparison.Ordinal);
            if (index == -1)
                return false;

            content = content.Remove(index, oldValue.Length);
            newContent = content.Insert(index, newValue);

            return true;
        }

        /// <summary>
        /// Finds where the group led by text model index ends in mLstElementData: at the position
        /// of the next text model, or at the list's Count for the last one, so GetRange runs to the
        /// end. Returns false when index is past the text list or the next text model is null or
        /// absent from the flat list.
        /// </summary>
        private bool GetNextTextIndex(int index, out int nextIndex)
        {
            nextIndex = -1;
            if (mLstElementData == null || mLstTextElementData == null || mLstTextElementData.Count < index + 1)
                return false;

            if (mLstTextElementData.Count == index + 1)
            {
                nextIndex = mLstElementData.Count;
                return true;
            }

            ElementModel nextTextModel = mLstTextElementData[index + 1];
            if (nextTextModel == null || !mLstElementData.Contains(nextTextModel))
                return false;

            nextIndex = mLstElementData.IndexOf(nextTextModel);
            return true;
        }

        /// <summary>
        /// Case-insensitive map from tag to element class, in which paragraphs, headings and list
        /// items all become text elements. Unknown tags are logged and give null, which callers
        /// treat as creating no object.
        /// </summary>
        private Type GetElementType(string type)
        {
            switch (type.ToUpper())
            {
                case "P":
                case "H1":
                case "H2":
                case "H3":
                case "H4":
                case "H5":
                case "H6":
                case "LI":
                    return typeof(Element_Text);
                case "MODEL":
                    return typeof(Element_3DModel);
                case "AUDIO":
                    return typeof(Element_Audio);
                case "VIDEO":
                    return typeof(Element_Video);
                case "IMAGE":
                    return typeof(Element_Image);
                case "IMG":
                    return typeof(Element_Img);
                default:
                    break;
            }
            Debug.Log("ElementType is missing:" + type);
            return null;
        }

        /// <summary>
        /// Instantiates the prefab for the type and fills its tagged fields from the attributes.
        /// SetAttributes ignores a null result.
        /// </summary>
        private ElementBase GetElementBase(Type type, Dictionary<string, string> attributes, Transform transfrom = null)
        {
            var result = CreateElementBase(type, transfrom);
            SetAttributes(result, attributes);
            return result;
        }

        /// <summary>
        /// ElementAttribute fields per full type name, filled by GetAttributeFields.
        /// </summary>
        Dictionary<string, List<FieldInfo>> mDicFieldInfo = new Dictionary<string, List<FieldInfo>>();

        /// <summary>
        /// Loaded prefabs keyed by resource path. Only successful loads are stored, so a failed
        /// path is loaded again on each request.
        /// </summary>
        private Dictionary<string, GameObject> mDicPrefab = new Dictionary<string, GameObject>();

        /// <summary>
        /// Element objects held by the manager; Clear and RemoveElementObjectByIndex destroy their
        /// GameObjects.
        /// </summary>
        private List<ElementBase> mLstElementObj = new List<ElementBase>();

        /// <summary>
        /// GUID to created object for the current build, used by Adjust and reset at the start of
        /// each CreateElementByData.
        /// </summary>
        private Dictionary<string, ElementBase> mDicElementInfo = new Dictionary<string, ElementBase>();

        /// <summary>
        /// Pre-order models of the current tree, including filler paragraphs.
        /// </summary>
        private List<ElementModel> mLstElementData = new List<ElementModel>();

        /// <summary>
        /// The text-type models of mLstElementData in the same order; each leads a group in
        /// CreateElementObject.
        /// </summary>
        private List<ElementModel> mLstTextElementData = new List<ElementModel>();

        /// <summary>
        /// Needs an ElementBase subclass with an ElementPrefab attribute whose non-empty path
        /// Resources.Load can find; otherwise it logs and returns null. A type without the
        /// attribute returns null with no log.
        /// </summary>
        private ElementBase CreateElementBase(Type type, Transform transfrom = null)
        {
            if (type == null)
            {
                Debug.Log("CreateElementBase error: Type is wrong!");
                return null;
            }

            if (!typeof(ElementBase).IsAssignableFrom(type))
            {
                Debug.Log("CreateElementBase error: Type is wrong!");
                return null;
            }

            ElementBase result = null;

            var elementPrefabAttri = type.GetCustomAttributes(true).FirstOrDefault((theAttribute) => theAttribute.GetType() == typeof(ElementPrefabAttribute));
            if (elementPrefabAttri != null)
            {
                string prefabPath = string.Empty;
                GameObject prefabGo = null;
                GameObject goObject = null;
                if (elementPrefabAttri is ElementPrefabAttribute)
                {
                    prefabPath = (elementPrefabAttri as ElementPrefabAttribute).Path;
                    if (string.IsNullOrEmpty(prefabPath))
                    {
                        Debug.Log("CreateElementBase error: ElementPrefab is wrong!");
                        return null;
                    }

                    if (mDicPrefab.ContainsKey(prefabPath))
                    {
                        prefabGo = mDicPrefab[prefabPath];
                    }
                    else
                    {
                        prefabGo = Resources.Load<GameObject>(prefabPath);
                    }

                    if (prefabGo == null)
                    {
                        Debug.Log("CreateElementBase error: ElementPrefab is wrong!");
                        return null;
                    }


                    mDicPrefab[prefabPath] = prefabGo;

                    // Unity's bool conversion treats a destroyed transform as absent, and the copy
                    // is then created at the scene root.
                    if (transfrom)
                    {
                        goObject = GameObject.Instantiate(prefabGo, transfrom);
                    }
                    else
                    {
                        goObject = GameObject.Instantiate(prefabGo);
                    }
                }
                else
                {
                    Debug.Log("CreateElementBase error: ElementPrefab is wrong!");
                    return null;
                }


                // An ElementBase already on the prefab is used as is. The requested type is added
                // only when the prefab has none, so the result can be another ElementBase class
                // that the prefab carries.
                if (goObject)
                {
                    result = goObject.GetComponent<ElementBase>();
                    if (result == null)
                    {
                        result = goObject.AddComponent(type) as ElementBase;
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Copies each attribute value onto the field whose ElementAttribute name matches the key,
        /// leaving unmatched keys and fields alone. Values are assigned as strings, so a tagged
        /// field must accept a string for FieldInfo.SetValue to succeed.
        /// </summary>
        private void SetAttributes(ElementBase elementBase, Dictionary<string, string> attributes)
        {
            if (elementBase == null)
                return;

            if (attributes == null || attributes.Count == 0)
                return;

            var fields = GetAttributeFields(elementBase.GetType());
            for (int i = 0; i < fields.Count; i++)
            {
                var field = fields[i];
                var attribute = System.Attribute.GetCustomAttribute(field, typeof(ElementAttribute)) as ElementAttribute;
                if (attribute == null)
                    continue;

                if (attributes.ContainsKey(attribute.AttrName))
                {
                    field.SetValue(elementBase, attributes[attribute.AttrName]);
                }
            }

        }

        /// <summary>
        /// Returns the public and non-public instance fields marked with ElementAttribute, cached
        /// by full type name so reflection runs once per type. With these binding flags, private
        /// fields declared in base classes are not returned. Returns null for a null type.
        /// </summary>
        public List<FieldInfo> GetAttributeFields(Type type)
        {
            if (type == null || string.IsNullOrEmpty(type.FullName))
                return null;


            if (mDicFieldInfo.ContainsKey(type.FullName))
            {
                return mDicFieldInfo[type.FullName];
            }

            var lstResult = new List<FieldInfo>();


            var lstAll = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => IsAttribute(f)).ToList();
            for (int i = 0; i < lstAll.Count; i++)
            {
                lstResult.Add(lstAll[i]);
            }

            mDicFieldInfo[type.FullName] = lstResult;

            return lstResult;
        }


        private bool IsAttribute(MemberInfo field)
        {
            return field.IsDefined(typeof(ElementAttribute), true);
        }

    }
}

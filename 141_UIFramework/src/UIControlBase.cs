/*
 * Keeps one UI element's saved description, a UIControlData, and wraps it in Unity-typed accessors
 * plus a tree of child wrappers. Each property converts between Unity Vector2/Vector3 and the
 * JsonVector2/JsonVector3 fields on the data, and falls back to a default when no data is
 * attached. ReadData loads a JSON file, chooses the data class from its stored dataType, parses
 * it, and then rebuilds child wrappers from each child's stored type. SaveData writes the data
 * back out. Each Set* method copies a Unity layout component into the data, and the matching Get*
 * method adds or reuses that component on a GameObject and applies the stored values, so a Set on
 * one object followed by a Get on another copies the layout.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System;

namespace UIFramework
{
    /// <summary>
    /// The wrapper list children runs alongside ControlData.children, which is the part written to
    /// JSON. RefreshData in UIControlBaseComponent adds a child to both lists together, while
    /// CreateChildren fills only the wrapper list from data that already exists.
    /// </summary>
    public class UIControlBase
    {

        /// <summary>
        /// Holds everything this class saves. While it is null, every property getter returns its
        /// default and every setter throws the value away without error.
        /// </summary>
        private UIControlData _controlData;
        public UIControlData ControlData
        {
            get { return _controlData; }
            set { _controlData = value; }
        }

        /// <summary>
        /// Reads and writes go straight through to the data's name field; with no data the getter
        /// returns an empty string and the setter does nothing.
        /// </summary>
        public string Name
        {
            get 
            {
                string value = string.Empty;
                if (_controlData != null)
                {
                    value = _controlData.name;
                }
                return value;
            }

            set 
            {
                if (_controlData != null)
                {
                    _controlData.name = value;
                }
            }
        }

        public string Content
        {
            get 
            {
                string value = string.Empty;
                if (_controlData != null)
                {
                    value = _controlData.content;
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.content = value;
                }
            }
        }

        /// <summary>
        /// Each read builds a new Vector2 from the stored JsonVector2, and each write replaces the
        /// stored JsonVector2 with a new instance instead of editing it in place. The other vector
        /// properties below follow the same pattern.
        /// </summary>
        public Vector2 OffsetMin
        {
            get
            {
                Vector2 value = Vector2.zero;
                if (_controlData != null)
                {
                    value = new Vector2(_controlData.offsetMin.x, _controlData.offsetMin.y);
                }
                return value;
            }

            set 
            {
                if (_controlData != null)
                {
                    _controlData.offsetMin = new JsonVector2(value.x, value.y);
                }
            }
        }

        public Vector2 OffsetMax
        {
            get
            {
                Vector2 value = Vector2.zero;
                if (_controlData != null)
                {
                    value = new Vector2(_controlData.offsetMax.x, _controlData.offsetMax.y);
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.offsetMax = new JsonVector2(value.x, value.y);
                }
            }
        }

        public Vector2 AnchorMin
        {
            get
            {
                Vector2 value = Vector2.zero;
                if (_controlData != null)
                {
                    value = new Vector2(_controlData.anchorMin.x, _controlData.anchorMin.y);
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.anchorMin = new JsonVector2(value.x, value.y);
                }
            }
        }

        public Vector2 AnchorMax
        {
            get
            {
                Vector2 value = Vector2.zero;
                if (_controlData != null)
                {
                    value = new Vector2(_controlData.anchorMax.x, _controlData.anchorMax.y);
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.anchorMax = new JsonVector2(value.x, value.y);
                }
            }
        }

        public Vector2 Pivot
        {
            get
            {
                Vector2 value = Vector2.zero;
                if (_controlData != null)
                {
                    value = new Vector2(_controlData.pivot.x, _controlData.pivot.y);
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.pivot = new JsonVector2(value.x, value.y);
                }
            }
        }

        public Vector2 SizeDelta
        {
            get
            {
                Vector2 value = Vector2.zero;
                if (_controlData != null)
                {
                    value = new Vector2(_controlData.sizeDelta.x, _controlData.sizeDelta.y);
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.sizeDelta = new JsonVector2(value.x, value.y);
                }
            }
        }

        public Vector2 AnchoredPosition
        {
            get
            {
                Vector2 value = Vector2.zero;
                if (_controlData != null)
                {
                    value = new Vector2(_controlData.anchoredPosition.x, _controlData.anchoredPosition.y);
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.anchoredPosition = new JsonVector2(value.x, value.y);
                }
            }
        }

        /// <summary>
        /// Holds Euler angles in degrees, because the component fills it from localEulerAngles and
        /// applies it back the same way.
        /// </summary>
        public Vector3 Rotation
        {
            get
            {
                Vector3 value = Vector3.zero;
                if (_controlData != null)
                {
                    value = new Vector3(_controlData.rotation.x, _controlData.rotation.y, _controlData.rotation.z);
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.rotation = new JsonVector3(value.x, value.y, value.z);
                }
            }
        }

        public Vector3 Scale
        {
            get
            {
                // Defaults to Vector3.one rather than zero, so an element with no data keeps unit
                // scale instead of collapsing to nothing when Apply assigns it to localScale.
                Vector3 value = Vector3.one;
                if (_controlData != null)
                {
                    value = new Vector3(_controlData.scale.x, _controlData.scale.y, _controlData.scale.z);
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.scale = new JsonVector3(value.x, value.y, value.z);
                }
            }
        }

        public bool Active
        {
            get 
            {
                // Defaults to true, so a control with no data stays visible when Apply passes this
                // value to SetActive.
                bool value = true;
                if (_controlData != null)
                {
                    value = _controlData.active;
                }
                return value;
            }

            set 
            {
                if (_controlData != null)
                {
                    _controlData.active = value;
                }
            }
        }

        /// <summary>
        /// Kept as a plain string; nothing in this class loads or checks the resource it names.
        /// </summary>
        public string Resource
        {
            get
            {
                string value = string.Empty;
                if (_controlData != null)
                {
                    value = _controlData.resource;
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.resource = value;
                }
            }
        }

        public string Material
        {
            get
            {
                string value = string.Empty;
                if (_controlData != null)
                {
                    value = _controlData.material;
                }
                return value;
            }

            set
            {
                if (_controlData != null)
                {
                    _controlData.material = value;
                }
            }
        }

        /// <summary>
        /// Runtime wrappers for the child elements, in the same order as their data entries once
        /// CreateChildren or RefreshData has filled them.
        /// </summary>
        public List<UIControlBase> children = new List<UIControlBase>();

        /// <summary>
        /// Identifies this control to UIManager and to IsUIControlChild, which matches children by
        /// this number. The component overwrites it with its GameObject's instance ID.
        /// </summary>
        public int controlID;

        /// <summary>
        /// Leaves controlID at 0 and does not register with UIManager, unlike the constructor that
        /// takes an id.
        /// </summary>
        public UIControlBase()
        {

        }

        /// <summary>
        /// Registers this wrapper with UIManager under the given id while it is being built, so the
        /// manager can hold it before any data is attached.
        /// </summary>
        public UIControlBase(int id)
        {
            this.controlID = id;
            UIManager.Instance.AddControl(controlID, this);
        }

        /// <summary>
        /// An empty or null path does nothing and never runs the callback. A file that yields no
        /// JObject only logs an error, and the callback is not run in that case either.
        /// </summary>
        public void ReadData(string path, Action callback)
        {
            if (!string.IsNullOrEmpty(path))
            {
                JsonHelper.TryReadJsonFromFile<JObject>(path, (obj) =>
                {
                    if (obj != null)
                    {
                        try
                        {
                            string type;
                            // If building the class named by dataType throws, for example because
                            // the string matches no class, the catch falls back to a plain
                            // UIControlData so the shared fields can still be parsed.
                            JsonHelper.TryGetJObjStrValByKey(obj, "dataType", out type);
                            _controlData = PluginHelper.CreateClassByName<UIControlData>("UIFramework", type, null);
                        }
                        catch (System.Exception) 
                        {
                            _controlData = new UIControlData();
                        }
                        
                       
                        // Parse runs only once the concrete data object exists, so a subclass can
                        // read its own extra fields. Children are rebuilt from the parsed data
                        // after that, and the callback comes last, after the whole wrapper tree is
                        // built.
                        _controlData.Parse(obj);

                        CreateChildren(_controlData);

                        if (callback != null)
                        {
                            callback();
                        }
                    }
                    else
                    {
                        Debug.LogError("read failed:" + path);
                    }
                });
            }
        }

        public void SaveData(string path, string name)
        {
            // The full path is used only to delete an older file first; WriteToJsonFile receives
            // the folder and the file name separately.
            string fileName = Path.Combine(path, name);
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            JsonHelper.WriteToJsonFile(path, name, _controlData);

        }

        /// <summary>
        /// Returns 0 when there is no list, so callers can loop over children without a null check.
        /// </summary>
        public int GetChildrenCount()
        {
            int value = 0;
            if (children != null) 
            {
                value = children.Count;
            }
            return value;
        }

        /// <summary>
        /// Returns null for any index at or past the end of the list instead of throwing.
        /// </summary>
        public UIControlBase GetChildByIndex(int index)
        {
            UIControlBase ctrl = null;
            if (children != null && index < children.Count)
            {
                ctrl = children[index];
            }
            return ctrl;
        }

        /// <summary>
        /// Appends only the child's data to ControlData.children and leaves the wrapper list to the
        /// caller. ControlData and its children list must already exist.
        /// </summary>
        public void AddChildrenData(UIControlBase ctrl)
        {
            if (ctrl != null)
            {
                ControlData.children.Add(ctrl.ControlData);
            }
        }

        /// <summary>
        /// Records this wrapper's runtime class as Type.ToString gives it, including the namespace,
        /// such as UIFramework.UIControlBase. CreateChildren later reads this string to rebuild the
        /// right wrapper subclass for a child.
        /// </summary>
        public void SetType()
        {
            if (_controlData != null)
            {
                _controlData.type = this.GetType().ToString();
            }
        }

        /// <summary>
        /// Records the data object's runtime class name. ReadData reads it back from the "dataType"
        /// key to create the matching UIControlData subclass before parsing.
        /// </summary>
        public void SetDataType()
        {
            if (_controlData != null)
            {
                _controlData.dataType = _controlData.GetType().ToString();
            }
        }

        /// <summary>
        /// Does nothing in the base class. RefreshData calls it during save, and Refresh reads the
        /// stored prefabName through GetPrefabName to choose which prefab to create for each child.
        /// </summary>
        public virtual void SetPrefabName()
        {
            
        }

        public string GetPrefabName()
        {
            string value = string.Empty;
            if (_controlData != null) 
            {
                value = _controlData.prefabName;
            }
            return value;
        }

        /// <summary>
        /// Replaces any earlier record with a new one. A null fitter leaves the previous record
        /// untouched. Fit modes are kept as their enum integers, so PreferredSize is saved as 2 and
        /// cast back in GetContentSizeFitter.
        /// </summary>
        public void SetContentSizeFitter(ContentSizeFitter contentSizeFitter)
        {
            if (_controlData != null && contentSizeFitter != null)
            {
                _controlData.contentSizeFitter = new ContentSizeFitterData();
                _controlData.contentSizeFitter.horizontalFit = (int)contentSizeFitter.horizontalFit;
                _controlData.contentSizeFitter.verticalFit = (int)contentSizeFitter.verticalFit;
            }
        }

        /// <summary>
        /// Returns null and leaves the object alone when nothing was recorded; it never removes a
        /// fitter that is already there. Otherwise it reuses the existing component or adds one,
        /// then overwrites both fit modes.
        /// </summary>
        public ContentSizeFitter GetContentSizeFitter(GameObject obj)
        {
            ContentSizeFitter value = null;
            if (_controlData != null && _controlData.contentSizeFitter != null && obj != null) 
            {
                value = obj.GetComponent<ContentSizeFitter>();
                value = value ?? obj.AddComponent<ContentSizeFitter>();
                value.horizontalFit = (ContentSizeFitter.FitMode)_controlData.contentSizeFitter.horizontalFit;
                value.verticalFit = (ContentSizeFitter.FitMode)_controlData.contentSizeFitter.verticalFit;
            }
            return value;
        }

        /// <summary>
        /// Copies all seven LayoutElement settings into a new record; a null argument keeps
        /// whatever was recorded before.
        /// </summary>
        public void SetLayoutElement(LayoutElement layoutElement)
        {
            if (_controlData != null && layoutElement != null)
            {
                _controlData.layoutElement = new LayoutElementData();
                _controlData.layoutElement.ignoreLayout = layoutElement.ignoreLayout;
                _controlData.layoutElement.minWidth = layoutElement.minWidth;
                _controlData.layoutElement.minHeight = layoutElement.minHeight;
                _controlData.layoutElement.preferredWidth = layoutElement.preferredWidth;
                _controlData.layoutElement.preferredHeight = layoutElement.preferredHeight;
                _controlData.layoutElement.flexibleWidth = layoutElement.flexibleWidth;
                _controlData.layoutElement.flexibleHeight = layoutElement.flexibleHeight;
            }
        }

        /// <summary>
        /// Works like GetContentSizeFitter: it needs a stored record and an object, reuses or adds
        /// the component, and overwrites every field with the saved values.
        /// </summary>
        public LayoutElement GetLayoutElement(GameObject obj)
        {
            LayoutElement value = null;
            if (_controlData != null && _controlData.layoutElement != null && obj != null)
            {
                value = obj.GetComponent<LayoutElement>();
                value = value ?? obj.AddComponent<LayoutElement>();
                value.ignoreLayout = _controlData.layoutElement.ignoreLayout;
                value.minWidth = _controlData.layoutElement.minWidth;
                value.minHeight = _controlData.layoutElement.minHeight;
                value.preferredWidth = _controlData.layoutElement.preferredWidth;
                value.preferredHeight = _controlData.layoutElement.preferredHeight;
                value.flexibleWidth = _controlData.layoutElement.flexibleWidth;
                value.flexibleHeight = _controlData.layoutElement.flexibleHeight;
            }
            return value;
        }

        /// <summary>
        /// Padding is stored in the order left, right, top, bottom as a, b, c, d, which is the
        /// order the RectOffset constructor takes back in GetGridLayout. For example, left 4, right
        /// 8, top 2, bottom 0 becomes (4,8,2,0) and returns as RectOffset(4,8,2,0). Enums such as
        /// startCorner and constraint are stored as integers.
        /// </summary>
        public void SetGridLayout(GridLayoutGroup gridLayout)
        {
            if (_controlData != null && gridLayout != null)
            {
                _controlData.gridLayout = new GridLayoutData()
                {
                    padding = new JsonIntVector4(gridLayout.padding.left, gridLayout.padding.right, gridLayout.padding.top, gridLayout.padding.bottom),
                    cellSize = new JsonVector2(gridLayout.cellSize.x, gridLayout.cellSize.y),
                    spacing = new JsonVector2(gridLayout.spacing.x, gridLayout.spacing.y),
                    startCorner = (int)gridLayout.startCorner,
                    startAxis = (int)gridLayout.startAxis,
                    childAlignment = (int)gridLayout.childAlignment,
                    constraint = (int)gridLayout.constraint
                };
            }
        }

        /// <summary>
        /// Rebuilds padding, cell size and spacing as new values, and casts the stored integers
        /// back to the corner, axis, alignment and constraint enums.
        /// </summary>
        public GridLayoutGroup GetGridLayout(GameObject obj)
        {
            GridLayoutGroup value = null;
            if (_controlData != null && _controlData.gridLayout != null && obj != null)
            {
                value = obj.GetComponent<GridLayoutGroup>();
                value = value ?? obj.AddComponent<GridLayoutGroup>();
                value.padding = new RectOffset(_controlData.gridLayout.padding.a, _controlData.gridLayout.padding.b, _controlData.gridLayout.padding.c, _controlData.gridLayout.padding.d);
                value.cellSize = new Vector2(_controlData.gridLayout.cellSize.x, _controlData.gridLayout.cellSize.y);
                value.spacing = new Vector2(_controlData.gridLayout.spacing.x, _controlData.gridLayout.spacing.y);
                value.startCorner = (GridLayoutGroup.Corner)_controlData.gridLayout.startCorner;
                value.startAxis = (GridLayoutGroup.Axis)_controlData.gridLayout.startAxis;
                value.childAlignment = (TextAnchor)_controlData.gridLayout.childAlignment;
                value.constraint = (GridLayoutGroup.Constraint)_controlData.gridLayout.constraint;
            }
            return value;
        }

        /// <summary>
        /// Vertical and horizontal groups share the HorizontalVerticalLayoutData type but are
        /// stored in separate fields, so one record can hold both.
        /// </summary>
        public void SetVerticalLayout(VerticalLayoutGroup verticalLayout)
        {
            if (_controlData != null && verticalLayout != null)
            {
                _controlData.verticalLayout = new HorizontalVerticalLayoutData()
                {
                    padding = new JsonIntVector4(verticalLayout.padding.left, verticalLayout.padding.right, verticalLayout.padding.top, verticalLayout.padding.bottom),
                    spacing = verticalLayout.spacing,
                    childAlignment = (int)verticalLayout.childAlignment,
                    childForceExpandWidth = verticalLayout.childForceExpandWidth,
                    childForceExpandHeight = verticalLayout.childForceExpandHeight,
                    childControlWidth = verticalLayout.childControlWidth,
                    childControlHeight = verticalLayout.childControlHeight
                };
            }
        }

        /// <summary>
        /// Needs a stored verticalLayout record; the horizontal record is ignored here and applied
        /// separately by GetHorizontalLayout.
        /// </summary>
        public VerticalLayoutGroup GetVerticalLayout(GameObject obj)
        {
            VerticalLayoutGroup value = null;
            if (_controlData != null && _controlData.verticalLayout != null && obj != null)
            {
                value = obj.GetComponent<VerticalLayoutGroup>();
                value = value ?? obj.AddComponent<VerticalLayoutGroup>();
                value.padding = new RectOffset(_controlData.verticalLayout.padding.a, _controlData.verticalLayout.padding.b, _controlData.verticalLayout.padding.c, _controlData.verticalLayout.padding.d);
                value.spacing = _controlData.verticalLayout.spacing;
                value.childAlignment = (TextAnchor)_controlData.verticalLayout.childAlignment;
                value.childForceExpandWidth = _controlData.verticalLayout.childForceExpandWidth;
                value.childForceExpandHeight = _controlData.verticalLayout.childForceExpandHeight;
                value.childControlWidth = _controlData.verticalLayout.childControlWidth;
                value.childControlHeight = _controlData.verticalLayout.childControlHeight;
            }
            return value;
        }

        /// <summary>
        /// Same copy as SetVerticalLayout, but written into the horizontalLayout field.
        /// </summary>
        public void SetHorizontalLayout(HorizontalLayoutGroup horizontalLayout)
        {
            if (_controlData != null && horizontalLayout != null)
            {
                _controlData.horizontalLayout = new HorizontalVerticalLayoutData()
                {
                    padding = new JsonIntVector4(horizontalLayout.padding.left, horizontalLayout.padding.right, horizontalLayout.padding.top, horizontalLayout.padding.bottom),
                    spacing = horizontalLayout.spacing,
                    childAlignment = (int)horizontalLayout.childAlignment,
                    childForceExpandWidth = horizontalLayout.childForceExpandWidth,
                    childForceExpandHeight = horizontalLayout.childForceExpandHeight,
                    childControlWidth = horizontalLayout.childControlWidth,
                    childControlHeight = horizontalLayout.childControlHeight
                };
            }
        }

        public HorizontalLayoutGroup GetHorizontalLayout(GameObject obj)
        {
            HorizontalLayoutGroup value = null;
            if (_controlData != null && _controlData.horizontalLayout != null && obj != null)
            {
                value = obj.GetComponent<HorizontalLayoutGroup>();
                value = value ?? obj.AddComponent<HorizontalLayoutGroup>();
                value.padding = new RectOffset(_controlData.horizontalLayout.padding.a, _controlData.horizontalLayout.padding.b, _controlData.horizontalLayout.padding.c, _controlData.horizontalLayout.padding.d);
                value.spacing = _controlData.horizontalLayout.spacing;
                value.childAlignment = (TextAnchor)_controlData.horizontalLayout.childAlignment;
                value.childForceExpandWidth = _controlData.horizontalLayout.childForceExpandWidth;
                value.childForceExpandHeight = _controlData.horizontalLayout.childForceExpandHeight;
                value.childControlWidth = _controlData.horizontalLayout.childControlWidth;
                value.childControlHeight = _controlData.horizontalLayout.childControlHeight;
            }
            return value;
        }

        /// <summary>
        /// Only allowSwitchOff is recorded. Which toggles belong to the group is not part of this
        /// data.
        /// </summary>
        public void SetToggleGroup(ToggleGroup toggleGroup)
        {
            if (_controlData != null && toggleGroup != null)
            {
                _controlData.toggleGroup = new ToggleGroupData()
                {
                    allowSwitchOff = toggleGroup.allowSwitchOff
                };
            }
        }

        /// <summary>
        /// Reuses or adds a ToggleGroup and sets only allowSwitchOff on it.
        /// </summary>
        public ToggleGroup GetToggleGroup(GameObject obj)
        {
            ToggleGroup value = null;
            if (_controlData != null && _controlData.toggleGroup != null && obj != null)
            {
                value = obj.GetComponent<ToggleGroup>();
                value = value ?? obj.AddComponent<ToggleGroup>();
                value.allowSwitchOff = _controlData.toggleGroup.allowSwitchOff;
            }
            return value;
        }


        /// <summary>
        /// 创建子控件
        /// </summary>
        private void CreateChildren(UIControlData data)
        {
            if (data == null || data.children == null)
                return;
            for (int i = 0; i < data.children.Count; i++)
            {
                // Each child wrapper is created from the type string that SetType stored, and it
                // is given the child's own data object by reference, so edits through the wrapper
                // change this tree's data.
                UIControlBase ctrl = PluginHelper.CreateClassByName<UIControlBase>("UIFramework", data.children[i].type, null);
                ctrl.ControlData = data.children[i];

                if (children != null && !children.Contains(ctrl))
                {
                    children.Add(ctrl);
                }
                // Recursion builds the tree depth first, and new wrappers are appended after any
                // entries already in children.
                ctrl.CreateChildren(data.children[i]);

            }
        }
    }
}

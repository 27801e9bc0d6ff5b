/*
 * Bridges the agent system's component properties to a scene node's saved property data.
 * GetAllAgentProperty rebuilds a table of live property handles from the agent bound to the node's
 * object. Values come from two stores: dirtyProperties, keyed by bare property name, and
 * ACLuaProperty, grouped by component class. SetAllProertyData writes both stores into the live
 * handles. Serialization snapshots the live values into ACLuaProperty and turns it into a string.
 * Deserialization and InstDataDeserialization fill the two stores from strings before values are
 * applied.
 */
using AgentSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// Property的升级版，在每次序列化时自动重载Property的数据
    /// </summary>
    class ACProperty : Property
    {
        public event InternalPropertyChangedsEvent InternalPropertyChanged;
        /// <summary>
        /// Outer key is the component's type name and inner key is the property name.
        /// GetAllAgentProperty clears and refills it, so handles kept from before a refresh may
        /// refer to replaced entries.
        /// </summary>
        public Dictionary<string, Dictionary<string, PropertyBase>> dicPropertyBases = new Dictionary<string, Dictionary<string, PropertyBase>>();
        /// <summary>
        /// Class-grouped property values. It is loaded by Deserialization, extended by
        /// SetSingleProperty and replaced wholesale by GetAllPropertyValue.
        /// </summary>
        public ACLuaProperty ACLuaProperty = new ACLuaProperty();

        public void SetAllProertyData()
        {
            // The handle table is refreshed first so the values are written into the components
            // the agent currently has.
            GetAllAgentProperty();
            if (dirtyProperties.Count > 0)
            {
                foreach (var propertys in dicPropertyBases)
                {
                    foreach (var property in propertys.Value)
                    {
                        // The ObservedProperty name equals the inner dictionary key, so this check
                        // and the indexing on the next line use the same name.
                        if (dirtyProperties.ContainsKey(property.Value.ObservedProperty.Name))
                        {
                            property.Value.SetValue(dirtyProperties[property.Key]);
                        }
                    }
                }
            }
            // Class-grouped values are applied after the name-keyed ones. If both stores name the
            // same property, the ACLuaProperty value is the one left in place.
            if (ACLuaProperty.propertyClassList != null && ACLuaProperty.propertyClassList.Count > 0)
            {
                foreach (var uiclass in ACLuaProperty.propertyClassList)
                {
                    if (dicPropertyBases.ContainsKey(uiclass.className))
                    {
                        foreach (var uivalue in uiclass.propertyList)
                        {
                            if (dicPropertyBases[uiclass.className].ContainsKey(uivalue.name))
                            {
                                dicPropertyBases[uiclass.className][uivalue.name].SetValue(uivalue.value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces dirtyProperties only when data is non-empty. A null or empty string keeps the
        /// current dictionary.
        /// </summary>
        public void InstDataDeserialization(string data)
        {
            PropertySerializer ps = new PropertySerializer();
            if (!string.IsNullOrEmpty(data))
                dirtyProperties = ps.SerializeStringToObject(data);
        }

        /// <summary>
        /// Replaces the whole ACLuaProperty with the parsed data. A null or empty string leaves it
        /// unchanged.
        /// </summary>
        public override void Deserialization(string data)
        {
            PropertySerializer ps = new PropertySerializer();
            if (!string.IsNullOrEmpty(data))
                this.ACLuaProperty = ps.SerializeStringToData(data);
        }

        public override string Serialization()
        {
            string data = "";
            // The refresh must run before the snapshot. Otherwise GetAllPropertyValue would read
            // stale handles.
            GetAllAgentProperty();
            GetAllPropertyValue();
            // When the agent exposes no marked properties, an empty string is returned rather than
            // a serialized empty list.
            if (this.ACLuaProperty.propertyClassList.Count > 0)
            {
                PropertySerializer ps = new PropertySerializer();
                data = ps.SerializeDataToString(this.ACLuaProperty);
            }
            return data;
        }

        public override object GetSingleProertyData(string propertyName)
        {
            GetAllAgentProperty();
            return GetPropertyBase(propertyName)?.GetValue();
        }

        /// <summary>
        /// Accepts either "Property" or "Class.Property". A bare name returns the first class that
        /// has it, in dictionary enumeration order. For example, "Speed" could match either of two
        /// components that both declare Speed. If the table has no match, it is refreshed once and
        /// searched again. A name with three or more parts returns null.
        /// </summary>
        public PropertyBase GetPropertyBase(string name)
        {
            string[] names = name.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 1)
            {
                foreach (var a in dicPropertyBases)
                {
                    if (a.Value.ContainsKey(names[0]))
                        return a.Value[names[0]];
                }
                GetAllAgentProperty();
                foreach (var a in dicPropertyBases)
                {
                    if (a.Value.ContainsKey(names[0]))
                        return a.Value[names[0]];
                }
            }
            else if (names.Length == 2)
            {
                if (dicPropertyBases.ContainsKey(names[0]) && dicPropertyBases[names[0]].ContainsKey(names[1]))
                    return dicPropertyBases[names[0]][names[1]];
                GetAllAgentProperty();
                if (dicPropertyBases.ContainsKey(names[0]) && dicPropertyBases[names[0]].ContainsKey(names[1]))
                    return dicPropertyBases[names[0]][names[1]];
            }
            return null;
        }

        public override bool SetSingleProperty(string propertyName, object value)
        {
            PropertyBase property = GetPropertyBase(propertyName);
            string[] names = propertyName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            // A bare name is only recorded in dirtyProperties. A dotted name is recorded in
            // ACLuaProperty instead, using its first two parts.
            if (names.Length == 1)
            {
                dirtyProperties[names[0]] = value;
            }
            else
            {
                if (ACLuaProperty.propertyClassList == null)
                {
                    ACLuaProperty.propertyClassList = new List<PropertyClass>();
                    PropertyClass pc = new PropertyClass();
                    pc.className = names[0];
                    pc.propertyList = new List<PropertyNode>();
                    PropertyNode pn = new PropertyNode();
                    pn.name = names[1];
                    pn.value = value;
                    pc.propertyList.Add(pn);
                    ACLuaProperty.propertyClassList.Add(pc);
                }
                else
                {
                    // Every node in every matching class entry with the same name is updated. If
                    // nothing matches, a new class entry holding only this node is appended.
                    bool changed = false;
                    foreach (var uiclass in ACLuaProperty.propertyClassList)
                    {
                        if (uiclass.className == names[0])
                        {
                            foreach (var uivalue in uiclass.propertyList)
                            {
                                if (uivalue.name == names[1])
                                {
                                    changed = true;
                                    uivalue.value = value;
                                }
                            }
                        }
                    }
                    if (!changed)
                    {
                        PropertyClass pc = new PropertyClass();
                        pc.className = names[0];
                        pc.propertyList = new List<PropertyNode>();
                        PropertyNode pn = new PropertyNode();
                        pn.name = names[1];
                        pn.value = value;
                        pc.propertyList.Add(pn);
                        ACLuaProperty.propertyClassList.Add(pc);
                    }
                }
            }
            // The stored record is kept even when no live property exists. The result is true only
            // when a component property was actually set.
            if (property != null)
            {
                property.SetValue(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Discards dirtyProperties and any loaded ACLuaProperty, then rebuilds ACLuaProperty from
        /// the current live values. One class entry is created per component and one node per
        /// marked property.
        /// </summary>
        public void GetAllPropertyValue()
        {
            dirtyProperties.Clear();
            ACLuaProperty = new ACLuaProperty();
            ACLuaProperty.propertyClassList = new List<PropertyClass>();
            foreach (var propertys in dicPropertyBases)
            {
                PropertyClass pc = new PropertyClass();
                pc.className = propertys.Key;
                pc.propertyList = new List<PropertyNode>();
                foreach (var property in propertys.Value)
                {
                    PropertyNode pn = new PropertyNode();
                    var value = property.Value.GetValue();
                    pn.name = property.Key;
                    pn.value = value;
                    pc.propertyList.Add(pn);
                }
                ACLuaProperty.propertyClassList.Add(pc);
            }
        }

        /// <summary>
        /// The table is cleared before the early returns. When no agent manager exists or no agent
        /// matches the node's object, the table stays empty.
        /// </summary>
        public void GetAllAgentProperty()
        {
            SceneNode node = SceneUtil.GetSceneNode(sceneNode);
            dicPropertyBases.Clear();
            if (AgentSystem.AgentSystem.singleton.manager == null) return;
            var a = AgentSystem.AgentSystem.singleton.manager.GetAgentByObj(node.RealObject);
            if (a == null) return;
            foreach (var acomponentbase in a.componentList)
            {
                if (acomponentbase.Value is INotifyPropertyChanged)
                {
                    (acomponentbase.Value as INotifyPropertyChanged).PropertyChanged += ACPropertyChanged;
                }
                // Only public instance properties declared on the component's own type are
                // considered, and only those carrying CustomInspectorPropertyAttribute are kept.
                PropertyInfo[] propertyInfoArray = acomponentbase.Value.GetType().GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
                Type type = acomponentbase.Value.GetType();
                Dictionary<string, PropertyBase> dic = new Dictionary<string, PropertyBase>();
                foreach (var item in propertyInfoArray)
                {
                    if (Attribute.GetCustomAttribute(item, typeof(CustomInspectorPropertyAttribute)) is CustomInspectorPropertyAttribute)
                    {
                        var p = new PropertyBase();
                        p.ObservedProperty = item;
                        p.ObservedInstance = acomponentbase.Value;
                        dic.Add(item.Name, p);
                    }
                }
                if (dic.Count > 0)
                {
                    // Components with no marked properties get no entry. Add throws if two
                    // components share the same type name.
                    dicPropertyBases.Add(type.Name, dic);
                }
            }
        }

        public void ACPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
    }
}

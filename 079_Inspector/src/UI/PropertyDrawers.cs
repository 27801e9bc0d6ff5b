/*
 * Maps member types to the drawer classes that render them in the inspector. Each drawer class
 * carries a PropertyDrawerAttribute naming the type it handles, and PropertyDrawerFinder resolves
 * a member type to such a class through the shared association lookup. Each drawer's
 * OnInspectorGUI reads its InspectorProperty and makes one InspectorLayout call with DefaultLabel,
 * so the layout code does the actual editing. GroupProperty is the recursive case: it hands each
 * child back to InspectorLayout.PropertyField inside an indented vertical block.
 */
using System;
using Inspector.Common;
using UnityEngine;

namespace Inspector.UI
{
    /// <summary>Links a property drawer class with the member type it draws (that type and the types derived from it).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PropertyDrawerAttribute : AssociatedAttribute
    {
        /// <summary>
        /// The type is handed straight to the base association, which is what the lookup in
        /// PropertyDrawerFinder searches.
        /// </summary>
        public PropertyDrawerAttribute(Type connectType) : base(connectType)
        {
        }
    }

    /// <summary>Finds the built-in drawer of a member type.</summary>
    internal class PropertyDrawerFinder : AssociationTypeLookup<IProperty, PropertyDrawerAttribute>, IPropertyDrawerFinder
    {
        /// <summary>
        /// Returns the drawer class registered for the member type by forwarding to the inherited
        /// lookup, so its rules for derived types apply here as well.
        /// </summary>
        public Type GetPropertyType(Type type)
        {
            return Get(type);
        }
    }

    /// <summary>An int: a slider with [Range], a drop-down with [DropdownRange], else a number box.</summary>
    [PropertyDrawer(typeof(int))]
    internal class IntProperty : Property
    {
        protected override void OnInspectorGUI()
        {
            // Both attributes are read on every GUI pass. The checks below give Range priority, so
            // a member carrying both attributes gets a slider.
            var range = (RangeAttribute)InspectorProperty.GetCustomAttribute(typeof(RangeAttribute));
            var dropdown = (DropdownRangeAttribute)InspectorProperty.GetCustomAttribute(typeof(DropdownRangeAttribute));
            // The float bounds of Range are cast to int, which truncates toward zero: Range(0.5f,
            // 10.9f) becomes a slider from 0 to 10. Dropdown items are cast the same way, so an
            // item of 2.9 shows as 2.
            if (range != null)
                InspectorLayout.IntRangeField(InspectorProperty, DefaultLabel, (int)range.min, (int)range.max);
            else if (dropdown != null)
                InspectorLayout.IntDropdownField(InspectorProperty, DefaultLabel, Array.ConvertAll(dropdown.Items, f => (int)f));
            else
                InspectorLayout.IntField(InspectorProperty, DefaultLabel);
        }
    }

    /// <summary>A float: a slider with [Range], a drop-down with [DropdownRange], else a number box.</summary>
    [PropertyDrawer(typeof(float))]
    internal class FloatProperty : Property
    {
        /// <summary>
        /// Follows the same order as IntProperty (slider, then drop-down, then plain box), but
        /// keeps the float bounds and items without conversion.
        /// </summary>
        protected override void OnInspectorGUI()
        {
            var range = (RangeAttribute)InspectorProperty.GetCustomAttribute(typeof(RangeAttribute));
            var dropdown = (DropdownRangeAttribute)InspectorProperty.GetCustomAttribute(typeof(DropdownRangeAttribute));
            if (range != null)
                InspectorLayout.FloatRangeField(InspectorProperty, DefaultLabel, range.min, range.max);
            else if (dropdown != null)
                InspectorLayout.FloatDropdownField(InspectorProperty, DefaultLabel, dropdown.Items);
            else
                InspectorLayout.FloatField(InspectorProperty, DefaultLabel);
        }
    }

    [PropertyDrawer(typeof(string))]
    internal class StringProperty : Property
    {
        protected override void OnInspectorGUI()
        {
            InspectorLayout.StringField(InspectorProperty, DefaultLabel);
        }
    }

    [PropertyDrawer(typeof(Color))]
    internal class ColorProperty : Property
    {
        protected override void OnInspectorGUI()
        {
            InspectorLayout.ColorField(InspectorProperty, DefaultLabel, null);
        }
    }

    [PropertyDrawer(typeof(Vector2))]
    internal class Vector2Property : Property
    {
        protected override void OnInspectorGUI()
        {
            InspectorLayout.Vector2Field(InspectorProperty, DefaultLabel);
        }
    }

    [PropertyDrawer(typeof(Vector3))]
    internal class Vector3Property : Property
    {
        protected override void OnInspectorGUI()
        {
            InspectorLayout.Vector3Field(InspectorProperty, DefaultLabel);
        }
    }

    [PropertyDrawer(typeof(Vector4))]
    internal class Vector4Property : Property
    {
        protected override void OnInspectorGUI()
        {
            InspectorLayout.Vector4Field(InspectorProperty, DefaultLabel);
        }
    }

    [PropertyDrawer(typeof(Sprite))]
    internal class SpriteProperty : Property
    {
        protected override void OnInspectorGUI()
        {
            InspectorLayout.SpriteField(InspectorProperty, DefaultLabel, null);
        }
    }

    /// <summary>A member that opens into its own members: its label, then their rows, indented.</summary>
    internal class GroupProperty : Property
    {
        /// <summary>
        /// Begin and End must stay paired, and the indent level is raised before the children and
        /// lowered after them. This restores the level for the rows that follow, and a nested group
        /// inside a child indents one step further.
        /// </summary>
        protected override void OnInspectorGUI()
        {
            InspectorLayout.BeginVertical();
            InspectorLayout.LabelField(DefaultLabel);
            InspectorLayout.IndentLevel++;
            // Each child is sent back through PropertyField, which picks that child's own drawer,
            // so the children can be of any drawable type, including another group.
            foreach (var child in InspectorProperty.Children) InspectorLayout.PropertyField(child);
            InspectorLayout.IndentLevel--;
            InspectorLayout.EndVertical();
        }
    }
}

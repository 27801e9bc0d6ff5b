/*
 * Creates int and float fields through the base CreateField, each bound to an inspector property.
 * Each kind comes in a plain form and a layout-options form, and some also have a lazy form; the
 * options form applies its options to the new widget's layout after creating it. Range fields
 * receive their bounds right after creation. Dropdown fields receive their item list and are
 * returned so the caller keeps a reference to them.
 */
using Inspector.Layout;

namespace Inspector.UI
{
    /// <summary>
    /// 数值字段。
    /// </summary>
    internal class NumberField : FieldBase
    {
        public NumberField(IInspectorContext context) : base(context)
        {
        }
        
        //int

        public void CreateInt(IInspectorProperty property, params LayoutOption[] options)
        {
            UInt uInt = CreateIntField(property);
            LayoutUtility.ApplyOptions(uInt.Layout, options);
        }
        
        public void CreateInt(IInspectorProperty property)
        {
            CreateIntField(property);
        }
        
        public void CreateLazyInt(IInspectorProperty property)
        {
            // The lazy variant builds a UIntLazy widget for the property and takes no layout
            // options.
            CreateLazyIntField(property);
        }


        private UIntLazy CreateLazyIntField(IInspectorProperty property)
        {
            return CreateField<UIntLazy>(property);
        }

        private UInt CreateIntField(IInspectorProperty property)
        {
            return CreateField<UInt>(property);
        }


        public void CreateRangeInt(IInspectorProperty property, int min, int max, params LayoutOption[] options)
        {
            RangeInt rangeInt = CreateRangeIntField(property, min, max);
            LayoutUtility.ApplyOptions(rangeInt.Layout, options);
        }
        
        public void CreateRangeInt(IInspectorProperty property, int min, int max)
        {
            CreateRangeIntField(property, min, max);
        }

        private RangeInt CreateRangeIntField(IInspectorProperty property,int min,int max)
        {
            // Min and Max are written after creation, and UIRangeInt copies them into its slider
            // only in OnStart, so they must be set before that view starts. For example, min 0 and
            // max 10 give a slider limited to 0 through 10.
            RangeInt rangeInt = CreateField<RangeInt>(property);
            rangeInt.Min = min;
            rangeInt.Max = max;
            return rangeInt;
        }
        
        //Float

        public void CreateFloat(IInspectorProperty property, params LayoutOption[] options)
        {
            UFloat uFloat = CreateFloatField(property);
            LayoutUtility.ApplyOptions(uFloat.Layout, options);
        }
        
        public void CreateFloat(IInspectorProperty property)
        {
            CreateFloatField(property);
        }
        
        public void CreateLazyFloat(IInspectorProperty property)
        {
            CreateLazyFloatField(property);
        }

        
        private UFloatLazy  CreateLazyFloatField(IInspectorProperty property)
        {
            return CreateField<UFloatLazy >(property);
        }

        private UFloat CreateFloatField(IInspectorProperty property)
        {
            return CreateField<UFloat>(property);
        }
        
        public void CreateRangeFloat(IInspectorProperty property, float min, float max, params LayoutOption[] options)
        {
            RangeFloat rangeFloat = CreateRangeFloatField(property, min, max);
            LayoutUtility.ApplyOptions(rangeFloat.Layout, options);
        }
        
        public void CreateRangeFloat(IInspectorProperty property, float min, float max)
        {
            CreateRangeFloatField(property, min, max);
        }

        private RangeFloat CreateRangeFloatField(IInspectorProperty property, float min, float max)
        {
            // UIRangeFloat copies these bounds into its slider once in OnStart, so changes to Min
            // or Max made after that do not reach a slider that has already started.
            RangeFloat rangeFloat = CreateField<RangeFloat>(property);
            rangeFloat.Min = min;
            rangeFloat.Max = max;
            return rangeFloat;
        }

        //Dropdown

        public DropdownInt CreateDropdownInt(IInspectorProperty property,int[] items)
        {
            // Items are assigned after the widget is created, and the widget is returned so the
            // caller keeps a reference to it.
            DropdownInt intDropdown = CreateField<DropdownInt>(property);
            intDropdown.Items = items;
            return intDropdown;
        }
        
        public DropdownFloat CreateDropdownFloat(IInspectorProperty property,float[] items)
        {
            // Follows the same pattern as the int dropdown, with float items.
            DropdownFloat floatDropdown = CreateField<DropdownFloat>(property);
            floatDropdown.Items = items;
            return floatDropdown;
        }
    }
}

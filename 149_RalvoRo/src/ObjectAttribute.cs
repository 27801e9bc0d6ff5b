/*
 * Defines attribute classes that carry display metadata for members: labels and order for
 * operations, true and false labels for toggles, and for parameter settings a display name,
 * integer and float ranges with steps, a float format, and flags for editing, showing and saving.
 * A private helper reads the parameter attribute back from enum fields to find a value's display
 * name.
 */
using System;
using System.Reflection;
using RalvoRo.LabFramework;
using UnityEngine;

public class LabOperateAttribute : Attribute
{
    public string DisplayName
    {
        get
        {
            return this._displayName;
        }
        set
        {
            this._displayName = value;
        }
    }

    public uint DisplayOrder
    {
        get
        {
            return this._displayOrder;
        }
        set
        {
            this._displayOrder = value;
        }
    }

    public string DependOnProrperty
    {
        get
        {
            return this._dependOnProrperty;
        }
        set
        {
            _dependOnProrperty = value;
        }
    }

    public bool IsGreyWhenDisable { get; set; }

    private string _displayName;
    /// <summary>
    /// Operations without an explicit order get 100.
    /// </summary>
    private uint _displayOrder = 100;
    private string _dependOnProrperty = string.Empty;
}

public class LabOperateToggleAttribute : Attribute
{
    public string TrueLabelName
    {
        get
        {
            return this._trueLabelName;
        }
        set
        {
            this._trueLabelName = value;
        }
    }

    public string FalseLabelName
    {
        get
        {
            return this._falseLabelName;
        }
        set
        {
            this._falseLabelName = value;
        }
    }

    public uint DisplayOrder
    {
        get
        {
            return this._displayOrder;
        }
        set
        {
            this._displayOrder = value;
        }
    }

    private string _trueLabelName;
    private string _falseLabelName;
    /// <summary>
    /// Same default order of 100 as LabOperateAttribute.
    /// </summary>
    private uint _displayOrder = 100;
}

public class LabParameterSettingAttribute : Attribute
{
    /// <summary>
    /// 显示名字
    /// </summary>
    public string DisplayName
    {
        get
        {
            return _displayName;
        }
        set
        {
            _displayName = value;
        }
    }

    public string RangeName { get; set; }

    public string PostName
    {
        get
        {
            return _postName;
        }
        set
        {
            _postName = value;
        }
    }
    /// <summary>
    /// 数量最大限制
    /// </summary>
    public int Max
    {
        get
        {
            return _iMax;
        }
        set
        {
            _iMax = value;
        }
    }

    /// <summary>
    /// 数量最小限制(-1=>irrelevant)
    /// </summary>
    public int Min
    {
        get { return _iMin; }
        set { _iMin = value; }
    }

    /// <summary>
    /// 数量最少限制
    /// </summary>
    public int Step
    {
        get
        {
            return _iStep;
        }
        set
        {
            _iStep = value;
        }
    }

    /// <summary>
    /// 是否可设置(编辑状态)
    /// </summary>
    public bool Editable
    {
        get
        {
            return _bEditable;
        }
        set
        {
            _bEditable = value;
        }
    }

    public float MaxFloat
    {
        get
        {
            return _fMax;
        }
        set
        {
            _fMax = value;
        }
    }

    public float MinFloat
    {
        get { return _fMin; }
        set { _fMin = value; }
    }

    public float StepFloat
    {
        get
        {
            return _fStep;
        }
        set
        {
            _fStep = value;
        }
    }

    public string FormatFloat
    {
        get
        {
            return this._floatFormat;
        }
        set
        {
            this._floatFormat = value;
        }
    }

    /// <summary>
    /// 编辑状态是否显示
    /// </summary>
    public bool IsShow { get; set; }


    /// <summary>
    /// 是否同步到数据保存
    /// </summary>
    public bool IsTriggerSave { get; set; }

    public string TrueLabel
    {
        get
        {
            return _trueLabel;
        }
        set
        {
            _trueLabel = value;
        }
    }

    public string FalseLabel
    {
        get
        {
            return _falseLabel;
        }
        set
        {
            _falseLabel = value;
        }
    }

    /// <summary>
    /// Looks for the enum field whose name equals the value's name and that carries this attribute,
    /// and returns its DisplayName. For Mode.Fast with [LabParameterSetting(DisplayName = "Quick")]
    /// on Fast, it returns "Quick"; a value with no named member or no attribute gives an empty
    /// string, and a non-enum value makes Enum.GetName throw.
    /// </summary>
    private static string FindEnumDisplayName(object value)
    {
        // GetFields without flags returns the public fields, which for an enum are its named
        // members plus the instance value field, and that one carries no attribute.
        FieldInfo[] fileds = value.GetType().GetFields();
        string valueName = Enum.GetName(value.GetType(), value);
        foreach (var filed in fileds)
        {
            var attribute = Attribute.GetCustomAttribute(filed, typeof(LabParameterSettingAttribute)) as LabParameterSettingAttribute;
            if (attribute != null && valueName == filed.Name)
            {
                return attribute.DisplayName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    ///分组用
    /// </summary>
    public class LabParameterGroupSettingAttribute : LabParameterSettingAttribute
    {
        /// <summary>
        /// Adds only this string to the inherited settings; being nested, the type is named
        /// LabParameterSettingAttribute.LabParameterGroupSettingAttribute.
        /// </summary>
        public string Test { get; set; }
    }


    /// <summary>
    /// Display and post names start empty rather than null.
    /// </summary>
    private string _displayName = string.Empty;
    private string _postName = string.Empty;
    /// <summary>
    /// A Max of -1 is the default for both the integer and float limits; Min defaults to 0, and the
    /// steps to 1 and 0.25.
    /// </summary>
    private int _iMax = -1;
    private int _iMin = 0;
    private int _iStep = 1;
    private bool _bEditable = true;
    private float _fMax = -1;
    private float _fMin = 0f;
    private float _fStep = 0.25f;
    /// <summary>
    /// "0.00" gives two decimals, so 1.5 shows as 1.50.
    /// </summary>
    private string _floatFormat = "0.00";
    private string _trueLabel = "";
    private string _falseLabel = "";
}

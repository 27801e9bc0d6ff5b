using System;

namespace MeldeLor.UI
{
    /// <summary>
    /// How a tab control sizes its options: to their text, or all to the OptionSize given.
    /// </summary>
    [Serializable]
    public enum OptionSizeType
    {
        Auto = 0,
        Custom = 1,
    }
}

using UnityEngine;

namespace MeldeLor.UI
{
    /// <summary>
    /// The default creator settings (UIConfig's values).
    /// </summary>
    public class Config : IConfig
    {
        public Vector2 ThinElementSize { get; set; } = UIConfig.ThinElementSize;

        public Color DefaultSelectableColor { get; set; } = UIConfig.DefaultSelectableColor;
    }
}

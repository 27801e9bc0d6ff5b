/*
 * Names the kinds of material property an adjustment targets, and a contract to apply one
 * adjustment, with optional callbacks, or reset it.
 */
using System;

namespace AnimalEditor.Common
{
    public enum MaterialAdjustType
    {
        Float = 0,
        Color,
        Keyword,
        Texture,
    }

    public interface IMaterialAdjust
    {
        MaterialAdjustType Type { get; }
        string PropertyName { get; }
        void Apply(Action<AsyncResult> callback = null, Action<float> progress = null);
        void Reset();
    }
}

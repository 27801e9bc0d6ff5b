/*
 * Fills the settings of a selectable control from JSON: interactivity, the transition kind, the
 * data for each transition style, the navigation mode and the name of the target graphic. The
 * nested transition objects become ColorTintData, SpriteSwapData and AnimationData instances
 * through a generic JsonHelper call.
 */
using Newtonsoft.Json.Linq;

namespace UIFramework
{
    public class UISelectableData : UIControlData
    {
        public bool interactable = false;
        /// <summary>
        /// 对应UnityEngine.UI.Selectable.Transition
        /// </summary>
        public int transition = 0;
        /// <summary>
        /// UISelectable的背景Graphic
        /// </summary>
        public string targetGraphic = null;  //UISelectable的背景Graphic
        /// <summary>
        /// 对应UnityEngine.UI.Selectable.Transition.ColorTint
        /// </summary>
        public ColorTintData colorTint = null;
        /// <summary>
        /// 对应UnityEngine.UI.Selectable.Transition.SpriteSwap
        /// </summary>
        public SpriteSwapData spriteSwap = null;
        /// <summary>
        /// 对应UnityEngine.UI.Selectable.Transition.Animation
        /// </summary>
        public AnimationData animations = null;
        /// <summary>
        /// 对应UnityEngine.UI.Selectable.Navigation.Mode
        /// </summary>
        public int navigation;

        public override void Parse(JObject jObj)
        {
            base.Parse(jObj);
            JsonHelper.TryGetJObjBoolValByKey(jObj, "interactable", out interactable);
            // As Selectable.Transition, None is 0, ColorTint is 1, SpriteSwap is 2 and Animation
            // is 3. All three nested objects are read whatever this value is.
            JsonHelper.TryGetJObjIntValByKey(jObj, "transition", out transition);
            JsonHelper.TryGetJsonClsByKey<ColorTintData>(jObj, "colorTint", out colorTint);
            JsonHelper.TryGetJsonClsByKey<SpriteSwapData>(jObj, "spriteSwap", out spriteSwap);
            // The JSON key is "animation" while the field is named animations.
            JsonHelper.TryGetJsonClsByKey<AnimationData>(jObj, "animation", out animations);
            JsonHelper.TryGetJObjIntValByKey(jObj, "navigation", out navigation);
            JsonHelper.TryGetJObjStrValByKey(jObj, "targetGraphic", out targetGraphic);
        }
    }
}

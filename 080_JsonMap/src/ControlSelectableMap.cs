/*
 * Applies selectable settings from a JSON object to a ControlSelectable. Navigation mode and
 * transition type are parsed from enum names, Interactable is read as a bool, and the sprite and
 * color blocks are filled in place by their own maps. Absent keys leave current values, and a
 * non-object node or a null target is returned as is.
 */
using Newtonsoft.Json.Linq;
using SimpleJSON;
using Autofac;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(UICommon._3dpControl.ControlTransition.ControlSelectable))]
    public class ControlSelectableMap : IMap
    {
        public const string NavigationMode = "NavigationMode";
        public const string Interactable = "Interactable";
        public const string TranstionType = "TranstionType";
        public const string AssetSpriteBlock = "AssetSpriteBlock";
        public const string ColorBlock = "ColorBlock";


        public virtual object PopulateObject(object obj, JSONNode jsonNode)
        {
            if (jsonNode.Tag != JSONNodeType.Object || obj == null)
                return obj;

            UICommon._3dpControl.ControlTransition.ControlSelectable controlSelectable = obj as UICommon._3dpControl.ControlTransition.ControlSelectable;

            JSONObject jsonTarget = (JSONObject)jsonNode;

            // Both enum fields are parsed by member name with Enum.Parse, so the JSON holds names
            // such as None or Automatic, and an unrecognised name throws.
            if (jsonTarget.HasKey(NavigationMode)) controlSelectable.NavigationMode = (UnityEngine.UI.Navigation.Mode)System.Enum.Parse(typeof(UnityEngine.UI.Navigation.Mode), jsonTarget[NavigationMode].Value);
            if (jsonTarget.HasKey(Interactable)) controlSelectable.Interactable = jsonTarget[Interactable].AsBool;

            if (jsonTarget.HasKey(TranstionType)) controlSelectable.TranstionType = (UnityEngine.UI.Selectable.Transition)System.Enum.Parse(typeof(UnityEngine.UI.Selectable.Transition), jsonTarget[TranstionType].Value);
            // The sub-blocks are populated into the objects the selectable already holds, and
            // their return values are not assigned back.
            if (jsonTarget.HasKey(AssetSpriteBlock)) new AssetSpriteBlockMap().PopulateObject(controlSelectable.AssetSpriteBlock, jsonTarget[AssetSpriteBlock]);
            if (jsonTarget.HasKey(ColorBlock)) new ColorBlockMap().PopulateObject(controlSelectable.ColorBlock, jsonTarget[ColorBlock]);

            return obj;
        }
    }
}

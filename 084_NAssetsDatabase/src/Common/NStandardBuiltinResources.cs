/*
 * Central string keys naming the builtin UI sprites; AssetDatabase uses them both as table keys
 * and as Resources sub-paths under "GUIFactory/".
 */
namespace NAssetsDatabase.Common
{
    public class NStandardBuiltinResources
    {
        public static string UISprite = "Builtin/UISprite";
        public static string Background = "Builtin/Background";
        public static string InputFieldBackground = "Builtin/InputFieldBackground";
        public static string Knob = "Builtin/Knob";
        public static string Checkmark = "Builtin/Checkmark";
        public static string DropdownArrow = "Builtin/DropdownArrow";
        public static string UIMask = "Builtin/UIMask";
        /// <summary>
        /// This key has no entry in the AssetDatabase table, so IsBuiltinResource reports false for
        /// it.
        /// </summary>
        public static string UITriangle = "Builtin/UITriangle";
    }
}

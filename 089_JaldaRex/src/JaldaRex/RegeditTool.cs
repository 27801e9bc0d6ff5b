using Microsoft.Win32;

namespace JaldaRex
{
    /// <summary>Values in the registry (on Mono, its registry in the user's folder).</summary>
    public static class RegeditTool
    {
        public enum RegistryKeyRoot
        {
            CurrentUser,
            LocalMachine,
        }

        private static RegistryKey Root(RegistryKeyRoot root)
        {
            return root == RegistryKeyRoot.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
        }

        /// <summary>The value name under path as text; empty when it is not there.</summary>
        public static string GetRegisterValue(string path, string name, RegistryKeyRoot root)
        {
            using (var key = Root(root).OpenSubKey(path))
            {
                object value = key != null ? key.GetValue(name) : null;
                return value != null ? value.ToString() : string.Empty;
            }
        }

        /// <summary>Sets the value name under path (made if missing).</summary>
        public static void CreateRegisterKey(string name, string value, string path, RegistryKeyRoot root)
        {
            using (var key = Root(root).CreateSubKey(path))
                key.SetValue(name, value);
        }
    }
}

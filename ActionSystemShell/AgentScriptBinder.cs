using UnityEngine;

namespace ActionSystemShell
{
    /// <summary>
    /// Binds an agent's Lua script (luaScript: the script source a scene file names) to a scene node's
    /// object. A binder added from a scene file stays switched off (disabled) while the scene is edited;
    /// the scene player switches it on with ActiveScript while the scene plays and off again with
    /// UnActiveScript. Running the script belongs to the agent system (part 004), which finds the enabled
    /// binders.
    /// </summary>
    public class AgentScriptBinder : MonoBehaviour
    {
        public string luaScript;

        /// <summary>Adds a switched-off binder for the script to the object.</summary>
        public static void AddBinder(GameObject obj, string luaScript)
        {
            var binder = obj.AddComponent<AgentScriptBinder>();
            binder.luaScript = luaScript;
            binder.enabled = false;
        }

        public void ActiveScript()
        {
            enabled = true;
        }

        public void UnActiveScript()
        {
            enabled = false;
        }
    }
}

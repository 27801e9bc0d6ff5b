/*
 * Registers the plugin as an on-demand module whose initialization only logs; SetPluginEnable sets
 * the manager's shared switch.
 */
using UnityEngine;
using Tomato.Modularity;

namespace ObjectSelectPlugin.Scripts
{
	[Module(ModuleName = "ObjectSelectPlugin", OnDemand = true)]
	public class ObjectSelectPluginModule : IModule
	{
		public void Initialize(object parameter)
		{
			Debug.Log("ObjectSelectPluginModule Initialize");
		}
        public static void SetPluginEnable(bool flag)
        {
            ObjectSelectMgr.mSwitch = flag;
        }
	}
}

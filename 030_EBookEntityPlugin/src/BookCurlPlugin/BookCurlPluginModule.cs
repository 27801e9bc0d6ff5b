/*
 * Registers an on-demand module named EBookEntityPlugin; on initialization it publishes itself
 * through the static Instance and then runs Init.
 */
using EBookConvertPlugin.Scripts.BookFormat;
using ResFactory;
using GUISceneManager; // SceneMgr (112): its scene manager stands in 073
using Tomato.Modularity;
using UnityEngine;
using GarreLor;
using WindowsFormsApp1.VLSkinableControls;

namespace BookCurlPlugin
{
    [Module(ModuleName = "EBookEntityPlugin", OnDemand = true)]
    public class BookCurlPluginModule : IModule
    {
        /// <summary>
        /// Set by Initialize, so it stays null until the module system has initialized this module.
        /// </summary>
        public static BookCurlPluginModule Instance;

        private static BookCurl.BookPro bookPro;

        public void Initialize(object parameter)
        {
            Instance = this;
            Init();
        }

        private void Init()
        {
        }
    }
}

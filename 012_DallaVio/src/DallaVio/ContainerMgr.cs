/*
 * Keeps a process-wide registry of chemistry container components by container ID, with a display
 * name for each, and hands out their data as dictionaries. The first access to Instance builds the
 * manager and runs Init. Init binds the engine and container managers, points the engine's
 * database root at the streaming assets DataBase folder and starts container notifications, so
 * this setup happens before any registry call made through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DallaVio
{

    public class ContainerMgr
    {

        /// <summary>
        /// Both dictionaries share the same keys, and AddContainer and RemoveContainer always
        /// change them together.
        /// </summary>
        private readonly Dictionary<string, IVLabChemistryContainerComponent> containerList = new Dictionary<string, IVLabChemistryContainerComponent>();
        private readonly Dictionary<string, string> containerNameList = new Dictionary<string, string>();
        private static ContainerMgr instance;

        public static ContainerMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ContainerMgr();
                    instance.Init();
                }
                return instance;
            }
        }

        public RalvoRo.ChemistryContainer.ChemistryContainerMgr TransContainerMgr { get; private set; }
        public RalvoRo.ChemistryEngine.Interface.ChemistryEngineMgr EngineContainerMgr { get; private set; }

        public void Init()
        {
            EngineContainerMgr = RalvoRo.ChemistryEngine.Interface.ChemistryEngineMgr.Instance;
            TransContainerMgr = RalvoRo.ChemistryContainer.ChemistryContainerMgr.GetInstance();
            RalvoRo.ChemistryEngine.Interface.ChemistryEngineMgr.DatabaseRoot = Application.streamingAssetsPath + "/DataBase/";
            ContainerNotifyMgr.Init();
        }

        public void AddContainer(string containerID, string containerName, IVLabChemistryContainerComponent container)
        {
            // Indexer assignment replaces an existing entry, so re-adding an ID swaps the
            // component and name instead of throwing.
            containerList[containerID] = container;
            containerNameList[containerID] = containerName;
        }

        public Dictionary<string, object> GetContainer(string containerID)
        {
            if (containerList.TryGetValue(containerID, out IVLabChemistryContainerComponent container))
            {
                Dictionary<string, object> result = container.GetConatiner();
                return result;
            }

            // Unknown IDs return Helper's shared empty dictionary, not null; adding to it would
            // change every later miss.
            return Helper.NULL_DICTIONARY_OBJECT;
        }

        public void RemoveContainer(string containerID)
        {
            containerList.Remove(containerID);
            containerNameList.Remove(containerID);
        }

        public Dictionary<string, string> GetContainerNames()
        {
            // Returns the live dictionary, so later Add or Remove calls show through to callers
            // holding it.
            return containerNameList;
        }

        public void DestroyArt(string artID)
        {
            EngineContainerMgr.DestroyComponent(artID);
        }

    }
}

/*
 * Holds the loaded lab as a singleton: the LabModel, its source JSON, the settings and resource
 * wrappers, and one SceneModelInstance per scene ID, with currentSceneID selecting the active one.
 * SetData builds everything from a model, GetJson packs every scene back into the model and
 * serializes it, and SwitchFirstScene makes the first scene current, creating one if the lab has
 * none.
 */
using LitJson;
using System;
using System.Collections.Generic;
using Autofac;
using LabModel_2_0_0;
using LabDataConvert;

namespace RalvoRo
{
    public class LabModelInstance : Singleton<LabModelInstance>
    {
        public LabModel data = new LabModel();
        public JsonData jsonData = string.Empty;

        public SettingModelInstance settingModelInstance;

        public ResModelInstance resModelInstance = new ResModelInstance();

        public int currentSceneID;

        public Dictionary<int, SceneModelInstance> dicSceneModelInstance = new Dictionary<int, SceneModelInstance>();

        public LabModelInstance()
        {
            // The settings wrapper is resolved from the dependency-injection container rather than
            // created here.
            settingModelInstance = DependencyInjection.Container.Resolve<SettingModelInstance>();
        }

        public SceneModelInstance sceneModelInstance
        {
            get
            {
                // Null when currentSceneID has no registered scene.
                if (dicSceneModelInstance.TryGetValue(currentSceneID, out var outValue))
                {
                    return outValue;
                }
                return null;
            }
        }

        public void SetData(JsonData jsonData, LabModel data)
        {
            this.jsonData = jsonData;
            this.data = data;

            currentSceneID = data.currentSceneID;
            resModelInstance.SetData(data.resModel);

            // For duplicate scene IDs only the first scene gets an instance, since AddScene skips
            // known IDs.
            dicSceneModelInstance.Clear();
            for (var i = 0; i < data.labScenes.Count; i++)
            {
                AddScene(data.labScenes[i]);
            }

            settingModelInstance.SetData(data.settingModel);
        }

        public void Pack()
        {
            foreach (var kv in dicSceneModelInstance)
            {
                kv.Value.Pack();
            }
        }

        public string GetJson()
        {
            // Packing first copies the live instance state into data before it is converted.
            this.Pack();

            if (string.IsNullOrEmpty(data.createTime))
            {
                // The "s" format writes a sortable local timestamp with no time zone.
                data.createTime = DateTime.Now.ToString("s");
            }
    
            var srcVersion = "2.0.0";
            var dstVersion = "2.0.0";
            // Source and target versions are equal here; the converter's result is serialized if
            // it is JsonData or a LabModel, and any other result yields null.
            object obj = CompatibilityUtility.ConvertData(srcVersion, dstVersion, data);
            if (obj is JsonData)
            {
                return (obj as JsonData).ToJson();
            }
            else if (obj is LabModel)
            {
                return JsonMapper.ToJson(obj);
            }
            return null;
        }

        public void AddScene(SceneModel data)
        {
            if (!dicSceneModelInstance.ContainsKey(data.ID))
            {
                var sceneModelInstance = new SceneModelInstance();
                sceneModelInstance.SetData(data);
                // Scenes coming from SetData are already in labScenes, so only newly created
                // scenes are appended.
                if (!this.data.labScenes.Contains(data))
                {
                    this.data.labScenes.Add(data);
                }
                dicSceneModelInstance.Add(data.ID, sceneModelInstance);
            }
        }

        public void SwitchFirstScene()
        {
            SceneModel firstScene;
            if (data.labScenes.Count > 0)
            {
                firstScene = data.labScenes[0];
            }
            else
            {
                // An empty lab gets a new default scene, registered through AddScene so both the
                // list and the dictionary hold it.
                firstScene = new SceneModel();
                AddScene(firstScene);
            }

            currentSceneID = firstScene.ID;
            // Reloads the current scene's instance from its model, rebuilding its child wrappers.
            sceneModelInstance.SetData(firstScene);
        }
    }
}

using System;
using System.Collections;
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Scripts.Widget;
using GUISceneManager;
using UnityEngine;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    /// <summary>
    /// Plays an animal by its config's resource id (ANIMAL_CONFIG_FILE): the model scene, then an ANIMAL node, which
    /// the animal plug-in that FactoryConfig.xml names for that type builds (009's AnimalFactory).
    /// </summary>
    public class AnimalWarpper : AWarpperBase
    {
        public override IEnumerator Init()
        {
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.3f, "");
            yield return base.Init();
            EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.4f, "");
            yield return LoadScene(ModelScenePath, null, null);
        }

        public override IEnumerator Play(string param, Action<GameObject> playCallback)
        {
            bool finish = false;
            CurrentScene.CreateSceneNode(param, SceneNodeType.ANIMAL, (node, success) =>
            {
                finish = true;
                playCallback?.Invoke(success ? node.RealObject : null);
                LoadFinishTriggerEvent();
            }, node => { EventDispatcher.TriggerEvent(MessageField.UpdateLoading, 0.5f + node.Progress / 2, ""); });
            yield return new WaitUntil(() => finish);
        }
    }
}

/*
 * Brings up the HDAvatarPlugin module on demand. The constructor listens for that plugin's
 * finished message. WaitForInit asks the bootstrapper to load the module and then yields until the
 * message has set the flag.
 */
using HDAvatarEditer;
using Welrazo.MessageHelper;
using NDPluginsKit.TomatoModule;
using System.Collections;
using System.Collections.Generic;
namespace Player3DPPlugin.Scripts.InitFactory
{
    public class CharacterInit:IInitFactory
    {
        bool _isHdAvatarInit;
        public CharacterInit()
        {
            _isHdAvatarInit = false;
            MessageHelper.AddListener<List<InitResultInfo>>("HDAvatarPlugin_InitModuleFinished", (ResultInfo) =>
            {
                _isHdAvatarInit = true;
            });
        }
        public IEnumerator WaitForInit()
        {
            if (!_isHdAvatarInit)
            {
                Bootstrapper.Instance.LoadModule("HDAvatarPlugin");
            }
            yield return new UnityEngine.WaitUntil(() => _isHdAvatarInit);
        }
    }
   
}

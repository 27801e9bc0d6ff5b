/*
 * Registers an on-demand module whose Initialize hands a fixed app id and the release environment
 * to the AIAssistant singleton, with no question or answer callbacks.
 */
using Tomato.Modularity;
using UnityEngine;

namespace AISupport
{
    [Module(ModuleName = "AISupportPlugin", OnDemand = true)]
    public class AISupportModule : IModule
    {
        private const string AI_ID = "YOUR_APP_ID";
        private const ApiEnv API_ENV = ApiEnv.release;

        public void Initialize(object parameter)
        {
            Create();
        }

        private static void Create()
        {
            AIAssistant.Instance.Init(new AISetting(AI_ID, ApiEnv.release),null,null);
        }
    }

}

/*
 * Loads TerrainModulePlugin on demand and treats the bootstrapper's load result as readiness, so
 * WaitForInit finishes only once LoadModule has returned true.
 */
using System.Collections;
using NDPluginsKit.TomatoModule;
namespace Player3DPPlugin.Scripts.InitFactory
{
    public class TerrainInit:IInitFactory
    {
        bool _isTerrainInit;
        public TerrainInit()
        {
            _isTerrainInit = false;
        }

        public IEnumerator WaitForInit()
        {
            if (!_isTerrainInit)
            {
                _isTerrainInit= Bootstrapper.Instance.LoadModule("TerrainModulePlugin");
            }
            yield return new UnityEngine.WaitUntil(() => _isTerrainInit);
        }
    }
}

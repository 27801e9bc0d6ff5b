/*
 * Registers the Pagination module to load at start rather than on demand; its initialization only
 * logs.
 */
using Tomato.Modularity;
using UICommon._3dpControl;
using UnityEngine;

namespace PaginationControl {
    [Module(ModuleName = "Pagination", OnDemand = false)]
    public class PaginationModule : IModule {
        public void Initialize(object parameter) {
            Debug.Log("Module <PageSelector> Initialize");
        }
    }
}

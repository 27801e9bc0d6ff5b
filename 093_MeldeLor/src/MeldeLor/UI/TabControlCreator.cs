/*
 * Builds a tab control GameObject: a UI root sized by TabControlDefine, with a vertical layout
 * group, a content size fitter and a TabControl component. After TabControl.Initialize it attaches
 * navigation buttons inside the OptionContainer/Viewport child. It then sets the starting state to
 * the first tab, horizontal direction and top position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class TabControlCreator : ControlCreator
    {
        /// <summary>
        /// Used as the name of the created root object.
        /// </summary>
        const string ControlName = "TabControl";


        public override GameObject Create()
        {
            var tabpageRoot = UICreator.CreateUIElementRoot(ControlName, TabControlDefine.TabControlSize);

            var layout = tabpageRoot.AddComponent<VerticalLayoutGroup>(); 
            var sizeFitter = tabpageRoot.AddComponent<ContentSizeFitter>();
            var tabPageBehaviour = tabpageRoot.AddComponent<TabControl>();

            // Initialize runs before AddNavigation, which expects OptionContainer/Viewport to
            // exist under the root.
            tabPageBehaviour.Initialize();
            AddNavigation(tabpageRoot, tabPageBehaviour);
            tabPageBehaviour.CurrentSelectedIndex = 0;
            tabPageBehaviour.Direction = Direction.Horizontal;
            tabPageBehaviour.HorizontalPosition = HorizontalPosition.Top;
            return tabpageRoot;
        }

        private static void AddNavigation(GameObject tabpageRoot,TabControl tabPageBehaviour)
        {
            var navigationCreator = new NavigationCreator();
            var contentGameobject =
                tabpageRoot.transform.Find("OptionContainer/Viewport").gameObject;
            var naviGameObject =
                navigationCreator.Create(contentGameobject);
            // Assigns the TabControl explicitly and builds the button layout for the control's
            // current Direction right away.
            var naviBehaviour = naviGameObject.AddComponent<NavigationBehavior>();
            naviBehaviour.TabControl = tabPageBehaviour;
            naviBehaviour.UpdateLayout();
        }
    }
}

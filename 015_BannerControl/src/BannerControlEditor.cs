/*
 * Draws the inspector for a BannerControl. OnStart caches the target and looks up property handles
 * by name, hiding the pagination's Amount property. OnInspectorGUI then draws the shared fields on
 * each pass and adds the page-type popup only for the Multil window type. OnStart must run before
 * OnInspectorGUI, because the cached fields are null until then.
 */
using Inspector;
using Inspector.UI;
using static MeldeLor.UI.Banner;

namespace BannerControl
{
    [CustomEditorAttribute(typeof(BannerControl))]
    public class BannerControlEditor : global::Inspector.UI.Editor
    {
        private BannerControl _control;
        private IInspectorProperty _winType;
        private IInspectorProperty _pageType;
        private IInspectorProperty _axisType;
        private IInspectorProperty _loop;
        private IInspectorProperty _sprites;

        public override void OnStart()
        {
            base.OnStart();
            // The as cast yields null for any other target type, and the next line would then
            // throw.
            _control = inspectorObject.TargetObject as BannerControl;
            _control.PaginationControl.HideInspectorProperty("Amount");
            // These strings must match BannerControl's property names exactly. FindProperty
            // results are used unchecked.
            _winType = inspectorObject.FindProperty("WindowType");
            _pageType = inspectorObject.FindProperty("BannerMultilPageType");
            _axisType = inspectorObject.FindProperty("AxisType");
            _loop = inspectorObject.FindProperty("LoopBanner");
            _sprites = inspectorObject.FindProperty("ListSprites");
        }

        public override void OnInspectorGUI()
        {
            InspectorLayout.EnumPopup(_winType, "类型");
            InspectorLayout.EnumPopup(_axisType, "排列");
            InspectorLayout.BoolField(_loop, "自动播放");
            InspectorLayout.PropertyField(_sprites);

            // Uses the control's current WindowType, so the page-type popup follows the window
            // type being edited.
            switch (_control.WindowType)
            {
                case BannerWindowType.Single:
                    break;
                case BannerWindowType.Multil:
                    InspectorLayout.EnumPopup(_pageType, "视窗数量");
                    break;
                case BannerWindowType.PagedMultil:
                    break;
            }
        }
    }
}

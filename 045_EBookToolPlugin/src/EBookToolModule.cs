/*
 * Registers the plugin as an on-demand module and adds two menu entries. One opens the dialog for
 * publishing a new book resource, the other the dialog for looking up and editing an existing one.
 */
using NDPluginsKit.FrameworkAttribute;
using NDPluginsKit.UISystem;
using Tomato.Modularity;

namespace EBookToolPlugin
{
    [Module(ModuleName = "EBookToolPlugin", OnDemand = true)]
    public class EBookToolModule : IModule
    {
        public void Initialize(object parameter)
        {
            
        }

        [FrameworkMenuItem("电子课本/个人作品发布")]
        private static void OpenMenu()
        {
            FrameworkUIManager.GetInstance().OpenWnd<DlgCreateRes>(false);
           
        }
        #region 测试工具新上传

        [FrameworkMenuItem("电子课本/测试新上传工具")]
        private static void OpenNewUploadTool()
        {
            FrameworkUIManager.GetInstance().OpenWnd<DlgModifyRes>(false);
        }

        #endregion 测试工具新上传

    }
}

/*
 * Holds one entry of a package index: the scene's ID, the resource it loads from, an optional name
 * and a load mode. ScenesInfoParser fills it from the comma-joined index value, and ScenesPacker
 * writes it back in the same "ResourceID,Mode,SceneName" order.
 */
namespace GUISceneManager
{
    /// <summary>
    /// 存储的场景的信息，String结构通过','符号连接，例如：crapp://visuallib/PlatformDefaultStyle/GUIScene/Files/scene/teerung.ui,0
    /// </summary>
    public class SceneInfo
    {

        /// <summary>
        /// 场景的guid，如果是SceneBase，使用Package的BufferGuid；如果是SceneNode，使用SceneNode的Guid
        /// </summary>
        public string SceneID { get; set; }
        

        /// <summary>
        /// 资源的ResID或者资源源的路径（可以是.ui , .3dp  .bytes, .png等等）
        /// </summary>
        private string _resourceID;
        public string ResourceID { 
            get {
               
                return _resourceID;
            }

            // A null or empty value throws NullReferenceException, so a SceneInfo never holds an
            // empty ResourceID once set, though it stays null until the first set.
            set {
                if (string.IsNullOrEmpty(value))
                    throw new System.NullReferenceException("不能设置一个空的ResourceID");

                _resourceID = value;
            }
        }

        /// <summary>
        /// 场景的名字，不一定才程序中会用到
        /// </summary>
        public string SceneName { get; set; }

        /// <summary>
        /// Loading的模式
        /// </summary>
        public LoadMode Mode { get; set; } = LoadMode.Default;

        
    }
}

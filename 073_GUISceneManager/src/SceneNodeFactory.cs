using GUIScene;

namespace GUISceneManager
{
    /// <summary>
    /// Maps a node type to its class; any unlisted type returns null.
    /// </summary>
    static class SceneNodeFactory
    {
        public static SceneNode CreateSceneNode(SceneNodeType type)
        {
            SceneNode node = null;
            switch (type)
            {
                case SceneNodeType.Camera:
                    node = new CameraNode(type);
                    break;
                case SceneNodeType.GUI:
                    node = new CustomTypeNode(type);
                    break;
                case SceneNodeType.Link3DP:
                case SceneNodeType.Copy3DP:
                    node = new RootNode(type);
                    break;
                case SceneNodeType.Empty:
                    node = new EmptyNode(type);
                    break;
            }

            return node;
        }
    }
}

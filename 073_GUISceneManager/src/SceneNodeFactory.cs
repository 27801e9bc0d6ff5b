/*
 * Maps a node type to the SceneNode subclass that loads it. Camera and Empty get their own nodes,
 * GUI and the plug-in kinds get CustomTypeNode, bundle and model kinds get DefaultNode, and
 * Link3DP and Copy3DP get RootNode.
 */
using GUIScene;

namespace GUISceneManager
{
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
                case SceneNodeType.AVATAR3D_ONLINE:
                case SceneNodeType.ROOT_3DGEOMETRY_EARTH_SURFACE:
                case SceneNodeType.ROOT_3DGEOMETRY_HDP_PANORAMA:
                case SceneNodeType.ANIMAL:
                case SceneNodeType.BookEpub:
                case SceneNodeType.PDFDocument:
                    node = new CustomTypeNode(type);
                    break;
                case SceneNodeType.ASSET_BUNDLE:
                case SceneNodeType.PLAIN_ASSET_BUNDLE:
                case SceneNodeType.Model:
                    node = new DefaultNode(type);
                    break;
                case SceneNodeType.Link3DP:
                case SceneNodeType.Copy3DP:
                    node = new RootNode(type);
                    break;
                case SceneNodeType.Empty:
                    node = new EmptyNode(type);
                    break;
            }

            // Any type without a case, Unknown included, leaves node null, so callers must check
            // the result.
            return node;
        }
    }
}

/*
 * Maps a SceneNodeType to the SceneNode subclass that loads it. Camera gets CameraNode, and Model,
 * Partical and SkeletalModel share DefaultNode. Unknown and the listed content types go to
 * CustomTypeNode, UnityScene gets UnitySceneNode, both 3DP kinds get RootNode, and Empty gets
 * EmptyNode. A type not listed in the switch returns null, so a new enum value produces no node
 * until it is added here.
 */
namespace SceneMgr
{
    /// <summary>
    /// 场景节点创建工厂
    /// </summary>
    static class SceneNodeFactory
    {
        /// <summary>
        /// 创建场景节点
        /// </summary>
        /// <param name="type">节点类型</param>
        /// <returns>场景节点</returns>
        public static SceneNode CreateSceneNode(SceneNodeType type)
        {
            //初始化场景节点
            SceneNode sceneNode = null;

            //通过节点类型判断
            switch (type)
            {
                //摄像机节点
                case SceneNodeType.Camera:
                    {
                        sceneNode = new CameraNode(type);
                        break;
                    }

                //模型节点
                case SceneNodeType.Model:
                    {
                        sceneNode = new DefaultNode(type);
                        break;
                    }

                //粒子节点
                case SceneNodeType.Partical:
                    {
                        sceneNode = new DefaultNode(type);
                        break;
                    }

                //骨骼模型节点
                case SceneNodeType.SkeletalModel:
                    {
                        sceneNode = new DefaultNode(type);
                        break;
                    }

                //场景节点到此为自定义类型
                case SceneNodeType.Unknown:
                case SceneNodeType.VoxelTerrain:
                case SceneNodeType.Environment:
                case SceneNodeType.Animal:
                case SceneNodeType.Character:
                case SceneNodeType.Effect:
                case SceneNodeType.GUI:
                case SceneNodeType._3DPPT:
                case SceneNodeType.Panorama:
                case SceneNodeType.MultiPrecisionScene:
                case SceneNodeType.MultiPrecisionModel:
                case SceneNodeType.Shoe:
                case SceneNodeType.PDF:
                case SceneNodeType.PostEffect:
                case SceneNodeType.EPub:
                    {
                        // The node's constructor looks up a factory registered for its type. When
                        // CustomTypeLoader has none, the node later downloads its resource and
                        // chooses a handler by file name.
                        sceneNode = new CustomTypeNode(type);
                        break;
                    }

                //组场景节点
                case SceneNodeType.UnityScene:
                    {
                        sceneNode = new UnitySceneNode(type);
                        break;
                    }

                //作为3dp加载和拷贝加载的场景节点创建
                case SceneNodeType.Link3DP:
                case SceneNodeType.Copy3DP:
                    {
                        // Both 3DP kinds use RootNode. Copy3DP differs during loading: saved guids
                        // are dropped and, on completion, its nodes are moved into the outer root.
                        sceneNode = new RootNode(type);
                        break;
                    }

                //空节点
                case SceneNodeType.Empty:
                    {
                        sceneNode = new EmptyNode(type);
                        break;
                    }
            }

            //返回场景节点
            return sceneNode;
        }
    }
}

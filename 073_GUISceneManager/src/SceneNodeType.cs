namespace GUISceneManager
{
   /// <summary>
   /// Unknown is the zero value, so an unset field reads as Unknown.
   /// </summary>
   public  enum SceneNodeType
    {
        Unknown,//未知类型
        Empty,//空物体
        Camera,//摄像机
        Link3DP,//连接3DP
        Copy3DP,//拷贝3DP
        GUI//GUI3DP
    }
}

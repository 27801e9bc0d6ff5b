using UnityEngine;

namespace RalvoRo {
/// <summary>
/// 抽象GameStage接口
/// </summary>
public interface IGameStage {
    #region Property

    /// <summary>
    /// 判断是否使用AssetBundle
    /// </summary>
    bool IsUseAssetBundle { get; set; }

    /// <summary>
    /// 依据不同平台不同类型同步加载LabScene
    /// </summary>
    void Load();

    /// <summary>
    /// 依据不同平台不同类型异步加载LabScene
    /// </summary>
    void LoadAsync();

    /// <summary>
    /// 依据序号删除基准元素
    /// </summary>
    /// <param name="ObjID"></param>
    void DeleteLabObject(int ObjID);

    /// <summary>
    /// 获取LabScene中元素配置文件的根节点位置
    /// </summary>
    /// <returns></returns>
    Transform RootTransform();

    #endregion
}
}

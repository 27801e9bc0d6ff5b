using System.Collections.Generic;
using UnityEngine;

namespace SRInputPerformanceLib
{
  /// <summary>
  /// 关联物体管理器接口
  /// </summary>
  internal interface ISRObjectLinkMgr
  {
    /// <summary>
    /// 添加一组关联的物体
    /// </summary>
    /// <param name="entity1">关联的物体1</param>
    /// <param name="entity2">关联的物体2</param>
    /// <returns>是否添加成功，如果操作错误（例如重复添加、关联自己）则返回false</returns>
    bool AddEntityLink(GameObject entity1, GameObject entity2);

    /// <summary>
    /// 移除一组关联的物体
    /// </summary>
    /// <param name="entity1">关联的物体1</param>
    /// <param name="entity2">关联的物体2</param>
    /// <returns>是否移除成功，如果操作错误（例如移除不存在的关联关系、关联自己）则返回false</returns>
    bool RemoveEntityLink(GameObject entity1, GameObject entity2);

    /// <summary>
    /// 获取关联的实体的集合
    /// </summary>
    /// 不提供关联实体数量，如果需要数量，可直接使用IEnumerator<>里的方法
    /// <param name="entity">当前物体</param>
    /// <returns>关联物体集合的迭代器，如果entity不存在则返回的迭代器始终处于已完结（调用MoveNext()一定返回false）状态</returns>
    IEnumerable<GameObject> GetLinkedEntities(GameObject entity);
  }
}

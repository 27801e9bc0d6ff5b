/*
 * Declares the character-controller contract: it reports a Type, can be enabled, is bound to a
 * GameObject through SetControlObject, has a radius, and takes Move motions until Destroy.
 */
using System;
using UnityEngine;

namespace SRRpgCameraControlLib {
  /// <summary>
  /// 角色控制器
  /// 1。将构建一个代表在场景中角色的胶囊体
  /// 2。持有的类型的约束,使其在MoveType中指定所有动画、移动和处理碰撞的结果。
  /// </summary>
  public interface ISRCharacterController {
    Type type { get;}
    bool enabled { get;set;}
    GameObject gameObject { get;}
    float radius { get ;set;}
    void SetControlObject(GameObject gObject);
    void Move(Vector3 motion);
    void Destroy();
  }
}

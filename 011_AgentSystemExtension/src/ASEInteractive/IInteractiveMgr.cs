namespace ASEInteractive
{
    using SRInputDeviceLib;
    using SRInputInteractiveLib;
    using SRInputPerformanceLib;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// This is the interaction manager API for scripts. Most methods take the int id returned when
    /// an interactive was added.
    /// </summary>
    public interface IInteractiveMgr
    {
        /// <summary>
        /// 获取或设置data
        /// </summary>
        /// <value>获取或设置data</value>
        /// <seealso cref="SRInputInteractiveLib.SRInteractiveData" />
        SRInteractiveData data { get; set; }

        /// <summary>
        /// T selects the performance component type to attach; the returned id is what later calls
        /// use.
        /// </summary>
        int AddPerformanceInteractive<T>(ILuaInteractiveInfo info) where T: ISRPerformance;

        /// <summary>
        /// 增加可交互
        /// </summary>
        /// <param name="info">
        ///     info.root:该可交互所属的根物体。
        ///     info.objpath:该可交互物体相对于根物体（进行偏移）的偏移路径。（类似于"root/parent/target/obj",
        ///                  root表示交互根物体(即在调用该方法的时候传递的gameobject)，实际上，该路径的为target）
        ///     info.OnClick:点击回调,当可交互物体触发鼠标单击事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件前设置，否则影响用户体验。
        ///     info.OnDbClick:双击回调,当可交互物体触发鼠标双击事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件前设置，否则影响用户体验。
        ///     info.OnDrag:拖拽回调(UNIT)，当可交互物体触发拖拽事件后，会每帧调用该回调,回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件后设置，否则影响用户体验。
        ///     info.OnDragBegin:拖拽开始回调,当可交互物体开始触发拖拽事件后，会调用该回调,回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件后设置，否则影响用户体验。
        ///     info.OnDragEnd:拖拽结束回调,当可交互物体拖拽事件被结束后，会调用该回调,回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件后设置，否则影响用户体验。
        ///     info.OnClickDown:按下回调,当可交互物体触发按下鼠标事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件前设置，否则影响用户体验。
        ///     info.OnClickUp:松开回调,当可交互物体触发松开鼠标事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件前设置，否则影响用户体验。
        ///     info.OnPositionChange:移动回调,当可交互物体触发移动事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件后设置，否则影响用户体验。
        ///     info.OnPress:按住回调,当可交互物体触发按住鼠标事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件前设置，否则影响用户体验。
        ///     info.OnDrop:抬起回调,当可交互物体触发抬起鼠标事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件前设置，否则影响用户体验。
        ///     info.OnPointEnter:进入回调,当可交互物体触发鼠标进入事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件前设置，否则影响用户体验。
        ///     info.OnPointExit:退出回调,当可交互物体触发鼠标离开事件后，会调用该回调，回调参数中主要使用了strParam，用
        ///                  来携带外部额外参数。该属性必须在添加交互组件前设置，否则影响用户体验。
        ///     info.strParam:外带数据内容
        ///     info.type:外带数据内容
        /// </param>
        int AddAutoReleaseInteractive<T>(ILuaInteractiveInfo info) where T: ISRPerformance;

        /// <summary>
        /// This combines performance and auto-release adding; it returns an id like the other Add
        /// methods.
        /// </summary>
        int AddPerformanceAutoReleaseInteractive<T>(ILuaInteractiveInfo info) where T: ISRPerformance;

        /// <summary>
        /// The key defaults to an empty string when not given.
        /// </summary>
        void SetCallBack<T>(int id, ILuaInteractiveInfo info, string key = "") where T: ISRPerformance;

        /// <summary>
        /// The bounds are given as a center and a size.
        /// </summary>
        void SetMoveBounds(int id, Vector3 Center, Vector3 size);
        void SetMoveComponentClimbEnable(int id, bool enable);

        /// <summary>
        /// 设置移动时交互体所处的平面类型,进行拖动时，由于设置了该平面，之后拖动的路径为指定的托动平面的偏移量，使用方法可参考SetMovePlane
        /// </summary>
        /// <param name="id"></param>
        /// <param name="planeType">PlaneType类型，当类型为自定义时，为法向量。SRPlaneType.Custom</param>
        /// <param name="point">当planeType为PlaneType类型时为点坐标，RotateType为自定义时为法向量坐标</param>
        void SetMovePlane(int id, int planeType, Vector3 point);
        /// <summary>
        /// This overload takes the plane normal directly instead of a plane type code.
        /// </summary>
        void SetMovePlane(int id, Vector3 normal, Vector3 point);
        void SetIsKeepOriginalOffset(int id, bool isKeep);
        /// <summary>
        /// The limit is a box given by center and size, with an anchor and an angle.
        /// </summary>
        void SetPrisonLimit(int id, Vector3 center, Vector3 size, Vector3 anchor, Vector3 angle);
        void ClearPrisonLimit(int id);
        void SetPrisonLock(int id, bool isLock);
        /// <summary>
        /// T selects which attached component the multi-handle setting applies to.
        /// </summary>
        void SetMutilHandleControlSupport<T>(int id, bool isSupport) where T: ISRPerformance;
        void SetTypeOfGetMoveSpeed(int id, int nType);
        /// <summary>
        /// Max comes before Min in the argument order.
        /// </summary>
        void SetRotateRange(int id, int PlaneType, float Max, float Min);
        void SetRotateAxies(int id, int rotateAxies);
        void SetRotateMode(int nInteractiveId, RotateMode mode);
        void SetSupport(int nInteractiveId, SupportDevice device);
        void SetPlaneRotateEnable (int nInteractiveId);
        void SetRotateOffset(int nInteractiveId, float angel);

        /// <summary>
        /// 移除交互组件
        /// </summary>
        void RemoveInteractive<T>(int id) where T: ISRPerformance;
        /// <summary>
        /// Max comes before Min here too, as in SetRotateRange.
        /// </summary>
        void SetPartSliderRange(int id, int PlaneType, float Max, float Min);

        /// <summary>
        /// 增加鼠标空白处点击的回调
        /// </summary>
        void AddClickBlank(string key, Action action);

        /// <summary>
        /// 删除鼠标空白处点击的回调
        /// </summary>
        void DelClickBlank(string key, Action action);

        /// <summary>
        /// 增加鼠标空白处双击的回调
        /// </summary>
        void AddDoubleClickBlank(string key, Action action);

        /// <summary>
        /// 删除鼠标空白处双击的回调
        /// </summary>
        void DelDoubleClickBlank(string key, Action action);

        /// <summary>
        /// 当结束交互操作和开始交互操作时将会回调这个方法
        /// </summary>
        void AddInteractiveWork(Action<ulong, string, string, string> action);

        /// <summary>
        /// 移除交互操作回调监听
        /// </summary>
        void RemoveInteractiveWork(Action<ulong, string, string, string> action);

        /// <summary>
        /// 监听快捷按键
        /// </summary>
        void AddKeysClick(HashSet<VLKeyCode> keycodes, Action<string, float> action);

        /// <summary>
        /// 删除快捷按键
        /// </summary>
        void DelKeysClick(HashSet<VLKeyCode> keycodes);

        /// <summary>
        /// 设置自定义光标图标，默认加载的是Assets/Resources/下的文件
        /// </summary>
        /// <param name="id">交互体id</param>
        /// <param name="Type">交互类型，在SRPerformanceType内</param>
        void RegisterComponentCursor(int id, string Type, string name);
        /// <summary>
        /// The returned index refers to the hand driving the interactive with this id.
        /// </summary>
        int GetHandIndex(int id);
        SRPerformanceCursorViewModel GetViewModel(int id);
        void SetIgnoreGameObjects(int id, string[] paths);
        void SetMoveIgnorePartsByPath(int id, string[] paths);
        void SetInteractiveComponentControl<T>(int id, bool bEnable) where T: ISRPerformance;
        void SetTimeLengthToGetSpeed(int id, float length);
        void EnableDragTimespeed(int id, bool enable);
        /// <summary>
        /// This takes a ulong id and an object path, unlike most methods here, which take an int
        /// id.
        /// </summary>
        void SetRotateOffsetAngle(ulong id, string objpath, int rotateAxies, Vector3 v3offeset);
        /// <summary>
        /// The result is nullable; the returned area id is what RemoveLimitArea needs.
        /// </summary>
        int? AddLimitArea(int id, int type, Vector2 min, Vector2 max);
        void RemoveLimitArea(int id, int areaId);
        void ClearLimitArea(int id);
        void RefreshLimitArea(int id);
        void SetRotateObject(int id, GameObject vlgo, string objpath);
        void AddIgnoreObject(int id, GameObject target);
        void RemoveIgnoreObject(int id, GameObject target);
        void ClearIgnoreList(int id);
        void SetGlobalClimbEnable(bool enable);
        void SetShakeAngleLimit(int id, float angle);
        void TransformPerformanceMode(string mode);

        /// <summary>
        /// 添加射线修饰
        /// </summary>
        /// <param name="type">执行修饰的圣体的类型</param>
        /// <param name="method"> 修饰方法</param>
        void AddRaycastMethod(int id, string type, string method);

        /// <summary>
        /// 获取第一个命中的点
        /// </summary>
        /// <param name="id">射线的id</param>
        Vector3? GetFirstHitPoint(int id);

        /// <summary>
        /// 获取第一个命中的结果
        /// </summary>
        /// <param name="id">射线的id</param>
        RaycastResult GetFirstResult(int id);

        /// <summary>
        /// 获取射线的重力
        /// </summary>
        Vector3 GetRaycastGravity(int id);

        /// <summary>
        /// 获取射线的产生模式
        /// </summary>
        /// <param name="id">射线的id</param>
        SRRaySegmentGeneratorMode GetRaycastMode(int id);

        /// <summary>
        /// 获取射线的速度
        /// </summary>
        /// <param name="id">射线的id</param>
        float GetRaycastVelocity(int id);

        /// <summary>
        /// 清除所有修饰
        /// </summary>
        /// <param name="id">射线的id</param>
        void RemoveAllMethod(int id);

        /// <summary>
        /// 清除指定圣体的修饰
        /// </summary>
        /// <param name="id">射线的id</param>
        void RemoveModelMethod(int id, string type);

        /// <summary>
        /// 撤销射线扩展
        /// </summary>
        /// <param name="id">射线的id</param>
        void RemoveRaycastMethod(int id, string type, string method);


        /// <summary>
        /// 设置障碍层mask
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetBarrierLayerMask(int id, LayerMask mask);

        /// <summary>
        /// 设置障碍时的射线颜色
        /// </summary>
        /// <param name="id">射线的id</param>
        /// <param name="r">Red值</param>
        /// <param name="g">Green值</param>
        /// <param name="b">Blue值</param>
        /// <param name="a">Alpha值</param>
        void SetBarrierLineColor(int id, float r, float g, float b, float a = 1f);

        /// <summary>
        /// 设置默认射线的颜色
        /// </summary>
        /// <param name="r">Red值</param>
        /// <param name="g">Green值</param>
        /// <param name="b">Blue值</param>
        /// <param name="a">Alpha值</param>
        void SetDefaultLineColor(int id, float r, float g, float b, float a = 1f);

        /// <summary>
        /// 设置射线的宽度
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetLineWidth(int id, float width);

        /// <summary>
        /// 设置射线的重力
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetRaycastGravity(int id, Vector3 gravity);

        /// <summary>
        /// 设置射线层掩码
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetRaycastLayer(int id, LayerMask layer, bool oppositeLayer);

        /// <summary>
        /// 设置射线模式
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetRaycastMode(int id, string type = "StraightLine");

        /// <summary>
        /// 设置射线的速度
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetRaycastVelocity(int id, float velocity);

        /// <summary>
        /// 设置射线的步长
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetSegmentLength(int id, float length);

        /// <summary>
        /// 设置是否显示射线
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetShowLineEnable(int id, bool able);

        /// <summary>
        /// 设置是否命中后显示不同的颜色
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetShowLineOnHit(int id, bool bHit);

        /// <summary>
        /// 设置检测的层
        /// </summary>
        /// <param name="id">射线的id</param>
        void SetTargetLayerMask(int id, LayerMask mask);
    }
}

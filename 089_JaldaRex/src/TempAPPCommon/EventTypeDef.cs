using UnityEngine;
using TempAPPCommon;

namespace TempAPPCommon
{
    /// <summary>
    /// 系统维护的通知事件类型
    /// 各个模块通过NotifyEvent必须通过下面的Tag类型进行通知
    /// </summary>
    public enum EventTypeDef
    {
        /// <summary>
        /// Members after None take implicit values, so each one's number depends on its position;
        /// inserting or reordering shifts every later value and breaks any stored or sent number.
        /// </summary>
        None = 0,
        NewSceneLoaded,                 //新场景加载完成
        SavePPTFile,                    //保存PPT
        CancelOpenPPTFile,              //取消打开PPT
        /// <summary>
        /// PlaySceneLoadingStart is a different kind from PlaySceneLoading, which names the
        /// in-progress state.
        /// </summary>
        PlaySceneLoadingStart,          //开始播放场景加载
        PlaySceneLoading,               //播放场景加载中
        BeforeApplicationQuit,          //程序退出前
        ApplicationQuit,                //真正退出程序
        OnAddItem,                      //添加了新的文本或者图片元素
        OnItemDelete,                   //元素被删除
        EditSelectItem,                 //编辑状态下选中了文字
        EditSelectListChange,           //编辑状态下选中了文字个数改变
        EditSelectPage,                 //编辑状态下被编辑的Page改变了
        EditDeleteItemObject,           //删除编辑的gameobject对象
        ShowTextPropertyPanel,          //选中了Text
        RemovePPTPage,                  //删除了一个page
        UpdateTextSelection,            //刷新TextSelection
        HideEditInputField,             //隐藏文本编辑输入框
        PreviewSelectPageIdx,           //预览编辑界面选中了页面索引
        OnRefreshKnowledgeCard,         //刷新知识卡
        KnowledgeCards_InsertClassificationOne,     //刷新一个知识包
        KnowledgeCards_RemoveClassificationOne,     //删除一个知识包
        KnowledgeCards_Update,                      //刷新知识分类合集
        BackdropChange,                 //背景属性更改
        UpdateStencilUseToggle,         //修改模板使用状态
        OnItemTransformChange,          //元素位置发生刷新了

        ControlInput,                   //控制插入文本等操作

        RichText,                       //富文本

        AddNewAction,                   //添加了一个新的动作
        DeleteAction,                   //删除一个action
        ReplaceAction,                  //替换一个action
        OnRefreshActionItemPos,         //动作位置发生变化，文件需要操作下一个action了
        RefreshCurrPageAction,          //编辑状态下，修改了page的内容．需要刷新action
        ShowEditPageAction,             //显示page对象编辑时的动作列表
        UpdateSwitchPageEffect,         //刷新页面切换效果
        UpdateUserDefinedSound,         //修改给动作继承用户自定义的声音
        EditTrackStencilSelected,       //轨迹编辑已经选中了
        WindowSizeChanged,              //设计窗口发生变化了
        OnPageSwitchBegin,              //页面切入，切出动作开始
        OnEndingPage,                   //页面即将退出
        OnPageAnimationEnd,             //页面动画结束
        OpenEditToolView,               //打开了编辑工具面板
        OnPlayPage,                     //点击播放按钮
        EnterPlayMode,                  //进入播放模式
        EnterEdit,                      //进入编辑模式
        ExitEdit,                       //退出编辑模式
        OnExitPlayMode,                 //退出播放模式
        DlgInsertView,                  //编辑，打开，保存的弹窗
        ExpandPicEdotToolView,          //展开图片面板
        OnPlaneHandleAdjustEnd,         //控制手柄调整结束
        TextInputEndEdit,               //文字输入结束
        FileDirty,                      //文件脏了
        ShowStartMenuBar,               //编辑状态下显示菜单栏
        UndoModiFyTextUi,               //撤销文本框修改
        /// <summary>
        /// EndRecordPosition comes before StartRecordPosition in the list; the order of members
        /// sets their numbers only and says nothing about the order in which they fire.
        /// </summary>
        EndRecordPosition,              //结束文本框信息保存
        StartRecordPosition,            //开始文本框信息保存
        UndoEnd,                        //结束撤销
        RedoEnd,                         //结束重做
        DoCopy,                         //执行复制命令
        DoPaste,                        //执行粘贴命令
        DoCut,                          //执行剪切命令
        ClipboardEmpty,                 //剪贴板数据空了
        OnMenuBarBtnClickDown,          //工具菜单按钮按下
        OnMenuBarBtnClickUp,            //工具菜单按钮抬起
        OnMenuBarEditEnd,               //所有菜单操作结束
        OnMenuBarEditStart,             //菜单操作开始
        CurrentSeleEffect,              //选择了当前说明动画
        StartPlay,                      //用于监听播放开始
        PageEffectModifyView,           //页面效果，管理视图
        /// <summary>
        /// OnWindowSize and WindowSizeChanged are distinct kinds; a handler on one never receives
        /// the other.
        /// </summary>
        OnWindowSize,                   //窗口大小变化
        NetworkError,                   //网络错误发生了
        ItemEnterFullScreen,            //元素进入全屏状态
        ItemExitFullPlay,               //元素退出全屏状态
        OnMouseCtrlScale,               //鼠标控制缩放
        SetScarte,                      //可以设置缩放线遮罩
        CtrlScaleChange,                //缩放发生变化
        /// <summary>
        /// The three gizmo drag kinds form a start, ongoing, end sequence; a handler that begins
        /// work on the start kind should expect the end kind to close it.
        /// </summary>
        OnCustomGizmoOprateStart,       //手柄开始进行拖动操作
        OnCustomGizmoOprating,          //手柄正在进行拖动
        OnCustomGizmoOprateEnd,         //手柄结束拖动操作
        RefreshTextMenuBar,             //刷新文字编辑菜单
        CloseEffectView,                //关闭编辑效果界面
        ParsePage,                      //打开页面，解析页面或者查看页面
        ParsePageSuccess,               //解析页面成功
        DelCardItem,                    //删除知识卡按扭
        DoPastePage,                    //知识卡页面粘贴
        RefreshShapeEditRelatedUI,      //刷新形状编辑界面及关联菜单
        CloseShapeMoreEditPanel,        //关闭形状内部编辑界面
        RefreshShapeStylePanel,           //刷新形状样式面板
        RefreshShapeFillAndOutlineColor,  //刷新填充色和描边色
        ToolTemplateBuildStepChange,     //工具模板的编辑步骤发生变化
        ToolTemplateCurrentStepChange, //工具模板当前选中的步骤发生变化
        ToolTemplatePlayStateChange,        //播放状态
        ToolTemplateStepBtnClick,           //步骤按扭，在播放时切换步骤会用到

        OnStartApplyTheme,                  //开始应用主题背景
        OnApplyThemeComplete,               //完成应用主题背景

        CameraChangePos,                //相机位置无跳跃性大变化

        /// <summary>
        /// ItemEnterFullScreenPlay and ItemExitFullScreenPlay are separate kinds from
        /// ItemEnterFullScreen and ItemExitFullPlay, with different numbers, so listeners must
        /// subscribe to the exact kind that is raised.
        /// </summary>
        ItemEnterFullScreenPlay,        //元素进入全屏
        ItemExitFullScreenPlay,           //元素退出全屏

        OnInsertImageFail,                  //插入图片失败
        SetAsLastSlibing,                //设置元素显示到最上层
        OnEndDragEnternalFile,          // 外部文件拖进来
        UpdateMenuBarText,              // 需要刷新菜单编辑

        OnStateChange,                  //切状态

        UpdataImageCutType,         //裁剪类型更换

        ExitCuting,                 //退出裁剪模式

        /// <summary>
        /// NewSceneLoadedReal sits near the end, far from NewSceneLoaded, yet it is meant to follow
        /// it; appending it here rather than beside NewSceneLoaded keeps earlier values unchanged.
        /// </summary>
        NewSceneLoadedReal, //场景实际加载完成，意思就是在NewSceneLoaded后在做一次刷新

        RefreshFormExpandPanelActive,  //需要刷新表格扩张界面

        /// <summary>
        /// New kinds should be appended after FormTextUpdate so existing numbers stay stable.
        /// </summary>
        FormTextUpdate,  //表格文字更新
    }    

} // namespace TempAPPCommon

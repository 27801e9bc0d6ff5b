/*
 * Exposes the lab's global settings as named properties over a SettingModel and broadcasts changes
 * to listeners. Each property reads or writes a field in one section of data: common, circuit,
 * electromagnetism, optics, dynamics, time control or chemistry. Most setters skip unchanged
 * values, then fire their typed event, then the general event for common toggles, and last the
 * string-keyed listeners added through AddListener. GetValue, SetValue and NotifyChangeEvent find
 * properties by reflection on their exact public names, so those names serve as the setting keys.
 * SetData swaps the whole model and resynchronises the global game scale.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine.Events;
using LabModel_2_0_0;
using RalvoRo.LabFramework;
using Autofac;

namespace RalvoRo
{
    /// <summary>
    /// The attribute flags this class with Singleton = true for registration.
    /// </summary>
    [RegisterAttribute(Singleton = true)]
    public class SettingModelInstance : IGlobalSetting
    {
        /// <summary>
        /// SetData replaces this reference, and every property below reads and writes through it.
        /// Assigning the field directly skips the scale sync that SetData does.
        /// </summary>
        public SettingModel data = new SettingModel();

        /// <summary>
        /// Listener sets keyed by property name. An entry is created on the first AddListener for a
        /// key and stays after its last listener is removed.
        /// </summary>
        private Dictionary<string, SettingEvent> settingEvents = new Dictionary<string, SettingEvent>();

        #region Setting数据

        /// <summary>
        /// Fired with no argument after any of the five common display toggles changes, after that
        /// toggle's own typed event. The SuoFangBiLi scale setting does not fire it.
        /// </summary>
        private SettingChangeEvent onGeneralSettingChanged = new SettingChangeEvent();

        /// <summary>
        /// Each typed event carries the new value. They are exposed read-only through the On…
        /// properties, so callers can subscribe but cannot replace them, and subscriptions outlive
        /// SetData because the events live on this object, not in data.
        /// </summary>
        private SettingBoolChangeEvent onQiDongYinXiaoChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onXianShiSunHuaiChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onXianShiDuShuChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onXianShiXuHaoChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onShiJianKongZhiChanged = new SettingBoolChangeEvent();
        private SettingFloatChangeEvent onSuoFangBiLiChange = new SettingFloatChangeEvent();

        /// <summary>
        /// Kept only here, not in data, so it starts at 0.003 for each instance and SetData leaves
        /// it unchanged.
        /// </summary>
        private float elelineRaidus = 0.003f;

        private SettingBoolChangeEvent onXianShiDaoXianDianLiuChange = new SettingBoolChangeEvent();

        private SettingBoolChangeEvent onXianShiDianChangXianChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onXianShiDengShiXianChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onXianShiCiGanXianChanged = new SettingBoolChangeEvent();

        private SettingBoolChangeEvent onXianShiJiaoDuChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onXianShiFanSheGuangXianChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onXianShiGuangLuFangXiangChanged = new SettingBoolChangeEvent();
        private SettingBoolChangeEvent onXianShiChengXiangChanged = new SettingBoolChangeEvent();

        private SettingBoolChangeEvent onKongQiZuLiChanged = new SettingBoolChangeEvent();
        private SettingFloatChangeEvent onZhongLiJiaSuDuChanged = new SettingFloatChangeEvent();
        private SettingBoolChangeEvent onYunDongGuiJiChanged = new SettingBoolChangeEvent();

        #endregion

        #region IGlobalSetting接口实现

        /// <summary>
        /// Only the scale is pushed out. SuoFangBiLi's setter fires OnSuoFangBiLiChange and the
        /// "SuoFangBiLi" listeners even when the scale is the same, while every other setting in
        /// the new model changes without any event.
        /// </summary>
        public void SetData(SettingModel data)
        {
            this.data = data;
            // Setting GameScale here and again through the setter leaves GameScale and
            // data.commonSetting.suoFangBiLi equal.
            GameObjScale.GameScale = data.commonSetting.suoFangBiLi;
            SuoFangBiLi = data.commonSetting.suoFangBiLi;
        }

        /// <summary>
        /// 根据Setting项名称获取Setting数据
        /// </summary>
        /// <param name="settingKey">Setting项名称</param>
        /// <returns>Setting数据</returns>
        public object GetValue(string settingKey)
        {
            // GetProperty with only a name is case-sensitive and finds public properties only. So
            // "QiDongYinXiao" works but "qiDongYinXiao" returns null, as does any unknown key.
            PropertyInfo setValue = GetType().GetProperty(settingKey);
            if (setValue != null)
            {
                // Value types come back boxed; a bool setting returns a boxed bool that the caller
                // must cast.
                return setValue.GetValue(this, null);
            }
            return null;
        }

        /// <summary>
        /// 根据Setting项名称设置Setting数据
        /// </summary>
        /// <param name="settingKey">Setting项名称</param>
        /// <param name="value">Setting数据</param>
        public void SetValue(string settingKey, object value)
        {
            PropertyInfo setValue = GetType().GetProperty(settingKey);
            if (setValue != null)
            {
                // This goes through the property setter, so the usual equality check and events
                // run. The value must already be the property's type (a boxed float for
                // SuoFangBiLi, not a double). A read-only property such as TableHeight has no
                // setter, so PropertyInfo.SetValue throws.
                setValue.SetValue(this, value, null);
            }
            else
            {
                // An unknown key is only logged, not thrown, so a misspelt key leaves every
                // setting unchanged.
                Debug.LogErrorFormat("[GlobalSetting] unrecognized setting item: {0}", settingKey);
            }
        }

        /// <summary>
        /// 添加监听Setting修改事件
        /// </summary>
        /// <param name="settingKey">Setting项名称</param>
        /// <param name="onSettingChanged">Setting事件监听函数</param>
        public void AddListener(string settingKey, UnityAction<object> onSettingChanged)
        {
            if (settingEvents.ContainsKey(settingKey))
            {
                settingEvents[settingKey].AddListener(onSettingChanged);
            }
            else
            {
                // Keys are not checked against property names. A listener added under a misspelt
                // key is never called, because notifications use only real property names.
                settingEvents[settingKey] = new SettingEvent();
                settingEvents[settingKey].AddListener(onSettingChanged);
            }
        }

        /// <summary>
        /// 移除监听Setting修改事件
        /// </summary>
        /// <param name="settingKey">Setting项名称</param>
        /// <param name="onSettingChanged">Setting事件监听函数</param>
        public void RemoveListener(string settingKey, UnityAction<object> onSettingChanged)
        {
            // Removing from a key that was never added does nothing.
            if (settingEvents.ContainsKey(settingKey))
            {
                settingEvents[settingKey].RemoveListener(onSettingChanged);
            }
        }

        /// <summary>
        /// Called last in each setter, after the field is written, so the value read back is the
        /// new one. The reflection lookup runs only when someone has listened on that key.
        /// </summary>
        private void NotifyChangeEvent(string settingKey)
        {
            if (settingEvents.ContainsKey(settingKey))
            {
                // The string must match the property name exactly. If a property is renamed but
                // the string passed from its setter is not, listeners registered under the new
                // name stop hearing about it.
                PropertyInfo setValue = GetType().GetProperty(settingKey);
                if (setValue != null)
                {
                    // Listeners receive the property getter's result boxed as object; for
                    // SuoFangBiLi that is GameObjScale.GameScale.
                    settingEvents[settingKey].Invoke(setValue.GetValue(this, null));
                }
            }
        }

        #endregion

        #region 常用设置

        /// <summary>
        /// 常用设置变更事件
        /// </summary>
        public SettingChangeEvent OnGeneralSettingChanged
        {
            // Returns the same event instance every time.
            get { return onGeneralSettingChanged; }
        }

        /// <summary>
        /// 启动音效
        /// </summary>
        public bool QiDongYinXiao
        {
            get => data.commonSetting.qiDongYinXiao;
            set
            {
                // An equal value returns early, so a no-op write fires no event of any kind.
                if (data.commonSetting.qiDongYinXiao == value)
                {
                    return;
                }

                data.commonSetting.qiDongYinXiao = value;
                // Typed listeners run before the general and keyed ones. A handler here that reads
                // this setting already sees the new value.
                OnQiDongYinXiaoChanged.Invoke(value);
                OnGeneralSettingChanged.Invoke();
                NotifyChangeEvent("QiDongYinXiao");
            }
        }

        public SettingBoolChangeEvent OnQiDongYinXiaoChanged
        {
            get { return onQiDongYinXiaoChanged; }
        }

        /// <summary>
        /// 显示损坏
        /// </summary>
        public bool XianShiSunHuai
        {
            get => data.commonSetting.xianShiSunHuai;
            set
            {
                if (data.commonSetting.xianShiSunHuai == value)
                {
                    return;
                }

                data.commonSetting.xianShiSunHuai = value;
                OnXianShiSunHuaiChanged.Invoke(value);
                OnGeneralSettingChanged.Invoke();
                NotifyChangeEvent("XianShiSunHuai");
            }
        }

        public SettingBoolChangeEvent OnXianShiSunHuaiChanged
        {
            get { return onXianShiSunHuaiChanged; }
        }

        /// <summary>
        /// 显示读数
        /// </summary>
        public bool XianShiDuShu
        {
            get => data.commonSetting.xianShiDuShu;
            set
            {
                if (data.commonSetting.xianShiDuShu == value)
                {
                    return;
                }

                data.commonSetting.xianShiDuShu = value;
                OnXianShiDuShuChanged.Invoke(value);
                OnGeneralSettingChanged.Invoke();
                NotifyChangeEvent("XianShiDuShu");
            }
        }

        public SettingBoolChangeEvent OnXianShiDuShuChanged
        {
            get { return onXianShiDuShuChanged; }
        }

        /// <summary>
        /// 显示序号
        /// </summary>
        public bool XianShiXuHao
        {
            get => data.commonSetting.xianShiXuHao;
            set
            {
                if (data.commonSetting.xianShiXuHao == value)
                {
                    return;
                }

                data.commonSetting.xianShiXuHao = value;
                OnXianShiXuHaoChanged.Invoke(value);
                OnGeneralSettingChanged.Invoke();
                NotifyChangeEvent("XianShiXuHao");
            }
        }

        public SettingBoolChangeEvent OnXianShiXuHaoChanged
        {
            get { return onXianShiXuHaoChanged; }
        }

        /// <summary>
        /// 实时控制
        /// </summary>
        public bool ShiJianKongZhi
        {
            get => data.commonSetting.shiJianKongZhi;
            set
            {
                if (data.commonSetting.shiJianKongZhi == value)
                {
                    return;
                }

                data.commonSetting.shiJianKongZhi = value;
                OnShiJianKongZhiChanged.Invoke(value);
                OnGeneralSettingChanged.Invoke();
                NotifyChangeEvent("ShiJianKongZhi");
            }
        }

        public SettingBoolChangeEvent OnShiJianKongZhiChanged
        {
            get { return onShiJianKongZhiChanged; }
        }

        /// <summary>
        /// 缩放比例
        /// </summary>
        public float SuoFangBiLi
        {
            // The getter reads GameObjScale.GameScale, not data. If other code writes GameScale,
            // this property follows it while data.commonSetting.suoFangBiLi keeps the last value
            // set here.
            get => GameObjScale.GameScale;
            set
            {
                // There is no equality check, so writing the same scale still fires
                // OnSuoFangBiLiChange and the keyed listeners, but never OnGeneralSettingChanged.
                GameObjScale.GameScale = value;
                data.commonSetting.suoFangBiLi = value;
                OnSuoFangBiLiChange.Invoke(value);
                NotifyChangeEvent("SuoFangBiLi");
            }
        }

        public SettingFloatChangeEvent OnSuoFangBiLiChange
        {
            get { return onSuoFangBiLiChange; }
        }

        public string MoKuai
        {
            get => data.commonSetting.moKuai;
            // A plain pass-through with no events, so listeners added for "MoKuai" are never
            // called.
            set => data.commonSetting.moKuai = value;
        }

        public float TableHeight
        {
            // Read-only and not stored in data; it is fetched from the running application's lab
            // node on every read.
            get => VLabApplication.ApplicationImpl.LabNode.TableHeight;
        }

        public float EleLineRaidus
        {
            get => elelineRaidus;
            // Writes only update the field above and fire no events.
            set => elelineRaidus = value;
        }

        /// <summary>
        /// 显示观察窗口（所有）
        /// </summary>
        public bool XianShiGuanChaChuangKou
        {
            get => data.commonSetting.xianShiGuanChaChuangKou;
            set
            {
                // Unlike the toggles above, there is no equality check and no typed event. Only
                // keyed listeners hear of the change, and they hear even when the value is
                // unchanged.
                data.commonSetting.xianShiGuanChaChuangKou = value;
                NotifyChangeEvent("XianShiGuanChaChuangKou");
            }
        }

        /// <summary>
        /// 选中后显示窗口（所有）
        /// </summary>
        public bool XuanZhongGuanChaChuangKou
        {
            get => data.commonSetting.xuanZhongGuanChaChuangKou;
            set
            {
                // Same pattern as XianShiGuanChaChuangKou: keyed listeners only, fired on every
                // write.
                data.commonSetting.xuanZhongGuanChaChuangKou = value;
                NotifyChangeEvent("XuanZhongGuanChaChuangKou");
            }
        }

        #endregion

        #region 电路

        /// <summary>
        /// 显示导线电流
        /// </summary>
        public bool XianShiDaoXianDianLiu
        {
            get => data.circuitSetting.xianShiDaoXianDianLiu;
            set
            {
                // The circuit, electromagnetism, optics and dynamics toggles use the same early
                // return but do not fire OnGeneralSettingChanged.
                if (data.circuitSetting.xianShiDaoXianDianLiu == value)
                {
                    return;
                }

                data.circuitSetting.xianShiDaoXianDianLiu = value;
                OnXianShiDaoXianDianLiuChange.Invoke(value);
                NotifyChangeEvent("XianShiDaoXianDianLiu");
            }
        }

        public SettingBoolChangeEvent OnXianShiDaoXianDianLiuChange
        {
            get { return onXianShiDaoXianDianLiuChange; }
        }


        public bool PlayerXianShiDaoXianDianLiu
        {
            get => data.circuitSetting.playerXianShiDaoXianDianLiu;
            // The Player… flags in this and the following sections are stored without any event,
            // so a change takes effect only where other code reads them.
            set => data.circuitSetting.playerXianShiDaoXianDianLiu = value;
        }

        #endregion

        #region 电磁学

        /// <summary>
        /// 显示电场线
        /// </summary>
        public bool XianShiDianChangXian
        {
            get => data.electromagnetismSetting.xianShiDianChangXian;
            set
            {
                if (data.electromagnetismSetting.xianShiDianChangXian == value)
                {
                    return;
                }

                // Typed listeners are called before keyed listeners, as in the common toggles.
                data.electromagnetismSetting.xianShiDianChangXian = value;
                OnXianShiDianChangXianChanged.Invoke(value);
                NotifyChangeEvent("XianShiDianChangXian");
            }
        }

        public SettingBoolChangeEvent OnXianShiDianChangXianChanged
        {
            get { return onXianShiDianChangXianChanged; }
        }


        /// <summary>
        /// 播放器默认显示电力线
        /// </summary>
        public bool PlayerXianShiDianChangXian
        {
            get => data.electromagnetismSetting.playerXianShiDianChangXian;
            set => data.electromagnetismSetting.playerXianShiDianChangXian = value;
        }

        /// <summary>
        /// 显示等势线
        /// </summary>
        public bool XianShiDengShiXian
        {
            get => data.electromagnetismSetting.xianShiDengShiXian;
            set
            {
                if (data.electromagnetismSetting.xianShiDengShiXian == value)
                {
                    return;
                }

                data.electromagnetismSetting.xianShiDengShiXian = value;
                OnXianShiDengShiXianChanged.Invoke(value);
                NotifyChangeEvent("XianShiDengShiXian");
            }
        }

        public SettingBoolChangeEvent OnXianShiDengShiXianChanged
        {
            get { return onXianShiDengShiXianChanged; }
        }


        public bool PlayerXianShiDengShiXian
        {
            get => data.electromagnetismSetting.playerXianShiDengShiXian;
            set => data.electromagnetismSetting.playerXianShiDengShiXian = value;
        }

        /// <summary>
        /// 显示磁感线
        /// </summary>
        public bool XianShiCiGanXian
        {
            get => data.electromagnetismSetting.xianShiCiGanXian;
            set
            {
                if (data.electromagnetismSetting.xianShiCiGanXian == value)
                {
                    return;
                }

                data.electromagnetismSetting.xianShiCiGanXian = value;
                OnXianShiCiGanXianChanged.Invoke(value);
                NotifyChangeEvent("XianShiCiGanXian");
            }
        }

        public SettingBoolChangeEvent OnXianShiCiGanXianChanged
        {
            get { return onXianShiCiGanXianChanged; }
        }


        public bool PlayerXianShiCiGanXian
        {
            get => data.electromagnetismSetting.playerXianShiCiGanXian;
            set => data.electromagnetismSetting.playerXianShiCiGanXian = value;
        }

        #endregion

        #region 光学

        /// <summary>
        /// 显示角度
        /// </summary>
        public bool XianShiJiaoDu
        {
            get => data.opticsSetting.xianShiJiaoDu;
            set
            {
                if (data.opticsSetting.xianShiJiaoDu == value)
                {
                    return;
                }

                data.opticsSetting.xianShiJiaoDu = value;
                OnXianShiJiaoDuChanged.Invoke(value);
                NotifyChangeEvent("XianShiJiaoDu");
            }
        }

        public SettingBoolChangeEvent OnXianShiJiaoDuChanged
        {
            get { return onXianShiJiaoDuChanged; }
        }


        public bool PlayerXianShiJiaoDu
        {
            get => data.opticsSetting.playerXianShiJiaoDu;
            set => data.opticsSetting.playerXianShiJiaoDu = value;
        }

        /// <summary>
        /// 显示反射光线
        /// </summary>
        public bool XianShiFanSheGuangXian
        {
            get => data.opticsSetting.xianShiFanSheGuangXian;
            set
            {
                if (data.opticsSetting.xianShiFanSheGuangXian == value)
                {
                    return;
                }

                data.opticsSetting.xianShiFanSheGuangXian = value;
                OnXianShiFanSheGuangXianChanged.Invoke(value);
                NotifyChangeEvent("XianShiFanSheGuangXian");
            }
        }

        public SettingBoolChangeEvent OnXianShiFanSheGuangXianChanged
        {
            get { return onXianShiFanSheGuangXianChanged; }
        }


        public bool PlayerXianShiFanSheGuangXian
        {
            get => data.opticsSetting.playerXianShiFanSheGuangXian;
            set => data.opticsSetting.playerXianShiFanSheGuangXian = value;
        }

        /// <summary>
        /// 显示光路方向
        /// </summary>
        public bool XianShiGuangLuFangXiang
        {
            get => data.opticsSetting.xianShiGuangLuFangXiang;
            set
            {
                if (data.opticsSetting.xianShiGuangLuFangXiang == value)
                {
                    return;
                }

                data.opticsSetting.xianShiGuangLuFangXiang = value;
                OnXianShiGuangLuFangXiangChanged.Invoke(value);
                NotifyChangeEvent("XianShiGuangLuFangXiang");
            }
        }

        public SettingBoolChangeEvent OnXianShiGuangLuFangXiangChanged
        {
            get { return onXianShiGuangLuFangXiangChanged; }
        }


        public bool PlayerXianShiGuangLuFangXiang
        {
            get => data.opticsSetting.playerXianShiGuangLuFangXiang;
            set => data.opticsSetting.playerXianShiGuangLuFangXiang = value;
        }

        /// <summary>
        /// 显示成像光线
        /// </summary>
        public bool XianShiChengXiang
        {
            get => data.opticsSetting.xianShiChengXiang;
            set
            {
                if (data.opticsSetting.xianShiChengXiang == value)
                {
                    return;
                }

                data.opticsSetting.xianShiChengXiang = value;
                OnXianShiChengXiangChanged.Invoke(value);
                NotifyChangeEvent("XianShiChengXiang");
            }
        }

        public SettingBoolChangeEvent OnXianShiChengXiangChanged
        {
            get { return onXianShiChengXiangChanged; }
        }


        public bool PlayerXianShiChengXiang
        {
            get => data.opticsSetting.playerXianShiChengXiang;
            set => data.opticsSetting.playerXianShiChengXiang = value;
        }

        #endregion

        #region 动力学

        /// <summary>
        /// 空气阻力
        /// </summary>
        public bool KongQiZuLi
        {
            get => data.dynamicsSetting.kongQiZuLi;
            set
            {
                if (data.dynamicsSetting.kongQiZuLi == value)
                {
                    return;
                }

                data.dynamicsSetting.kongQiZuLi = value;
                OnKongQiZuLiChanged.Invoke(value);
                NotifyChangeEvent("KongQiZuLi");
            }
        }

        public SettingBoolChangeEvent OnKongQiZuLiChanged
        {
            get { return onKongQiZuLiChanged; }
        }


        public bool PlayerKongQiZuLi
        {
            get => data.dynamicsSetting.playerKongQiZuLi;
            set => data.dynamicsSetting.playerKongQiZuLi = value;
        }

        /// <summary>
        /// 重力加速度
        /// </summary>
        public float ZhongLiJiaSuDu
        {
            get => data.dynamicsSetting.zhongLiJiaSuDu;
            set
            {
                // Like SuoFangBiLi, there is no equality check, so writing the same gravity value
                // again still notifies both typed and keyed listeners.
                data.dynamicsSetting.zhongLiJiaSuDu = value;
                OnZhongLiJiaSuDuChanged.Invoke(value);
                NotifyChangeEvent("ZhongLiJiaSuDu");
            }
        }

        public SettingFloatChangeEvent OnZhongLiJiaSuDuChanged
        {
            get { return onZhongLiJiaSuDuChanged; }
        }


        public bool PlayerZhongLiJiaSuDu
        {
            get => data.dynamicsSetting.playerZhongLiJiaSuDu;
            // A bool flag beside the float gravity value, stored without notification.
            set => data.dynamicsSetting.playerZhongLiJiaSuDu = value;
        }

        /// <summary>
        /// 运动轨迹
        /// </summary>
        public bool YunDongGuiJi
        {
            get => data.dynamicsSetting.yunDongGuiJi;
            set
            {
                if (data.dynamicsSetting.yunDongGuiJi == value)
                {
                    return;
                }

                data.dynamicsSetting.yunDongGuiJi = value;
                OnYunDongGuiJiChanged.Invoke(value);
                NotifyChangeEvent("YunDongGuiJi");
            }
        }

        public SettingBoolChangeEvent OnYunDongGuiJiChanged
        {
            get { return onYunDongGuiJiChanged; }
        }


        public bool PlayerYunDongGuiJi
        {
            get => data.dynamicsSetting.playerYunDongGuiJi;
            set => data.dynamicsSetting.playerYunDongGuiJi = value;
        }

        /// <summary>
        /// 运动轨迹
        /// </summary>
        public TrajactoryData TrajactoryData => data.dynamicsSetting.trajactoryData;

        /// <summary>
        /// 绘制形式
        /// </summary>
        public int TrajactoryType
        {
            // Converts the stored enum to int, which is the form GetValue returns for this key.
            get => (int)data.dynamicsSetting.trajactoryData.type;
            // Any int is cast without a range check, so a number with no matching enum member is
            // stored as that number. None of the trajectory properties fire events.
            set => data.dynamicsSetting.trajactoryData.type = (LabModel_2_0_0.TrajactoryType)value;
        }

        /// <summary>
        /// 绘制间隔时间
        /// </summary>
        public float TrajactoryStepTime
        {
            get => data.dynamicsSetting.trajactoryData.stepTime;
            // Stored as given, with no event and no range check, so zero or negative times are
            // kept unchanged.
            set => data.dynamicsSetting.trajactoryData.stepTime = value;
        }

        /// <summary>
        /// 颜色类型
        /// </summary>
        public int TrajactoryColorType
        {
            get => (int)data.dynamicsSetting.trajactoryData.colorType;
            // Same unchecked int-to-enum cast as TrajactoryType.
            set => data.dynamicsSetting.trajactoryData.colorType = (MotionTrailColor)value;
        }

        /// <summary>
        /// 显示样式
        /// </summary>
        public int TrajactoryPatternType
        {
            get => (int)data.dynamicsSetting.trajactoryData.patternType;
            // Same unchecked int-to-enum cast as TrajactoryType.
            set => data.dynamicsSetting.trajactoryData.patternType = (PatternType)value;
        }

        #endregion

        #region 时间控制

        /// <summary>
        /// 实验相关参数
        /// </summary>
        public RunningStateData RunningState => data.timeControlSetting.stateData;

        #endregion

        #region 化学

        public bool XianShiZhiLiang
        {
            get => data.chemistrySettingData.XianShiZhiLiang;
            set
            {
                // The chemistry toggles skip unchanged values and notify only keyed listeners;
                // they have no typed UnityEvent.
                if (data.chemistrySettingData.XianShiZhiLiang == value)
                {
                    return;
                }

                data.chemistrySettingData.XianShiZhiLiang = value;
                NotifyChangeEvent("XianShiZhiLiang");
            }
        }

        public bool XianShiNongDu
        {
            get => data.chemistrySettingData.XianShiNongDu;
            set
            {
                if (data.chemistrySettingData.XianShiNongDu == value)
                {
                    return;
                }

                data.chemistrySettingData.XianShiNongDu = value;
                NotifyChangeEvent("XianShiNongDu");
            }
        }

        public bool XianShiHuaXueFangChengShi
        {
            get => data.chemistrySettingData.XianShiHuaXueFangChengShi;
            set
            {
                if (data.chemistrySettingData.XianShiHuaXueFangChengShi == value)
                {
                    return;
                }

                data.chemistrySettingData.XianShiHuaXueFangChengShi = value;
                NotifyChangeEvent("XianShiHuaXueFangChengShi");
            }
        }

        public bool XianShiMoEr
        {
            get => data.chemistrySettingData.XianShiMoEr;
            set
            {
                if (data.chemistrySettingData.XianShiMoEr == value)
                {
                    return;
                }

                data.chemistrySettingData.XianShiMoEr = value;
                NotifyChangeEvent("XianShiMoEr");
            }
        }

        public bool XianShiTiJi
        {
            get => data.chemistrySettingData.XianShiTiJi;
            set
            {
                if (data.chemistrySettingData.XianShiTiJi == value)
                {
                    return;
                }

                data.chemistrySettingData.XianShiTiJi = value;
                NotifyChangeEvent("XianShiTiJi");
            }
        }

        public bool XianShiWenDu
        {
            get => data.chemistrySettingData.XianShiWenDu;
            set
            {
                if (data.chemistrySettingData.XianShiWenDu == value)
                {
                    return;
                }

                data.chemistrySettingData.XianShiWenDu = value;
                NotifyChangeEvent("XianShiWenDu");
            }
        }

        public bool PlayerXianShiWenDu
        {
            get => data.chemistrySettingData.PlayerXianShiWenDu;
            set
            {
                // Unlike the Player… flags in the other sections, the chemistry ones notify keyed
                // listeners under their own property names.
                if (data.chemistrySettingData.PlayerXianShiWenDu == value)
                {
                    return;
                }

                data.chemistrySettingData.PlayerXianShiWenDu = value;
                NotifyChangeEvent("PlayerXianShiWenDu");
            }
        }

        public bool PlayerXianShiTiJi
        {
            get => data.chemistrySettingData.PlayerXianShiTiJi;
            set
            {
                if (data.chemistrySettingData.PlayerXianShiTiJi == value)
                {
                    return;
                }

                data.chemistrySettingData.PlayerXianShiTiJi = value;
                NotifyChangeEvent("PlayerXianShiTiJi");
            }
        }

        public bool PlayerXianShiMoEr
        {
            get => data.chemistrySettingData.PlayerXianShiMoEr;
            set
            {
                if (data.chemistrySettingData.PlayerXianShiMoEr == value)
                {
                    return;
                }

                data.chemistrySettingData.PlayerXianShiMoEr = value;
                NotifyChangeEvent("PlayerXianShiMoEr");
            }
        }

        public bool PlayerXianShiHuaXueFangChengShi
        {
            get => data.chemistrySettingData.PlayerXianShiHuaXueFangChengShi;
            set
            {
                if (data.chemistrySettingData.PlayerXianShiHuaXueFangChengShi == value)
                {
                    return;
                }

                data.chemistrySettingData.PlayerXianShiHuaXueFangChengShi = value;
                NotifyChangeEvent("PlayerXianShiHuaXueFangChengShi");
            }
        }

        public bool PlayerXianShiNongDu
        {
            get => data.chemistrySettingData.PlayerXianShiNongDu;
            set
            {
                if (data.chemistrySettingData.PlayerXianShiNongDu == value)
                {
                    return;
                }

                data.chemistrySettingData.PlayerXianShiNongDu = value;
                NotifyChangeEvent("PlayerXianShiNongDu");
            }
        }

        public bool PlayerXianShiZhiLiang
        {
            get => data.chemistrySettingData.PlayerXianShiZhiLiang;
            set
            {
                if (data.chemistrySettingData.PlayerXianShiZhiLiang == value)
                {
                    return;
                }

                data.chemistrySettingData.PlayerXianShiZhiLiang = value;
                NotifyChangeEvent("PlayerXianShiZhiLiang");
            }
        }

        #endregion
    }
}

/*
 * Plain data for the lab's settings, one group class per subject, and every group is created
 * together with the model. Most values are public bool fields that default to false. The
 * exceptions are the initialisers shown, the nested TrajactoryData and RunningStateData, and the
 * three enums these use. Groups other than CommonSetting and TimeControlSetting pair each flag
 * with a player-prefixed twin that is stored independently.
 */
namespace LabModel_2_0_0
{
    /// <summary>
    /// The lab's settings of version 2.0.0, grouped by subject; the player* fields are what the player shows.
    /// </summary>
    public class SettingModel
    {
        /// <summary>
        /// Each group is created eagerly, so a new SettingModel never has a null group.
        /// </summary>
        public CommonSetting commonSetting = new CommonSetting();
        public CircuitSetting circuitSetting = new CircuitSetting();
        public ElectromagnetismSetting electromagnetismSetting = new ElectromagnetismSetting();
        public OpticsSetting opticsSetting = new OpticsSetting();
        public DynamicsSetting dynamicsSetting = new DynamicsSetting();
        public TimeControlSetting timeControlSetting = new TimeControlSetting();
        public ChemistrySettingData chemistrySettingData = new ChemistrySettingData();
    }

    public class CommonSetting
    {
        /// <summary>
        /// These three flags start true. The remaining bools start false by C# default.
        /// </summary>
        public bool qiDongYinXiao = true;
        public bool xianShiSunHuai = true;
        public bool xianShiDuShu = true;
        public bool xianShiXuHao;
        public bool shiJianKongZhi;
        /// <summary>
        /// Defaults to 1f rather than 0.
        /// </summary>
        public float suoFangBiLi = 1f;
        /// <summary>
        /// Starts as "" rather than null.
        /// </summary>
        public string moKuai = "";
        public bool xianShiGuanChaChuangKou;
        public bool xuanZhongGuanChaChuangKou;
    }

    public class CircuitSetting
    {
        public bool xianShiDaoXianDianLiu;
        public bool playerXianShiDaoXianDianLiu;
    }

    public class ElectromagnetismSetting
    {
        /// <summary>
        /// Each line declares a flag and its player twin. Both start false and are never linked in
        /// code.
        /// </summary>
        public bool xianShiDianChangXian, playerXianShiDianChangXian;
        public bool xianShiDengShiXian, playerXianShiDengShiXian;
        public bool xianShiCiGanXian, playerXianShiCiGanXian;
    }

    public class OpticsSetting
    {
        public bool xianShiJiaoDu, playerXianShiJiaoDu;
        public bool xianShiFanSheGuangXian, playerXianShiFanSheGuangXian;
        public bool xianShiGuangLuFangXiang, playerXianShiGuangLuFangXiang;
        public bool xianShiChengXiang, playerXianShiChengXiang;
    }

    public class DynamicsSetting
    {
        public bool kongQiZuLi, playerKongQiZuLi;
        /// <summary>
        /// Defaults to 9.8f. The player twin next to it is a bool, not a second number.
        /// </summary>
        public float zhongLiJiaSuDu = 9.8f;
        public bool playerZhongLiJiaSuDu;
        public bool yunDongGuiJi, playerYunDongGuiJi;
        /// <summary>
        /// Created eagerly, so the trail settings always exist.
        /// </summary>
        public TrajactoryData trajactoryData = new TrajactoryData();
    }

    /// <summary>How a motion trail is drawn.</summary>
    public class TrajactoryData
    {
        /// <summary>
        /// Enum fields start at their first members: Line, Red and Solid.
        /// </summary>
        public TrajactoryType type;
        /// <summary>
        /// Defaults to 0.1f.
        /// </summary>
        public float stepTime = 0.1f;
        public MotionTrailColor colorType;
        public PatternType patternType;
    }

    public enum TrajactoryType { Line, Point }
    public enum MotionTrailColor { Red, Green, Blue, Yellow }
    public enum PatternType { Solid, Dashed }

    public class TimeControlSetting
    {
        /// <summary>
        /// Starts with runningState 0 and speedRate 1.
        /// </summary>
        public RunningStateData stateData = new RunningStateData();
    }

    /// <summary>The lab's run state and speed rate (see VLabGeneralAbility.LabRunningState).</summary>
    public class RunningStateData
    {
        public int runningState;
        public int speedRate = 1;
    }

    public class ChemistrySettingData
    {
        /// <summary>
        /// These fields start with a capital letter, unlike the other groups, and any
        /// field-name-based serialization uses these exact spellings.
        /// </summary>
        public bool XianShiZhiLiang, PlayerXianShiZhiLiang;
        public bool XianShiNongDu, PlayerXianShiNongDu;
        public bool XianShiHuaXueFangChengShi, PlayerXianShiHuaXueFangChengShi;
        public bool XianShiMoEr, PlayerXianShiMoEr;
        public bool XianShiTiJi, PlayerXianShiTiJi;
        public bool XianShiWenDu, PlayerXianShiWenDu;
    }
}

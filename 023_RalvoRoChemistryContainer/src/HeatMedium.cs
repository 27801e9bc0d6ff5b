/*
 * Models heat exchange for a reaction owner. Each medium has a temperature with a derived
 * KTemperature, absorb and release rates, a list of linked media and an optional separate
 * HeatSource medium. AddHeatMedium records a link on this side only, while RemoveHeatMedium
 * removes it from both sides by reaching the partner through its owner's heatMedium. A heat-source
 * medium made by the two-number constructor has no owner.
 */
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryEngine.Interface;
using System.Collections.Generic;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// 热媒介块
    /// </summary>
    public class HeatMedium
    {
        /// <summary>
        /// 释放或吸收热量的速率
        /// </summary>
        internal double ReleaseHeat { get; private set; }
        /// <summary>
        /// Set only by the constructors; a heat-source medium leaves it at 0.
        /// </summary>
        internal double AbsorbHeatRate { get; private set; }
        /// <summary>
        /// 热量载体 与温度等信息
        /// </summary>
        internal ReactionOwner owner;
        /// <summary>
        /// 是热源
        /// </summary>
        internal bool IsHeatSource;
        /// <summary>
        /// 25 is the starting temperature for media built without an explicit temperature.
        /// </summary>
        private double temperature = 25d;
        /// <summary>
        /// 当前温度
        /// </summary>
        internal double Temperature
        {
            get { return temperature; }
            set
            {
                // NaN is logged and ignored, so both temperature and KTemperature keep their
                // previous values.
                if (double.IsNaN(value))
                {
                    Logger.ErrorLog("Temperature is NaN");
                    return;
                }
                temperature = value;
                // KTemperature is always temperature plus ChemistryContainerData.T, as long as
                // temperature is only written through this setter.
                KTemperature = temperature + ChemistryContainerData.T;
            }
        }
        /// <summary>
        /// 热媒介块的热量绝对值
        /// </summary>
        internal double KTemperature;

        /// <summary>
        /// Built lazily by UpdateHeatSource and cleared by RemoveHeatSource.
        /// </summary>
        internal HeatMedium HeatSource;

        internal List<HeatMedium> HeatMediums = new List<HeatMedium>();


        internal HeatMedium(double absorbHeatRate, ReactionOwner container)
        {
            ReleaseHeat = 300d;
            AbsorbHeatRate = absorbHeatRate;
            // Passes the field's default of 25 back through the setter so that KTemperature is
            // computed as well.
            Temperature = temperature;
            owner = container;
            IsHeatSource = false;
        }
        internal HeatMedium(double absorbHeatRate, ReactionOwner container, double temperature)
        {
            ReleaseHeat = 300d;
            AbsorbHeatRate = absorbHeatRate;
            Temperature = temperature;
            owner = container;
            IsHeatSource = false;
        }
        //创建热源容器时使用
        internal HeatMedium(double Temperature, double ReleaseHeat)
        {
            // Heat-source media are flagged here. owner stays null and AbsorbHeatRate stays 0.
            IsHeatSource = true;
            this.Temperature = Temperature;
            this.ReleaseHeat = ReleaseHeat;
        }
        /// <summary>
        /// 链接其他热媒介块
        /// </summary>
        internal bool AddHeatMedium(HeatMedium heatMedium)
        {
            // The same medium cannot be linked twice. Only this side's list changes, and the log
            // line reads both owners' names.
            if (!HeatMediums.Contains(heatMedium))
            {
                HeatMediums.Add(heatMedium);
                Logger.InfoLog("{0} Link Heat {1}", owner.Name, heatMedium.owner.Name);
                return true;
            }
            else
            {
                Logger.ErrorLog("{0} HeatMedium Already Exist",owner.Name);
                return false;
            }
        }
        /// <summary>
        /// 断开当前块的链接
        /// </summary>
        internal bool RemoveHeatMedium(HeatMedium heatMedium)
        {
            // The medium must be in this list. Removal then happens here and in the partner's
            // list, so a one-sided link is also cleaned from the partner.
            if (HeatMediums.Contains(heatMedium))
            {
                RemoveLinkHeatMedium(heatMedium);
                RemoveLinkHeatMediumLink(heatMedium);
                return true;
            }
            else
            {
                Logger.ErrorLog("No HeatMedium");
                return false;
            }
        }
        /// <summary>
        /// 移除链接的热媒介块
        /// </summary>
        /// <param name="heatMedium"></param>
        private bool RemoveLinkHeatMedium(HeatMedium heatMedium)
        {
            if (HeatMediums.Contains(heatMedium))
            {
               return HeatMediums.Remove(heatMedium);
            }
            else
            {
                Logger.ErrorLog("No HeatMedium");
                return false;
            }
        }
        /// <summary>
        /// 在目标Owner上 移除当前热媒介块的链接
        /// </summary>
        /// <param name="heatMedium"></param>
        internal bool RemoveLinkHeatMediumLink(HeatMedium heatMedium)
        {
            if (heatMedium.owner != null)
            {
                // Goes through the partner's owner to its heatMedium and removes this medium from
                // that list.
                return heatMedium.owner.heatMedium.RemoveLinkHeatMedium(this);
            }
            else
            {
                Logger.ErrorLog("{0} No HeatMedium",owner.Name);
                return false;
            }
        }
        /// <summary>
        /// 更新热源
        /// </summary>
        /// <param name="temperature"></param>
        /// <param name="releaseHeat"></param>
        internal bool UpdateHeatSource(double temperature, double releaseHeat)
        {
            // An existing source is updated in place, and a new one is created otherwise, so this
            // always returns true.
            if (HeatSource != null)
            {
                HeatSource.Temperature = temperature;
                HeatSource.ReleaseHeat = releaseHeat;
            }
            else
            {
                HeatSource = new HeatMedium(temperature, releaseHeat);
            }
            Logger.InfoLog("{0} Heat Source Temperature:{1} ReleaseHeat:{2}", owner.Name,
                temperature.ToString(), releaseHeat.ToString());
            return true;
        }
        /// <summary>
        /// 移除热源
        /// </summary>
        internal bool RemoveHeatSource()
        {
            if (HeatSource != null)
            {
                HeatSource = null;
                Logger.InfoLog("{0} Remove Heat Source", owner.Name);
                return true;
            }
            else
            {
                Logger.ErrorLog("{0} No HeatMedium", owner.Name);
                return false;
            }
        }
        /// <summary>
        /// 移除所有热媒介块
        /// </summary>
        internal void RemoveAllLinkHeatMediums()
        {
            // Iterates over a copy because RemoveHeatMedium changes HeatMediums; enumerating the
            // live list while removing would throw.
            foreach (var item in new List<HeatMedium>(HeatMediums))
            {
                RemoveHeatMedium(item);
            }

        }
    }
}

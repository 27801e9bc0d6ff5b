/*
 * Keeps StatisticsContainer records grouped by string flag in one lazily created shared instance,
 * and adds up their Analytics() values for one flag or for all flags. TrackEvent appends to each
 * flag's list, Analytics and Get read those lists, and Clear swaps in an empty dictionary.
 */
using System;
using System.Collections.Generic;
namespace Statistics.Scripts
{
	/// <summary>
	/// 统计管理类
	/// </summary>
	public class StatisticsMgr
	{
		private static StatisticsMgr instance;
		/// <summary>
		/// 获取统计管理器实例
		/// </summary>
		public static StatisticsMgr Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StatisticsMgr();
				}
				return instance;
			}
		}
		/// <summary>
		/// Maps each flag to its containers in the order they were tracked.
		/// </summary>
		private Dictionary<string, List<StatisticsContainer>> _dic = new Dictionary<string, List<StatisticsContainer>>();
		/// <summary>
		/// 添加统计事件
		/// </summary>
		/// <param name="ivlstatistics">统计事件类实例</param>
		public void TrackEvent(string flag, StatisticsContainer ivlstatistics)
		{
			if (this._dic != null)
			{
				if (this._dic.ContainsKey(flag))
				{
					// The same container may be added more than once, and each addition is counted
					// again in Analytics.
					this._dic[flag].Add(ivlstatistics);
				}
				else
				{
					List<StatisticsContainer> list = new List<StatisticsContainer>();
					list.Add(ivlstatistics);
					this._dic.Add(flag, list);
				}
			}
		}
		/// <summary>
		/// 计算统计时间
		/// </summary>
		/// <param name="flag">统计事件的标记 为空则计算全部 </param>
		/// <returns>返回统计消耗时间</returns>
		public float Analytics(string flag = "")
		{
			float result;
			if (this._dic == null)
			{
				result = 0f;
			}
			else
			{
				float total = 0f;
				// An empty flag, which is the default, totals every container under every flag.
				// For example, flag "a" holding 1.5 and 2 plus flag "b" holding 0.5 gives 4.
				if (string.Empty.Equals(flag))
				{
					foreach (List<StatisticsContainer> containers in this._dic.Values)
					{
						foreach (StatisticsContainer container in containers)
						{
							total += container.Analytics();
						}
					}
					result = total;
				}
				else
				{
					if (!this._dic.ContainsKey(flag))
					{
						// An unknown flag yields 0 rather than an error.
						result = 0f;
					}
					else
					{
						foreach (StatisticsContainer container in this._dic[flag])
						{
							total += container.Analytics();
						}
						result = total;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// 获取
		/// </summary>
		public List<StatisticsContainer> Get(string flag = "")
		{
			// Works on copies, so the caller can change the returned list without touching stored
			// lists, though the containers themselves are shared.
			Dictionary<string, List<StatisticsContainer>> dictionary = new Dictionary<string, List<StatisticsContainer>>(this._dic);
			List<StatisticsContainer> list = new List<StatisticsContainer>();
			List<StatisticsContainer> result;
			if (string.Empty.Equals(flag))
			{
				foreach (List<StatisticsContainer> containers in dictionary.Values)
				{
					foreach (StatisticsContainer container in containers)
					{
						list.Add(container);
					}
				}
				result = list;
			}
			else
			{
				if (dictionary.ContainsKey(flag))
				{
					list = new List<StatisticsContainer>(dictionary[flag]);
				}
				result = list;
			}
			return result;
		}
		/// <summary>
		/// 清除统计事件类
		/// </summary>
		public void Clear()
		{
			// After this, Analytics returns 0 and Get returns an empty list until new events are
			// tracked.
			this._dic = new Dictionary<string, List<StatisticsContainer>>();
		}
	}
}

/*
 * Hooks a caller's progress callback into StatisticsMgr. Register puts the given weight and one
 * new StatisticsNode into a container and tracks the container under the process key.
 */
using System;
using System.Collections.Generic;
using Statistics.Scripts;

namespace EBookPlugin.Scripts.Loading
{
    public class ProgressUtils
    {
        public static void Register(string processkey, ref Action<float> progress, float percent)
        {
            StatisticsContainer container = new StatisticsContainer();
            container.Percent = percent;

            List<StatisticsNode> infos = GetStatisticsInfo(ref progress);
            container.StoreData(infos);

            StatisticsMgr.Instance.TrackEvent(processkey, container);
        }

        private static List<StatisticsNode> GetStatisticsInfo(ref Action<float> progress)
        {
            var list = new List<StatisticsNode>();
            var statisticsNode = new StatisticsNode();

            // Delegates are immutable, so += builds a new delegate; passing it by ref through both
            // methods is what makes the caller's own variable also invoke the node.
            progress += statisticsNode.ActionProgress;
            list.Add(statisticsNode);

            return list;
        }
    }
}

/*
 * Checks how the StatisticsMgr singleton files StatisticsContainers under a flag and scores them.
 * Track makes one node per progress value, stores the nodes in a container with the given Percent
 * and tracks it under the flag. Each test calls Clear first because the singleton keeps its
 * containers between tests.
 */
using System.Collections.Generic;
using Statistics.Scripts;
using Xunit;

namespace Tests.Statistics.Scripts
{
    public class StatisticsMgrTests
    {
        private static StatisticsContainer Track(string flag, float percent, params float[] progress)
        {
            var nodes = new List<StatisticsNode>();
            foreach (var p in progress)
            {
                var node = new StatisticsNode { Name = "n" + nodes.Count };
                node.ActionProgress(p);
                nodes.Add(node);
            }
            var container = new StatisticsContainer { Percent = percent };
            container.StoreData(nodes);
            StatisticsMgr.Instance.TrackEvent(flag, container);
            return container;
        }

        [Fact]
        public void AnalyticsWeighsAverageNodeProgressByPercent()
        {
            StatisticsMgr.Instance.Clear();
            Track("load", 0.5f, 0.5f, 1f);
            Track("load", 0.5f, 0f);
            Track("other", 1f, 1f);
            // Two "load" containers: (0.5 + 1) / 2 × 0.5 = 0.375 and 0 × 0.5 = 0, summing to
            // 0.375; with "other" at 1 × 1, the total over all flags is 1.375.
            Assert.Equal(0.375f, StatisticsMgr.Instance.Analytics("load"), 5);
            Assert.Equal(1.375f, StatisticsMgr.Instance.Analytics(), 5);
            // An unknown flag scores 0 rather than failing.
            Assert.Equal(0f, StatisticsMgr.Instance.Analytics("missing"));
        }

        [Fact]
        public void NodeUpdatesAfterStoreShowInProgress()
        {
            StatisticsMgr.Instance.Clear();
            var container = Track("load", 1f, 0f, 0f);
            // The change made after storing is seen: (0 + 1) / 2 × 1 = 0.5.
            container.Get()[1].ActionProgress(1f);
            container.StoreData(null); // ignored: keeps the nodes
            Assert.Equal(0.5f, StatisticsMgr.Instance.Analytics("load"), 5);
        }

        [Fact]
        public void GetListsCopiesAndClearEmpties()
        {
            StatisticsMgr.Instance.Clear();
            var a = Track("a", 1f, 1f);
            var b = Track("b", 1f, 1f);
            Assert.Equal(new[] { a, b }, StatisticsMgr.Instance.Get());
            // Get hands out a copy, so clearing it leaves the manager's list for "a" as it was.
            StatisticsMgr.Instance.Get("a").Clear();
            Assert.Equal(new[] { a }, StatisticsMgr.Instance.Get("a"));
            // An unknown flag gives an empty list, not null.
            Assert.Empty(StatisticsMgr.Instance.Get("missing"));
            StatisticsMgr.Instance.Clear();
            Assert.Empty(StatisticsMgr.Instance.Get());
            Assert.Equal(0f, StatisticsMgr.Instance.Analytics());
        }
    }
}

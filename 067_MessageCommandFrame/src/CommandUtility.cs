/*
 * Combines a command's per-type tasks into one observable, using an order map that an external
 * hook supplies through MessageCommandManager. Follower tasks are chained behind their leader, and
 * all remaining chains then run together.
 */
using System.Collections.Generic;
using Common;
using UniRx;

namespace MessageCommandFrame
{
    public class CommandUtility
    {
        public static Dictionary<string, List<string>> _BTOrderList;
        public static Dictionary<string, List<string>> GetBTOrder()
        {
            // The map is rebuilt on every call. With no hook registered it stays empty and no
            // chaining happens.
            _BTOrderList = new Dictionary<string, List<string>>();
            if(MessageCommandManager.Instance.GetActionOrderExternal != null)
                MessageCommandManager.Instance.GetActionOrderExternal(ref _BTOrderList);
            return _BTOrderList;
        }

        public static IObservable<UniRx.Unit> GetOrderedTask(Dictionary<string, IObservable<UniRx.Unit>> taskList)
        {
            IObservable<UniRx.Unit> ordered = null;
            if (taskList != null)
            {
                Dictionary<string, List<string>> CmdOrderList = GetBTOrder();
                foreach (var item in CmdOrderList)
                {
                    //k存在taskList时
                    if (taskList.ContainsKey(item.Key))
                    {
                        for (int i = 0; i < item.Value.Count; i++)
                        {
                            //v的值也存在taskList时,将 任务list[k]ContinueWith 任务list[v]  链接起来
                            if (taskList.ContainsKey(item.Value[i]))
                            {
                                // Followers join in list order, so {A:[B,C]} gives A, then B, then
                                // C. Removing each follower keeps it from also running on its own
                                // in WhenAll. The caller's dictionary is changed in place.
                                taskList[item.Key] = taskList[item.Key].ContinueWith(taskList[item.Value[i]]);

                                taskList.Remove(item.Value[i]);
                            }
                        }
                    }
                }

                ordered = taskList.Values.WhenAll();
            }

            return ordered;
        }

    }
}

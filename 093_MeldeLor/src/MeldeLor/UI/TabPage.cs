using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// One page of a tab control: its option (a toggle in the tab strip) and its container (shown while the option is
    /// selected).
    /// </summary>
    public class TabPage
    {
        public Toggle Option;
        public GameObject Container;

        public TabPage(Toggle option, GameObject container)
        {
            Option = option;
            Container = container;
        }
    }

    /// <summary>A page added to a tab control.</summary>
    [Serializable]
    public class TabPageEvent : UnityEvent<TabPage>
    {
    }

    /// <summary>A page index of a tab control: the page about to be removed, the newly selected page.</summary>
    [Serializable]
    public class TabPageControlEvent : UnityEvent<int>
    {
    }
}

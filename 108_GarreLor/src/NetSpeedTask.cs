/*
 * A lazily created singleton that relays each window-close tick from NetSpeedCalculate to the
 * subscribers of UpdateNetSpeedEvent; with no subscribers the call does nothing.
 */
using UnityEngine;

namespace GarreLor
{
    class NetSpeedTask
    {
        static NetSpeedTask instance;
        public static NetSpeedTask Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NetSpeedTask();
                }
                return instance;
            }
        }
        public event UpdateSingleNetSpeed UpdateNetSpeedEvent;
        public void UpdateNetSpeed()
        {
            if (UpdateNetSpeedEvent != null)
            {
                UpdateNetSpeedEvent();
            }
        }
    }

}

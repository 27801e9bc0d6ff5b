/*
 * Puts the shared ConstInfo counters back to their starting values when its scene starts.
 */
using UnityEngine;

public class ConstInit : MonoBehaviour
{
    
    private void Start()
    {
        ConstInfo.num = 1;
        ConstInfo.index = 0;
        ConstInfo.nextCounts = 0;
    }

}

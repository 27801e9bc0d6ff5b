/*
 * Unity component that holds five serialized UI Text fields for Mono heap and total memory
 * readouts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VoxTerrainLogic
{
    public class UIMemoryDisplay : MonoBehaviour
    {
        public Text txtMonoHeapSize;
        public Text txtMonoUsedSize;
        public Text txtTotalAllocatedMem;
        public Text txtTotalReservedMem;
        public Text txtTotalUnusedReservedMem;




        // Update is called once per frame
        void Update()
        {
        }
    }
}

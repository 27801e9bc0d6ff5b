/*
 * Extension helpers. As casts an action to a more specific action type and gives null when the
 * cast fails. Active and DisActive pass a control to the manager from SRCameraModuleFacade and
 * drop its bool result. BubbleSort orders floats ascending.
 */
namespace SRRpgCameraControlLib
{
	public static class SRCameraModuleExtern
	{
        public static T As<T>(this ISRCameraAction action) where T : class,ISRCameraAction
        {
            return action as T;
        }

        public static void Active(this ISRCameraControl cameraControl)
        {
            SRCameraModuleFacade.cameraControlManager.ActiveCameraControl(cameraControl);
        }

        public static void DisActive(this ISRCameraControl cameraControl)
        {
            SRCameraModuleFacade.cameraControlManager.DisActiveCameraControl(cameraControl);
        }

        /// <summary>
        /// Sorts the given array in place and returns that same array; after pass i, the largest
        /// i+1 values are in their final places. Example: {3,1,2} becomes {1,3,2} after one
        /// comparison and {1,2,3} when done. A null array throws when Length is read.
        /// </summary>
        public static float[] BubbleSort(float[] numbers)
        {
            float temp = 0;
            int size = numbers.Length;
            for (int i = 0; i < size - 1; i++)
            {
                for (int j = 0; j < size - 1 - i; j++)
                {
                    if (numbers[j] > numbers[j + 1])     //交换两数位置  
                    {
                        temp = numbers[j];
                        numbers[j] = numbers[j + 1];
                        numbers[j + 1] = temp;
                    }
                }
            }
            return numbers;
        }
    }
}

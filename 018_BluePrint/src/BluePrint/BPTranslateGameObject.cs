/*
 * Movement node that adds one hundredth of speed to target's world position per call; a null
 * target does nothing.
 */
using BluePrint;
using UnityEngine;

namespace BluePrint {
public class BPTranslateGameObject : IBluePrintCom
{
     public string bpMngGuid { get; set; }

     [BluePrint("TranslateGameObject", "translategameobject", CodeComments = "以speed为速度移动target")]
     public void TranslateGameObject(GameObject target,Vector3 speed)
     {
        // For example, (100, 0, 0) moves the object 1 unit along world x.
        Vector3 tspeed = speed/100;
        if(target!=null){
            target.transform.position +=tspeed;

        }
     }

     }
}

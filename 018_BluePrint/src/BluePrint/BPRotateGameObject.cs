/*
 * Rotation node that turns target about its own local axes by one tenth of rSpeed, in degrees, per
 * call; a null target does nothing.
 */
using BluePrint;
using UnityEngine;

namespace BluePrint {
public class BPRotateGameObject : IBluePrintCom
     {
         public string bpMngGuid { get; set; }

     [BluePrint("RotateGameObject", "totategamebbject", CodeComments = "围绕自身轴旋转target物体 rSpeed角度")]
     public void RotateGameObject(GameObject target,Vector3 rSpeed)
     {
        // For example, (0, 90, 0) turns the object 9 degrees about its local y axis.
        Vector3 rspeed = rSpeed/10f;
        if(target!=null){
             target.transform.Rotate(rspeed);

        }
     }

     }
}

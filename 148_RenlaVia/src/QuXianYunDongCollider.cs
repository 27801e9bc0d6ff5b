/*
 * Pushes a body through Unity physics. While the body is not touching an object tagged XieMian,
 * each update pushes its Rigidbody with ten times the stored final force, and a callback reports
 * whether its rotation changed. Init must run before SetMonitorState or Update, because it fetches
 * the Rigidbody. isRotateEvent must register the callback before the first Update.
 */
using UnityEngine;
using System;
namespace RenlaVia
{
class QuXianYunDongColliderCollisionEvent : ICollisionEvent
{
    private MechanicObject Owner;
    internal QuXianYunDongColliderCollisionEvent(MechanicObject owner)
    {
        Owner = owner;
    }
    public void OnCollisionEnter(MechanicObject colForceObject, Collision collision)
    {
        if (collision.transform.tag == "XieMian")
        {
            Owner.GetComponent<QuXianYunDong>().isAllowOuterForce = false;
        }
    }
    public void OnCollisionExit(MechanicObject colForceObject, Collision collision)
    {
        if (collision.transform.tag == "XieMian")
        {
           Owner.GetComponent<QuXianYunDong>().isAllowOuterForce = true;
        }
    }
}
public class QuXianYunDong : ForceCollider
{
    public bool isAllowOuterForce = true;

    public Vector3 origAngle = Vector3.zero;

    public Vector3 origVelocity;

    Vector3 finalForce;

    Rigidbody rig;

    Action<bool> isRotate;

    internal override ICollisionEvent MakeCollisionEvent()
    {
        return new QuXianYunDongColliderCollisionEvent(Owner);
    }

    public Vector3 FinalForce
    {
        set
        {
            finalForce = value;
        }
    }
    
    public void Init(Vector3 force,float radius)
    {
        origAngle = Owner.UnityObject.transform.eulerAngles;
        rig = Owner.UnityObject.GetComponent<Rigidbody>();
        // The complement of FreezeAll clears every freeze flag, so the body may move and turn on
        // all axes.
        rig.constraints=~RigidbodyConstraints.FreezeAll;
        rig.useGravity = true;
        rig.isKinematic = false;
        rig.angularDrag = 0.5f;
    }
    public void SetMonitorState(bool Start)
    {

        if (Start)
        {
            rig.isKinematic = false;
        }
        else
        {
            rig.isKinematic = true;
        }
    }

    public void isRotateEvent(Action<bool> rotateState)
    {
        isRotate = rotateState;
    }
    internal override void Update(float dt)
    {
        if (isAllowOuterForce)
        {
            // A FinalForce of (1,0,0) becomes a 10 N push on each update.
            this.rig.AddForce(finalForce*10f);
        }
        // Each Euler angle is compared with the previous update's value, within 0.001 degrees.
        // origAngle is then overwritten, so after the first update it holds last update's angles.
        if(Math.Abs(Owner.UnityObject.transform.eulerAngles.x-origAngle.x)<0.001f&&
            Math.Abs(Owner.UnityObject.transform.eulerAngles.y - origAngle.y)<0.001f&&
            Math.Abs(Owner.UnityObject.transform.eulerAngles.z - origAngle.z)<0.001f)
        {
            isRotate(false);
        }
        else
        {
            isRotate(true);
        }
        origAngle = Owner.UnityObject.transform.eulerAngles;
    }
}
}

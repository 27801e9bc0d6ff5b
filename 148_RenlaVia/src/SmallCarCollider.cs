/*
 * Moves SmallCar under Unity physics. init finds four child transforms by name and frees the
 * Rigidbody. Each Update measures the distance moved since the last update and splits gravity into
 * a part along that motion and a pressing part. It casts a short ray from the first transform
 * along the pressing direction and, on a hit with friction data, pushes with kinetic friction
 * opposing the motion. The four transforms are then turned like rolling wheels. A collision with
 * an object tagged Mechanics snaps the car back to its starting rotation.
 */
using System;
using UnityEngine;
namespace RenlaVia
{
class SmallCarColliderCollisionEvent : ICollisionEvent
{
    private MechanicObject Owner;
    internal SmallCarColliderCollisionEvent(MechanicObject owner)
    {
        Owner = owner;
    }
    public void OnCollisionEnter(MechanicObject colForceObject, Collision collision)//碰撞
    {
        if (collision.gameObject.tag == "Mechanics")
        {

            Owner.UnityObject.transform.eulerAngles = Owner.GetComponent<SmallCar>().origAngle;
        }
    }
    public void OnCollisionStay(Collision collision) { }
    public void OnCollisionExit(MechanicObject colForceObject, Collision collision) { }
}
public class SmallCar : ForceCollider
{

    Transform[] lunzi = new Transform[4];
    float chelunRadius;//车轮半径
    Vector3 allForce = Vector3.zero;//总力
    Vector3 fricForce = Vector3.zero;//摩擦力
    Vector3 moveForce = Vector3.zero;//不动的推力
    Rigidbody rg;//物理特性
    public Vector3 origAngle;//初始角度
    bool isStart = false; //是否下落
    Vector3 beforeDis;//之前的位移
    internal override ICollisionEvent MakeCollisionEvent()
    {
        return new SmallCarColliderCollisionEvent(Owner);
    }
    public void init(float radius, string[] Lunzi)
    {
        origAngle = Owner.UnityObject.transform.eulerAngles;
        chelunRadius = radius;
        for (int i = 0; i < 4; i++)
        {
            // Lunzi needs at least four names; a name with no matching child leaves that slot
            // null.
            lunzi[i] = Owner.UnityObject.transform.Find(Lunzi[i]);
        }
        rg = Owner.UnityObject.GetComponent<Rigidbody>();
        rg.constraints = ~RigidbodyConstraints.FreezeAll;
        rg.useGravity = true;
        rg.isKinematic = false;
    }
    public void SetMonitorState(bool Start)
    {
        isStart = Start;
        if (isStart)
        {
            rg.isKinematic = false;
        }
        else
        {
            rg.isKinematic = true;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    internal override void Update(float dt)
    {
        // beforeDis starts at the origin, so the first displacement is the car's whole position.
        Vector3 dDistance = Owner.UnityObject.transform.position - beforeDis;
        Vector3 yaliDirect = GetCollisionObject(dDistance);

        if (lunzi[0] != null)
        {
            RaycastHit hit;
            if (Physics.Raycast(new Ray(lunzi[0].position, yaliDirect.normalized), out hit, 0.05f))
            {
                // With no hit within 0.05, the previous friction force is applied again.
                allForce = GetAllForce(dDistance, yaliDirect, hit.collider.gameObject);
            }

            this.Owner.UnityObject.GetComponent< Rigidbody>().AddForce(allForce);
            SetLunziZhunDong(dDistance);

            beforeDis = Owner.UnityObject.transform.position;
        }
    }
    /// <summary>
    /// 车轮准动
    /// </summary>
    /// <param name="dDistance"></param>
    private void SetLunziZhunDong(Vector3 dDistance)
    {

        Vector3 dDirect = lunzi[0].position - lunzi[1].position;

        // Converts the distance moved to a roll angle in degrees over the wheel circumference:
        // with radius 0.05, moving about 0.0314 turns about 36 degrees.
        double deltaAngle = 360 * dDistance.magnitude / (2 * Math.PI * chelunRadius);

        foreach (Transform lz in lunzi)
            lz.RotateAround(lz.position, dDirect.normalized, (float)deltaAngle);
    }

    private Vector3 GetCollisionObject(Vector3 dist)
    {
        Vector3 moveDirect = dist;
        //用重力分解成两个力
        Vector3 gforce = Owner.GetMass()*MechanicEngineConfig.g*Vector3.down;
        // When the car has not moved, the projection is zero. The whole weight then counts as
        // pressing force, and the ray points straight down.
        this.moveForce = Vector3.Project(gforce, moveDirect.normalized);
        this.fricForce = gforce - this.moveForce;

        return fricForce.normalized;

    }

    private Vector3 GetAllForce(Vector3 dDistance,Vector3 yaliDircet,GameObject YaliObj)
    {
        MechanicObject myop = MechanicEngine.GetInstance().GetObject(YaliObj);
        if (myop != null)
        {
            ForceFriction ff = myop.GetComponent<ForceFriction>();
            ForceFriction ffmain = Owner.GetComponent<ForceFriction>();
            if (ff == null || ffmain == null)
                return Vector3.zero;
            // Returns zero unless both bodies have ForceFriction and a coefficient pair exists.
            FrictionMaterial myfricmate = ff.getMoCaXiShu(ff.GetSurfaceMaterial(), ffmain.GetSurfaceMaterial());
            if (myfricmate == null)
                return Vector3.zero;
            // Kinetic friction equals the pressing force times the coefficient, and it points
            // against the direction of motion.
            return -dDistance.normalized * fricForce.magnitude* myfricmate.DongMoCaXiShu;
        }

        return Vector3.zero;

    }
}
}

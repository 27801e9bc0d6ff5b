/*
 * Holds force rules for several rigs. A collider's event caches the owner's FreeMotion and reacts
 * to nothing. Two pulley analyses turn the owner's non-link force into a balance force stored on
 * the pulley component, answer link-force queries from that value, then reset and report their
 * final force. MultiForceFriction resolves friction in a stack ordered from index 0 at the bottom
 * upward. It first finds the lowest interface that slips under the outer force and spreads slips
 * up and down. Each group that moves together then gets a mass-shared net force.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RenlaVia
{
/// <summary>
/// 抛体运动
/// </summary>
public class ProjectileMotionCollider : ForceCollider
{
    public ProjectileMotionCollider(){}
    internal override ICollisionEvent MakeCollisionEvent()
    {
        // The event captures Owner at this moment, so the owner must be set before the event is
        // made.
        return new ProjectileMotionColliderCollisionEvent(this.Owner);
    }
}
internal class ProjectileMotionColliderCollisionEvent : ICollisionEvent
{
    private MechanicObject Owner;
    FreeMotion freeMotion;
    internal ProjectileMotionColliderCollisionEvent(MechanicObject owner)
    {
        Owner = owner;
        freeMotion=Owner.GetComponent<FreeMotion>();
    }
    /// <summary>
    /// 暂时都没用
    /// </summary>
    public void OnCollisionEnter(MechanicObject colForceObject,Collision collision){}
    public void OnCollisionStay(Collision collision){}
    public void OnCollisionExit(MechanicObject colForceObject,Collision collision){}
}

/// <summary>
/// 滑轮组受力分析
/// </summary>
public class PulleyBlockForceAnalysis : ForceAnalysis
{

    public PulleyBlockForceAnalysis(MechanicObject owner)
        : base(owner)
    {

    }
    /// <summary>
    /// 这个函数的主要作用是获取Owner受到toObject的力 不考虑糙不粗糙 只考虑绳子的力
    /// </summary>
    /// <param name="toObject">some mechanic </param>
    /// <param name="analysedLinkDataSet"> 已经被分析的 防止循环递归的问题</param>
    /// <returns>Owner to toObject</returns>
    internal override Vector3 GetLinkForceToObject(MechanicObject toObject, System.Collections.Generic.HashSet<LinkData> analysedLinkDataSet = null)
    {
        Vector3 result = Vector3.zero;
        PulleyBlock pulleyBlock = Owner.GetComponent<PulleyBlock>();
        if (pulleyBlock != null )
        {
            // Only the measured object receives a rope force; every other object gets zero.
            if (toObject == pulleyBlock.GetMeasureObject())//乙
            {
                LinkData downLoad = Owner.GetLinkData(toObject);
                // Only the magnitude of the stored balance force is used; the direction comes from
                // the link itself.
                result = pulleyBlock.GetBalanceForce().magnitude * downLoad.GetLinkDirection();
            }
        }

        return result;
    }

    /// <summary>
    /// 计算最终的受力
    /// </summary>
    internal override void CalculateFinalForce()
    {

        PulleyBlock pulleyBlock = Owner.GetComponent<PulleyBlock>();
        if (pulleyBlock != null)
        {
            Vector3 myGoalForce = Owner.GetForceExceptLink();
            int LineCount = pulleyBlock.GetLineCount();
            bool isLastLinkMovingPulley = pulleyBlock.IsLastLinkMovingPulley();
            int isPower = 1;
            if (isLastLinkMovingPulley)
                isPower = -1;
            // The non-link force is split across the lines and flipped when the last link is on
            // the moving pulley. (0,-12,0) over 3 lines gives (0,-4,0), or (0,4,0) when flipped.
            pulleyBlock.SetBalanceForce(isPower * myGoalForce / LineCount);

        }

        // The reset and the finish notice run whether or not a PulleyBlock is present.
        ResetFinalForce();
        Owner.CalculateFinalForceFinish();
    }
}

/// <summary>
/// 滑轮的受力分析
/// </summary>
public class PulleyForceAnalysis : ForceAnalysis
{

    public PulleyForceAnalysis(MechanicObject owner)
        : base(owner)
    {

    }
    /// <summary>
    /// 这个函数的主要作用是获取Owner受到toObject的力 不考虑糙不粗糙 只考虑绳子的力
    /// </summary>
    /// <param name="toObject">some mechanic </param>
    /// <param name="analysedLinkDataSet"> 已经被分析的 防止循环递归的问题</param>
    /// <returns>Owner to toObject</returns>
    internal override Vector3 GetLinkForceToObject(MechanicObject toObject, System.Collections.Generic.HashSet<LinkData> analysedLinkDataSet = null)
    {
        Pulley pulley = Owner.GetComponent<Pulley>();
        LinkData linkData = Owner.GetLinkData(toObject);
        Vector3 result = Vector3.zero;
        // The direction is taken from the owner's link data before the pulley check, so every call
        // depends on that link data.
        Vector3 direction = linkData.GetForceDirectionToLinkObject();
        if (pulley != null)
        {
            if (pulley.GetPulleyType() == (int)PulleyType.GetPower || pulley.GetPulleyType() == (int)PulleyType.UsePower)//重物滑轮或人拉动滑轮
            {
                // Hook-to-object links yield zero. Other links take the magnitude of the balance
                // force along the link direction.
                if (linkData.linkType != LinkType.HookToObject)
                {
                    result = pulley.GetBalanceForce();//Owner的定滑轮的绳子力是balance
                }

            }
            else
            {
                Debug.Log("pulley link error");
            }
        }

        return result.magnitude * direction;
    }

    /// <summary>
    /// 计算最终的受力
    /// </summary>
    internal override void CalculateFinalForce()
    {
        // A clean owner returns early, which also skips the reset and the finish notice.
        if (!Owner.IsDirty())
            return;
        Pulley pulley = Owner.GetComponent<Pulley>();
        if (pulley != null)
        {
            //拉重物滑轮受力分析
            if (pulley.GetPulleyType() == (int)PulleyType.GetPower)
            {
                Vector3 balanceForce = Vector3.zero;
                MechanicObject linkObj = pulley.GetLinkObject();

                if (linkObj != null)
                {
                    // A load-pulling pulley copies the rope force that the linked object's own
                    // analysis reports toward this owner. Without a linked object, the balance
                    // stays zero.
                    balanceForce = linkObj.GetForceAnalysis().GetLinkForceToObject(Owner);
                    // 力的方向
                    LinkData linkData = Owner.GetLinkData(linkObj);
                }
                pulley.SetBalanceForce(balanceForce);
            }
            //拉动滑轮受力分析
            else if (pulley.GetPulleyType() == (int)PulleyType.UsePower)
            {
                Vector3 MyForce = Owner.GetForceExceptLink();
                // A hand-pulled pulley takes half of the non-link force, reversed: (0,-10,0)
                // becomes (0,5,0).
                pulley.SetBalanceForce(-0.5f * MyForce);
            }
            else
            {
                Debug.Log("pulley link error");
            }

        }

        ResetFinalForce();
        Owner.CalculateFinalForceFinish();
    }
}

public class MultiForceFriction
{
    List<MechanicObject> AllOrderLinkObject = new List<MechanicObject>();
    MechanicObject OutObject;
    Vector3 OuterForceValue = Vector3.zero;//摩擦力大小
    /// <summary>
    /// Used throughout as the index in AllOrderLinkObject of the block the outer force acts on.
    /// </summary>
    int OuterForceIndex = -1;//摩擦力方向
    /// <summary>
    /// The lowest interface the first downward search found slipping, or -1 when none slips.
    /// </summary>
    int FirstRoundMoveObjectIndex;
    /// <summary>
    /// Coefficients for every pair of blocks are looked up through the bottom block's
    /// ForceFriction.
    /// </summary>
    ForceFriction forceFriction;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="alObject">要计算的物体集合，集合自己按绳子连接顺序排序</param>
    /// <param name="allOrderLinkObject">外力方向物体</param>
    /// <param name="outerForceValue">当前的外力值，外力是单物体外力</param>
    /// <param name="outerForceIndex">外力索引</param>
    public MultiForceFriction(List<MechanicObject> alObject, List<MechanicObject> allOrderLinkObject, Vector3 outerForceValue, int outerForceIndex, MechanicObject outObject)
    {
        this.AllOrderLinkObject = allOrderLinkObject;
        this.OuterForceValue = outerForceValue;
        this.OuterForceIndex = outerForceIndex;
        this.OutObject = outObject;
        this.forceFriction = allOrderLinkObject[0].GetComponent<ForceFriction>();
    }

    public void GetForceFriction()
    {
        // The move state must be settled first, because the rope update reads the final force it
        // sets.
        CalucateMoveState(OuterForceValue, OuterForceIndex);

        CalucateOuterState();
       
    }
    /// <summary>
    /// 计算顶部物块受外力
    /// </summary>
    private void CalucateOuterState()
    {
        if (this.OutObject != null)//绳子拴的物体
        {
            //拉绳子在动  外力方向要设置反向  此处使用斜面测试成功
            OutObject.GetLinkData(AllOrderLinkObject[OuterForceIndex]).linkForceFromLinkObject = -this.AllOrderLinkObject[this.OuterForceIndex].GetFinalForce();
        }
    }
    /// <summary>
    /// 计算物块的受力情况
    /// </summary>
    /// <param name="outerForceValue">外力值</param>
    /// <param name="outerForceIndex">外力所对应的物块</param>
    private void CalucateMoveState(Vector3 outerForceValue,int outerForceIndex)
    {
        //第一轮循环找到能动的物体代表的切片,只要有一个物块受力过大就会整体运动，就需要重新计算静摩擦力
        FirstRoundMoveObjectIndex = FindMoveObjectByFirstRound(outerForceValue,outerForceIndex);

        if(FirstRoundMoveObjectIndex==-1)//外力 不足以带动其它物体那么除了外力物体其它物体为最大静摩擦力 最后判断外力物体的受力
        {
            // When no interface slips, the whole stack, outer block included, gets a zero final
            // force.
            CalucateFinalForceZero(AllOrderLinkObject.Count-1,0);
            return;
        }

        //移动的物体，他上面的物体静摩擦力最大
        CalculateUpByMoveObject(outerForceIndex);
        //移动的物体，他下面的物体静摩擦力最大
        CalculateDownByMoveObject(FirstRoundMoveObjectIndex);//FirstRoundMoveObjectIndex之后已经都计算过了
        //顶部物块已经受力最大 再继续往上找已经没意义了
        AllOrderLinkObject[AllOrderLinkObject.Count - 1].ForceFrictionUp = Vector3.zero;
        DealAllObject(AllOrderLinkObject.Count - 1);
    }
    /// <summary>
    /// 计算所有物块受力结果
    /// </summary>
    /// <param name="start">所有物块总数-1</param>
    private void DealAllObject(int start)
    {
        // Walking down from start, the first block flagged as slipping on the one below closes a
        // group that moves as one. The rest is handled recursively, and the group that reaches
        // index 0 is held at zero. With three blocks where only block 2 slips, block 2 forms its
        // own group and blocks 1 and 0 get zero.
        for (int i = start; i >= 0; i--)
        {
            if (i == 0)//已经找完所有的y
            {
                CalucateFinalForceZero(start, i);
                return;
            }
            if (AllOrderLinkObject[i].HaveJugdedDown)
            {
                CalucateFinalForce(start, i);
                DealAllObject(i - 1);
                return;
            }

        }
    }
    /// <summary>
    /// 以整体带动方式计算物体的受力结果
    /// </summary>
    /// <param name="start">被带动的起始index</param>
    /// <param name="end">被带动的终点index</param>
    private void CalucateFinalForce(int start, int end)
    {
        // The group's net force is the friction on its top from above, plus the friction on its
        // bottom from below, plus the outer force if it acts inside the group.
        Vector3 Down = AllOrderLinkObject[start].ForceFrictionUp + AllOrderLinkObject[end].ForceFrictionDown;
        if (OuterForceIndex >= end&&OuterForceIndex<=start)
        {
            Down += OuterForceValue;
        }
        float totalMass = 0;
        //G value所有带动当成一个物体计算
        for (int i = start; i >= end; i--)
        {
            totalMass += AllOrderLinkObject[i].GetMass();
        }
        for (int i = start; i >= end; i--)
        {
            // Each block gets the net force scaled by its share of the group mass, so all share
            // one acceleration. Masses 1 and 3 under (8,0,0) get (2,0,0) and (6,0,0).
            AllOrderLinkObject[i].GetForceAnalysis().SetFinalForce((Down / totalMass) * AllOrderLinkObject[i].GetMass());
            AllOrderLinkObject[i].CalculateFinalForceFinish();
        }
    }
    private void CalucateFinalForceZero(int start,int end)
    {

        for (int i = start; i >= end; i--)
        {
            AllOrderLinkObject[i].GetForceAnalysis().SetFinalForce(Vector3.zero);
            AllOrderLinkObject[i].CalculateFinalForceFinish();

        }
    }
    /// <summary>
    /// 计算，带动的下面的物块不带动的上面物块
    /// </summary>
    private void CalculateDownByMoveObject(int MoveObjectIndex)
    {
        // The friction passed down to block i is tested against the interface beneath it; index 0
        // is never tested. Any result returns at once, so the downward walk advances by recursion.
        for (int i = MoveObjectIndex - 1; i > 0; i--)
        {

            int down = FindMoveObjectByFirstRound(AllOrderLinkObject[i].ForceFrictionUp, i);
            if (down == -1)
            {
                return;
            }
            if (down > 0)
            {
                CalculateDownByMoveObject(down);
                return;
            }
        }
    }

    /// <summary>
    /// 计算，带动的下面的物块不带动的上面物块
    /// </summary>
    private void CalculateUpByMoveObject(int MoveObjectIndex)
    {

        for (int i = MoveObjectIndex; i < AllOrderLinkObject.Count; i++)
        {
            // Above the outer block, a block's load is the friction it gets from below. At the
            // outer block, the load is the outer force plus the first slipping block's friction
            // from below, if there is one.
            Vector3 forceUp = AllOrderLinkObject[i].ForceFrictionDown;
            if (i == OuterForceIndex)
            {

                if (FirstRoundMoveObjectIndex == -1)
                {
                    forceUp = OuterForceValue;
                }
                else
                {
                    forceUp = OuterForceValue + AllOrderLinkObject[FirstRoundMoveObjectIndex].ForceFrictionDown;
                }
            }
            int up = FindMoveObjectByUp(forceUp, i);
            // Any result ends this pass. The upward walk advances only through the recursive call
            // and stops at the top block or at the first interface that holds.
            if (up == -1||up==AllOrderLinkObject.Count-1)
            {
                return;
            }
            if (up < AllOrderLinkObject.Count-1)//从0数下来，数到第-1个了，重物瓶已经数过了 所以就报错了
            {
                CalculateUpByMoveObject(up);
                return;


            }
        }
    }
    /// <summary>
    /// 第一轮计算找到能动的切片
    /// </summary>
    /// <param name="outerForceValue">外力</param>
    /// <param name="outerForceIndex">外力所在index</param>
    /// <returns>返回运动物体</returns>
    private int FindMoveObjectByFirstRound(Vector3 outerForceValue, int outerForceIndex)
    {
        // Only the x part of the force matters, and its sign sets the direction of the kinetic
        // friction written below.
        Vector3 normalOuterForceValue = Vector3.Project(outerForceValue, Vector3.right).normalized;
        for (int i = outerForceIndex; i > 0; i--)
        {
            float finalFriction = 0;
            if (!IsStaticWithObject(i, outerForceValue, "down", ref finalFriction))
            {
                AllOrderLinkObject[i].HaveJugdedDown = true;
                AllOrderLinkObject[i - 1].HaveJugdedUp = true;

                // The upper block gets kinetic friction opposing the force, and the lower block
                // gets the equal, opposite reaction. A 1 kg top block with g·μs equal to 3 holds
                // up to 3 N, so a 5 N push along x makes it slip.
                AllOrderLinkObject[i].ForceFrictionDown = -normalOuterForceValue * finalFriction;
                AllOrderLinkObject[i - 1].ForceFrictionUp = normalOuterForceValue * finalFriction;
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// 判断上面物体受力和摩擦力谁更大
    /// </summary>
    private int FindMoveObjectByUp(Vector3 outerForceValue, int outerForceIndex)
    {
        Vector3 normalOuterForceValue = Vector3.Project(outerForceValue, Vector3.right).normalized;
        for (int i = outerForceIndex; i < AllOrderLinkObject.Count-1; i++)
        {
            float finalFriction = 0;
           
            if (!IsStaticWithObject(i, outerForceValue, "up", ref finalFriction))
            {

                AllOrderLinkObject[i].HaveJugdedUp = true;
                AllOrderLinkObject[i + 1].HaveJugdedDown = true;

                //给上下两个物体计算物块直接受到的摩擦力
                AllOrderLinkObject[i].ForceFrictionUp = -normalOuterForceValue * finalFriction;
                AllOrderLinkObject[i+1].ForceFrictionDown = normalOuterForceValue * finalFriction;

                return i + 1;
            }

        }

        return -1;
    }

    /// <summary>
    /// 判断物体所在面受力和摩擦力哪个大
    /// </summary>
    private bool IsStaticWithObject(int objIdex, Vector3 outerForceValue, string upOrDown, ref float Donmoca)
    {
        bool isMove = true;

        MechanicObject myMechanicObject = AllOrderLinkObject[objIdex];
        //计算总质量
        List<int> upObjIndex = GetAllUpLinkObject(objIdex);
        // A downward test pairs the block with the one below and counts its own mass plus all
        // masses above. An upward test pairs it with the one above and counts only the blocks
        // above.
        int downObjIndex = upOrDown.Equals("down") ? GetDownLinkObject(objIdex) : GetUpLinkObject(objIdex);//得到下面的方块

        float totalMass = upOrDown.Equals("down") ? myMechanicObject.GetMass() : 0;//如果是往下找，那么要加上本身的质量
        foreach (int objIndex in upObjIndex)
        {
            totalMass += AllOrderLinkObject[objIndex].GetMass();
        }
        //得到动摩擦系数显示最大静摩擦力
        int myMeteria = myMechanicObject.GetComponent<ForceFriction>().GetSurfaceMaterial();
        int otherMeteria = AllOrderLinkObject[downObjIndex].GetComponent<ForceFriction>().GetSurfaceMaterial();
        // A missing coefficient pair falls back to a default FrictionMaterial.
        FrictionMaterial material = forceFriction.getMoCaXiShu(myMeteria, otherMeteria) ?? new FrictionMaterial();
        Vector3 OuterForce = Vector3.Project(outerForceValue, Vector3.right);
        Donmoca = totalMass * MechanicEngineConfig.g * material.DongMoCaXiShu;
        float finalFriction = totalMass * MechanicEngineConfig.g * material.JingMoCaXiShu;//如果要计算滑动摩擦力这是最大静摩擦力 如果要计算作用到上一个物体受到的摩擦力就是小于最大静摩擦力的
        // Returns true while the horizontal force stays within the static limit, and false once it
        // exceeds the limit and the interface slips. Donmoca receives the kinetic friction either
        // way.
        if (OuterForce.magnitude > finalFriction)//物块可以移动
        {
            isMove = false;
        }

        //某个物块摩擦力足够带着后面几个物块移动，则依此物块，后面几个计算受力轮完成，需要重新计算静摩擦力
        return isMove;
    }

    /// <summary>
    /// 得到所有上面连接的物体
    /// </summary>
    private List<int> GetAllUpLinkObject(int myMechanicObject)
    {
        List<int> upLinkObjects = new List<int>();

        //从自己向上继续查找
        for (int i = myMechanicObject + 1; i < AllOrderLinkObject.Count; i++)
        {
            upLinkObjects.Add(i);
        }

        return upLinkObjects;
    }

    /// <summary>
    /// 得到自己连接的下面的物体
    /// </summary>
    int GetDownLinkObject(int myMechanicObject)
    {

        if (AllOrderLinkObject[myMechanicObject - 1] != null)
            return myMechanicObject - 1;
        else
            return -1;

    }
    /// <summary>
    /// 得到自己连接的上面的物体
    /// </summary>
    int GetUpLinkObject(int myMechanicObject)
    {
        if (AllOrderLinkObject[myMechanicObject + 1] != null)
            return myMechanicObject + 1;
        else
            return -1;
    }

}
}

/*
 * Models a bar magnet's two poles: it stores the S and N points and the strength MPS, derives
 * absorb limits from MPS, and gives the pull on a point toward whichever pole is nearer, sized by
 * the field's magnitude. SetBarMagnetComponent must run first, because both limits are computed
 * from MPS at that moment. The ForceMotion overrides report zero and ignore writes.
 */
using UnityEngine;
namespace RenlaVia
{
public class MagnetForce : ForceMotion
{
    /// <summary>
    /// 磁极强度
    /// </summary>
    float MPS;
    /// <summary>
    /// BarMagnet中的一块可吸住物体的最大距离
    /// </summary>
    public float MaxAbsorbDistance;
    /// <summary>
    /// BarMagnet中的一块可吸住的最大物体质量
    /// </summary>
    public float MaxAbsorbMass;
    /// <summary>
    /// 磁铁S点
    /// </summary>
    Vector3 SPoint;
    /// <summary>
    /// 磁铁N点
    /// </summary>
    Vector3 NPoint;
    public void SetBarMagnetComponent(Vector3 sPoint,Vector3 nPoint,float mps)
    {
        SPoint = sPoint;
        NPoint = nPoint;
        this.MPS = mps;
        // Both limits are cached from the new strength: mps 0.5 gives a distance of 0.1 and a mass
        // of 0.024, while mps 0.05 gives 0.01 and 0.
        this.MaxAbsorbDistance = GetMaxAbsorbDistance();
        this.MaxAbsorbMass = GetMaxAbsorbMass();

    }

    /// <summary>
    /// 返回该极的最大吸住距离默认为该极磁极强度的0.2
    /// </summary>
    public float GetMaxAbsorbDistance()
    {
        return 0.2f * MPS;
    }
    /// <summary>
    /// 返回该极的最大吸住质量，磁极强度0.1以下都无法吸住物体
    /// 否则永远吸住的重物大小为0.024（单位千克）
    /// </summary>
    public float GetMaxAbsorbMass()
    {
        if (MPS >= 0.1f)
            return 0.024f;
        else return 0;
    }
    /// <summary>
    /// 根据点获取磁力,物体到磁铁的力
    /// </summary>
    public Vector3 GetMagnetForce(Vector3 point, Vector3 MagneticField)
    {
        float disN = Vector3.Distance(point, NPoint);
        float disS = Vector3.Distance(point, SPoint);
        Vector3 direc = Vector3.zero;
        // A point equally far from both poles is pulled toward N. A point exactly on the chosen
        // pole yields a zero direction, so the force is zero.
        if (disN <= disS)
            direc = NPoint - point;
        else
        {
            direc = SPoint - point;
        }
        return (direc.normalized) * MagneticField.magnitude;
    }
    /// <summary>
    /// 获取一块极能吸住的最大距离
    /// </summary>
    public float GetCanAbsorbDistance()
    {
        return 0;
    }
    public override Vector3 GetAcceleration()
    {
        return Vector3.zero;
    }

    public override Vector3 GetPosition()
    {
        return Vector3.zero;
    }

    public override Vector3 GetVelocity()
    {
        return Vector3.zero;
    }

    internal override void SetAcceleration(Vector3 acceleration)
    {
    }
    internal override void SetPosition(Vector3 position)
    {
    }

    internal override void SetVelocity(Vector3 velocity)
    {
    }

    internal override void StopMotion()
    {
    }
}
}

using System.Collections.Generic;
using UnityEngine;

namespace NS_Sequence
{
    ///<summary>
    /// 一个修改: one track's share of an object's position, rotation or scale (offset from the
    /// sequence's original value: Vector3 for position and scale, Quaternion for rotation).
    ///</summary>
    public class ChangeBase
    {
        public object offset;
        public ManagerType mType;
    }

    ///<summary>
    /// 修改管理器: adds up the changes of one type on a sequence and applies them to its object, so
    /// several tracks can move the same object (for example a location track and an animation).
    ///</summary>
    public abstract class ChangeManageBase
    {
        public ManagerType type;
        public List<ChangeBase> changes = new List<ChangeBase>();
        protected Sequence owner;

        protected ChangeManageBase(ManagerType type, Sequence owner)
        {
            this.type = type;
            this.owner = owner;
        }

        //所有修改合成的偏移
        public object GetNewOffset()
        {
            return Combine(changes);
        }

        //除self之外其余修改合成的偏移
        public object GetOtherOffsets(ChangeBase self)
        {
            return Combine(changes.FindAll(c => c != self));
        }

        public void RemoveChangeRef(ChangeBase change)
        {
            changes.Remove(change);
        }

        //把合成的偏移作用到对象上
        public void DoChange()
        {
            if (owner.gObj != null)
                Apply(owner.gObj.transform, GetNewOffset());
        }

        protected abstract object Combine(List<ChangeBase> list);
        protected abstract void Apply(Transform transform, object offset);
    }

    // position = original + the sum of the offsets
    class PositionChangeManager : ChangeManageBase
    {
        public PositionChangeManager(Sequence owner) : base(ManagerType.position, owner) { }

        protected override object Combine(List<ChangeBase> list)
        {
            Vector3 sum = Vector3.zero;
            list.ForEach(c => sum += (Vector3)c.offset);
            return sum;
        }

        protected override void Apply(Transform transform, object offset)
        {
            transform.position = owner.origionPosition + (Vector3)offset;
        }
    }

    // rotation = original * the offsets in turn
    class RotationChangeManager : ChangeManageBase
    {
        public RotationChangeManager(Sequence owner) : base(ManagerType.rotation, owner) { }

        protected override object Combine(List<ChangeBase> list)
        {
            Quaternion product = Quaternion.identity;
            list.ForEach(c => product = product * (Quaternion)c.offset);
            return product;
        }

        protected override void Apply(Transform transform, object offset)
        {
            transform.rotation = owner.origionRotation * (Quaternion)offset;
        }
    }

    // local scale = original + the sum of the offsets
    class ScaleChangeManager : PositionChangeManager
    {
        public ScaleChangeManager(Sequence owner) : base(owner) { type = ManagerType.scale; }

        protected override void Apply(Transform transform, object offset)
        {
            transform.localScale = owner.origionScale + (Vector3)offset;
        }
    }

    public class ChangeManagerFactory
    {
        public static ChangeManageBase CreateChangeManager(ManagerType type, Sequence owner)
        {
            switch (type)
            {
                case ManagerType.position: return new PositionChangeManager(owner);
                case ManagerType.rotation: return new RotationChangeManager(owner);
                case ManagerType.scale: return new ScaleChangeManager(owner);
            }
            return null;
        }
    }
}

/*
 * Generic base for resource loader workers. It holds the struct input, the typed result and the
 * owning character, and reports completion through FinishedDel, where null means success.
 */
using System;
using UnityEngine;

namespace HDAvatarEditer
{
    public class ResLoaderWorkerBase<Tin,Tout>:ILoaderWorkerInterface where Tin:struct,IResCache where Tout : IResCache
    {
        protected Tin InputData;
        protected Tout OutputData;
        public Action<string> FinishedDel;
        public virtual LoadResType LoaderType { get { return LoadResType.BodyPart; } }
        public CharacterBase Owner = null;
        public ResLoaderWorkerBase()
        {

        }
        public ResLoaderWorkerBase(Tin InData,CharacterBase InOwner, Action<string> Finish)
        {
            InputData = InData;
            Owner = InOwner;
            FinishedDel = Finish;
        }
        /// <summary>
        /// Derived workers store OutputData in Owner.CacheData before calling this, so the callback
        /// already sees the cached result.
        /// </summary>
        protected virtual void FinishFile()
        {
            if (FinishedDel != null)
                FinishedDel(null);
        }
        public virtual void LoadResinfo()
        {
        }
    }
}

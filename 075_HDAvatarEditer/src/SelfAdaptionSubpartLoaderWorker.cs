/*
 * Subpart loader that reuses every loading step of SubpartLoaderWorker and only reports
 * LoadResType.SelfAdaptionSubpart; because the base FinishFile stamps GetType().FullName, cached
 * results name this worker as their loader.
 */
using System;
using UnityEngine;
using ResTransfer;

namespace HDAvatarEditer
{
    public class SelfAdaptionSubpartLoaderWorker:SubpartLoaderWorker
    {
        public override LoadResType LoaderType
        {
            get { return LoadResType.SelfAdaptionSubpart; }
        }
        public SelfAdaptionSubpartLoaderWorker(LoaderWorkerInfo InInfo, CharacterBase InOwner, Action<string> Finished)
            : base(InInfo, InOwner, Finished)
        {

        }
        public SelfAdaptionSubpartLoaderWorker()
            : base()
        {

        }

        public override void LoadResinfo()
        {
            base.LoadResinfo();
        }

        protected override void FinishFile()
        {
            base.FinishFile();
        }
    }

}

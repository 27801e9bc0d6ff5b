/*
 * Two concrete loaders count down the same way: each finished SequenceMgr load lowers the base
 * class's leftcount, and when it reaches zero the all-loaded callback fires with true.
 */
using UnityEngine;
namespace SequenceMasterMain
{
	/// <summary>
	/// concrete loader for play.
	/// </summary>
	public class LoaderForPlay : Sequence3DPLoader
	{
        public LoaderForPlay(string savePath)
            : base(savePath)
        {
        }


        protected override void SeqMgrLoadFinish(bool bret, NS_Sequence.SequenceMgr mgr)
		{
			base.SeqMgrLoadFinish (bret, mgr);
            // The base class sets leftcount to the number of sequences before any load starts, so
            // this reaches zero on the last one; the callback passes true even if some bret were
            // false.
            leftcount--;
            Debug.Log("SeqMgrLoadFinish:" + leftcount + ", ret:" + bret);
            if (0 >= leftcount)
            {
                Debug.Log("LoadSequenceData for edit Over--------------------------------------");
                if (cbAllSequenceLoadFinish != null)
                    cbAllSequenceLoadFinish(true); 
            }
		}
	}


    /// <summary>
    /// concrete loader for edit.
    /// </summary>
    public class LoaderForEdit : Sequence3DPLoader
    {

        public LoaderForEdit(string savePath)
            : base(savePath)
        {
        }


        protected override void SeqMgrLoadFinish(bool bret, NS_Sequence.SequenceMgr mgr)
        {
            base.SeqMgrLoadFinish(bret, mgr);
            // Same counting as LoaderForPlay; the two classes differ only in name.
            leftcount--;
            Debug.Log("SeqMgrLoadFinish:" + leftcount + ", ret:" + bret);
            if (0 >= leftcount)
            {
                Debug.Log("LoadSequenceData for edit Over--------------------------------------");
                if (cbAllSequenceLoadFinish != null)
                    cbAllSequenceLoadFinish(true); 
            }
        }

    }
}

/*
 * Plays sequence managers, single sequences and sections from one persistent Unity object, which
 * is created the first time singleton is read. Each Play method builds a runner, records it in one
 * of three lists together with the caller's completion callback, and then starts it. FixedUpdate
 * advances every listed runner by one frame per physics step. Each runner is given this class's
 * own over-handler, which finds the entry for the finished item, invokes the caller's callback and
 * removes the entry. The pause, stop and query methods look items up by reference in the matching
 * list and act on the first match.
 */
using UnityEngine;
using System.Collections.Generic;
using NS_Sequence;
using SequencePlayer;

namespace SequencePlayer
{
    public class PlayerManager : MonoBehaviour
    {

		/// <summary>
		/// Pairs a manager runner with the caller's callback. The runner itself is built with
		/// MgrRunOver, which forwards to runOver.
		/// </summary>
		public struct Stu_Mgr_CB
		{
			public SequenceMgrRunnner runner;
			public SequenceMgrRunnner.MgrRunOver runOver;
			public Stu_Mgr_CB(
				  SequenceMgrRunnner runner
				, SequenceMgrRunnner.MgrRunOver runOver)
			{
				this.runner = runner;
				this.runOver = runOver;
			}
		}


		/// <summary>
		/// Same pairing for a lone sequence, forwarded through SequenceRunOver.
		/// </summary>
		public struct Stu_Seq_CB
		{
			public SequenceRunner runner;
			public SequenceRunner.RunOver runOver;
			public Stu_Seq_CB(SequenceRunner runner, SequenceRunner.RunOver runOver)
			{
				this.runner = runner;
				this.runOver = runOver;
			}
		}

		/// <summary>
		/// Same pairing for a section, forwarded through SectionRunOver.
		/// </summary>
		public struct Stu_Sec_CB
		{
			public SectionRunner runner;
			public SectionRunner.SectionRunOver runOver;
			public Stu_Sec_CB(SectionRunner runner, SectionRunner.SectionRunOver runOver)
			{
				this.runner = runner;
				this.runOver = runOver;
			}
		}
		static PlayerManager _singleton;

		public static PlayerManager singleton
		{
			get
			{
				// Created lazily. DontDestroyOnLoad keeps the object, and with it every list of
				// running items, across scene loads.
				if (_singleton == null)
				{
					GameObject go = new GameObject("SequencePlayer");
					Object.DontDestroyOnLoad(go);
					_singleton = go.AddComponent<PlayerManager>();
				}
				return _singleton;
			}
		}


		private List<Stu_Mgr_CB> listmgr = new List<Stu_Mgr_CB>();

		private List<Stu_Seq_CB> listseq = new List<Stu_Seq_CB>();
		private List<Stu_Sec_CB> listsec = new List<Stu_Sec_CB>();
		#region run SequenceMgr
		public void PlaySequenceMgr(SequenceMgr mgr, List<string> secionOrder = null, SequenceMgrRunnner.MgrRunOver runOver = null, int beginframe = 0)
		{

			// Only managers are checked for duplicates. A manager already in listmgr is logged and
			// not started again.
			int index = listmgr.FindIndex(
				   (item) =>
				   {
					   return item.runner.mgr == mgr;
				   }
			   );
			if (index != -1)
			{
				Debug.Log("PlaySequenceMgr failed!: already running:" + mgr.name);
				return;
			}
			SequenceMgrRunnner runner = new SequenceMgrRunnner(mgr, secionOrder, MgrRunOver, beginframe);
			// Added before Run, so a run that ends inside Run finds its entry in MgrRunOver.
			listmgr.Add(new Stu_Mgr_CB(runner, runOver));
			runner.Run();
			Debug.Log("Player Sequencemgr:" + mgr.name);
		}

		void MgrRunOver(SequenceMgr mgr, int OverFrame)
		{
			// Reached from the runner once its last section ends, and from StopSequenceMgr. The
			// caller's callback runs before the entry is removed.
			Stu_Mgr_CB result = listmgr.Find((item) => { return item.runner.mgr == mgr; });

			if (result.runOver != null)
				result.runOver(mgr, OverFrame);
			listmgr.Remove(result);
			Debug.Log("Player Sequencemgr CallBack:" + mgr.name);
		}


		public void PauseSequenceMgr(SequenceMgr mgr, bool bPause = true)
		{
			int index = listmgr.FindIndex(
				   (item) =>
				   {
					   return item.runner.mgr == mgr;
				   }
			   );
			if (index == -1)
			{
				Debug.Log("PlaySequenceMgr Pause failed!: " + mgr.name);
				return;
			}
			listmgr[index].runner.Pause(bPause);

		}

		public void StopSequenceMgr(SequenceMgr mgr)
		{
			int index = listmgr.FindIndex(
				   (item) =>
				   {
					   return item.runner.mgr == mgr;
				   }
			   );
			if (index == -1)
			{
				Debug.Log("PlaySequenceMgr Pause failed!: " + mgr.name);

				return;
			}
			// Read before Stop, because Stop marks the runner over and GetRunFrame then returns
			// -1.
			int runFrame = listmgr[index].runner.GetRunFrame();

			listmgr[index].runner.Stop();
			MgrRunOver(mgr, runFrame);
		}

		#endregion
		#region run Sequence
		public void PlaySequence(Sequence seq, SequenceRunner.RunOver runOver = null, int begin = 0, int end = 0)
		{
			SequenceRunner runner = new SequenceRunner(seq, SequenceRunOver, begin, end);
			// Listed before Run because, with the default end of 0, Run stops the sequence at once
			// and SequenceRunOver looks for this entry before PlaySequence returns. The same
			// sequence may be listed more than once; lookups reach the first entry.
			listseq.Add(new Stu_Seq_CB(runner, runOver));
			runner.Run();
			Debug.Log("Player Sequence:" + seq.name);
		}

		void SequenceRunOver(Sequence seq,int OverFrame)
		{

			Stu_Seq_CB result = listseq.Find((item) => { return item.runner.curSequence == seq; });

			if (result.runOver != null)
				result.runOver(seq,OverFrame);

			listseq.Remove(result);
			Debug.Log("Player Sequence CallBack:" + seq.name);
		}

		public void PasueSequence(Sequence seq, bool bPasue = true)
		{
			int index = listseq.FindIndex(
				   (item) =>
				   {
					   return item.runner.curSequence == seq;
				   }
			   );
			if (index == -1)
			{
				Debug.Log("PasueSequence failed not found:" + seq.name);
				return;
			}
			listseq[index].runner.Pause(bPasue);
		}

		public void StopSequence(Sequence seq)
		{
			int index = listseq.FindIndex(
				   (item) =>
				   {
					   return item.runner.curSequence == seq;
				   }
			   );
			if (index == -1)
			{
				Debug.Log("PasueSequence failed not found:" + seq.name);
				return;
			}
			// Stop reports over through SequenceRunOver, which removes the entry. Only a sequence
			// that is still running reports.
			listseq[index].runner.Stop();
		}
		#endregion


		#region  section
		public void PlaySection(SequenceMgr mgr, Section section, SectionRunner.SectionRunOver runOver = null, int begin = 0)
		{
			SectionRunner runner = new SectionRunner(mgr, section, SectionRunOver, begin);
			listsec.Add(new Stu_Sec_CB(runner, runOver));
			runner.Run();
			Debug.Log("Player Section:" + mgr.name + "," + section.name);
		}

		void SectionRunOver(Section section,int OverFrame)
		{

			Stu_Sec_CB result = listsec.Find((item) => { return item.runner.curSection == section; });

			if (result.runOver != null)
				result.runOver(section,OverFrame);

			listsec.Remove(result);
			Debug.Log("Player Section: CallBack" + result.runner.mgr.name + "," + section.name);
		}

		public void PauseSection(SequenceMgr mgr, Section section, bool bPause = true)
		{
			// Sections are matched by reference alone; the mgr argument plays no part in the
			// lookup.
			int index = listsec.FindIndex(
				   (item) =>
				   {
					   return item.runner.curSection == section;
				   }
			   );
			if (index == -1)
			{
				Debug.Log("PauseSection failed not found:" + section.name);
				return;
			}
			listsec[index].runner.Pause(bPause);
		}

		public void StopSection(SequenceMgr mgr, Section section)
		{
			int index = listsec.FindIndex(
				   (item) =>
				   {
					   return item.runner.curSection == section;
				   }
			   );
			if (index == -1)
			{
				Debug.Log("StopSection failed not found:" + section.name);

				return;
			}
			listsec[index].runner.Stop();
		}
		#endregion

		void FixedUpdate()
		{
			// Runners advance one frame per FixedUpdate, so playback speed follows Unity's fixed
			// timestep rather than the render rate.
			for (int i = 0; i < listmgr.Count; i++)
			{
				listmgr[i].runner.Update();
			}

			for (int i = 0; i < listseq.Count; i++)
			{
				listseq[i].runner.Update();
			}
			for (int i = 0; i < listsec.Count; i++)
			{
				listsec[i].runner.Update();
			}
		}


		public int GetRunFrame(SequenceMgr mgr)
		{
			int index = listmgr.FindIndex(
				   (item) =>
				   {
					   return item.runner.mgr == mgr;
				   }
			   );
			// -1 means the manager is not listed, the same value the runner gives when it is not
			// running.
			if (index == -1)
			{

				return -1;
			}
			return listmgr[index].runner.GetRunFrame();
		}


		public bool GetIsPause(SequenceMgr mgr)
		{
			int index = listmgr.FindIndex(
				   (item) =>
				   {
					   return item.runner.mgr == mgr;
				   }
			   );
			if (index == -1)
			{
				Debug.Log("GetIsPause failed!: " + mgr.name);
				return false;
			}
			return listmgr[index].runner.GetIsPause();
		}
		
		public void PlaySceneSequence(SceneSequences ss)
		{
			List<SequenceMgr> listMgr = ss.GetAllManager();
			foreach (SequenceMgr mgr in listMgr)
			{
				// Each manager plays with no section order and no callback, from frame 0. Managers
				// already running are skipped by the duplicate check in PlaySequenceMgr.
				PlaySequenceMgr(mgr,null,null,0);
			}
		}


		public void StopAll()
		{
			// Walks backward because a stop can end the item, and its over-handler then removes
			// the entry from the list being walked. Walking forward would skip the entry after
			// each removal.
			for (int i = listmgr.Count - 1; i >= 0; i--)
			{
				listmgr[i].runner.Stop();
			}
			for (int i = listseq.Count - 1; i >= 0; i--)
			{
				listseq[i].runner.Stop();
			}
			for (int i = listsec.Count - 1; i >= 0; i--)
			{
				listsec[i].runner.Stop();
			}
		}


		public void PauseAll(bool bPause)
		{
			// True pauses and false resumes every listed item at all three levels. Paused runners
			// stay listed.
			for (int i = 0; i < listmgr.Count; i++)
			{
				listmgr[i].runner.Pause(bPause);
			}

			for (int i = 0; i < listseq.Count; i++)
			{
				listseq[i].runner.Pause(bPause);
			}
			for (int i = 0; i < listsec.Count; i++)
			{
				listsec[i].runner.Pause(bPause);
			}
		}
    }
		
}

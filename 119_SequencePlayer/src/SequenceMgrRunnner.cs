/*
 * Plays a manager's sections one after another, by name, from a queue. Run starts the first
 * section. Each time the current SectionRunner reports over, the next name is dequeued and a new
 * section starts. After the last section, the runner is marked over and delMgrRunOver receives the
 * final frame. Update, Pause and GetRunFrame go only to the current section.
 */
using UnityEngine;
using System.Collections;
using NS_Sequence;
using System.Collections.Generic;

namespace SequencePlayer
{
	/// <summary>
	/// 序列管理器执行类
	/// <para>主要用于多个序列组合播放的时候</para>
	/// <para>时间的顺延由该类控制</para>
	/// </summary>
	
    public class SequenceMgrRunnner
    {
		public SequenceMgr mgr;
		Queue<string> order;
        public delegate void MgrRunOver(SequenceMgr mgr,int OverFrame);

		/// <summary>
		/// 局部执行器
		/// </summary>
		SectionRunner _sectionRunner;
		SectionRunner sectionRunner { set { _sectionRunner = value; } get { return _sectionRunner; } }

		/// <summary>
		/// 管理器运行结束回调
		/// </summary>
        public MgrRunOver delMgrRunOver;

		public bool bRunOver = false;
        int beginframe = 0;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mgr"></param>
        /// <param name="secionOrder">顺序列表</param>
        /// <param name="beginframe"></param>
        public SequenceMgrRunnner(SequenceMgr mgr, List<string> secionOrder = null, MgrRunOver runOver = null, int beginframe = 0)
		{
			this.mgr = mgr;
			if (secionOrder != null)
				order = new Queue<string>(secionOrder);
			else
			{
				// With no order given, one empty name is queued, so exactly one section is run.
				order = new Queue<string>();
				order.Enqueue("");
			}
			delMgrRunOver = runOver;
            this.beginframe = beginframe;
		}


		public void Run()
		{
			RunNextSection();
		}


		void RunNextSection()
		{
			if (order.Count > 0)
			{
				string str = order.Dequeue();

                // beginframe only matters when GetSection returns null and SectionRunner builds a
                // default section.
                sectionRunner = new SectionRunner(mgr, mgr.GetSection(str), SectionRunOver, beginframe);

				sectionRunner.Run();
			}
		}


		public void SectionRunOver(Section section,int OverFrame)
		{

			if (order.Count > 0)
			{
				RunNextSection();
			}
			else
			{
				bRunOver = true;
				sectionRunner = null;
				if (delMgrRunOver != null)
					delMgrRunOver(mgr, OverFrame);
			}
		}

		public void Update()
		{
			if (sectionRunner != null)
				sectionRunner.Update();
		}

		public void Stop()
		{
			// Cleared first so that, when stopping the section makes it report over,
			// SectionRunOver finds no next name and ends the manager instead of starting another
			// section.
			order.Clear();
			if (sectionRunner != null)
				sectionRunner.Stop();
			bRunOver = true;
		}

		public void Pause(bool bPause)
		{
			if (sectionRunner != null)
				sectionRunner.Pause(bPause);
		}

		public int GetRunFrame()
		{
			// -1 once over, including after Stop.
			if (bRunOver)
				return -1;
			if (sectionRunner != null)
				return sectionRunner.GetRunFrame();
			return -1;
		}


		public bool GetIsPause()
		{
			if (sectionRunner != null)
				return sectionRunner.GetIsPause();
			else
				return false;
		}
    }
		
}

/*
 * Plays one frame range of a manager by starting a SequenceRunner for every sequence in
 * mgr.listSequence, all over the same begin and end frames. It counts runners that have started
 * and not yet reported over. When that count returns to 0, it calls delSectionRunOver once with
 * the frame of the last runner to finish. Stop, Pause and Update fan out to every runner it has
 * created, and finished runners stay in listRunner.
 */
using UnityEngine;
using NS_Sequence;
using System.Collections.Generic;

namespace SequencePlayer
{
    public class SectionRunner
    {
        public delegate void SectionRunOver(Section section, int OverFrame);
        public SectionRunOver delSectionRunOver;
        public Section curSection;
        public SequenceMgr mgr;
        private int sequenceCount = 0;
        public List<SequenceRunner> listRunner = new List<SequenceRunner>();
		public bool bRunOver = false;
        /// <summary>
        /// With no section given, a default one spans begin to mgr.maxFrame. A given section keeps
        /// its own frames, and begin is then ignored.
        /// </summary>
        public SectionRunner(SequenceMgr mgr, Section secion = null, SectionRunOver delSectionRunOver = null, int begin = 0)
        {
            this.mgr = mgr;
            this.delSectionRunOver = delSectionRunOver;
            curSection = secion;
            // 如果SecWtion为空
            if (secion == null)
            {
				// 创建默认Section
                curSection = new Section();
                curSection.beginFrame = begin;
                curSection.endFrame = mgr.maxFrame;
            }
        }

        public void Run()
        {
            if(curSection == null)
                return;
            // 运行列表里包含的所有的Sequence
            foreach (Sequence sq in mgr.listSequence)
            {
                // With an empty mgr.listSequence nothing runs, the count stays 0 and
                // delSectionRunOver is not called.
                RunSequence(sq);
            }
        }

        // 运行一个序列
        public void RunSequence(Sequence sequence)
        {
            if (curSection == null)
                return;

            SequenceRunner runner;

            // Every sequence shares curSection's frames, so all runners step through the same
            // frame numbers.
            runner = new SequenceRunner(sequence, SequnceRunOver, curSection.beginFrame, curSection.endFrame); 
            listRunner.Add(runner);
            sequenceCount++;    // 序列运行数加1
            // Counted before Run because Run may end the sequence at once and call SequnceRunOver,
            // which decrements. Run returns false only for a null sequence, which reports nothing,
            // so its count is taken back.
            bool bRun = runner.Run();
            if(!bRun)
                sequenceCount--;
        }


        // 序列运行完成回调
        public void SequnceRunOver(Sequence seq, int OverFrame)
        {
            // The section ends only when the last started sequence reports over, and only once
            // (sequences that end inside Run each bring the count to 0); the final sequence's
            // frame is passed on.
            sequenceCount--;    // 序列运行数减1
            if (sequenceCount == 0 && !bRunOver)
            {
               
                bRunOver = true;
                // 序列运行数为0，则序列管理器运行完成
                if (delSectionRunOver != null)
                    delSectionRunOver(curSection, OverFrame);
            }
        }

        // 停止
        public void Stop()
        {
            foreach (SequenceRunner runner in listRunner)
            {
                runner.Stop();
            }
        }

        /// <summary>
        /// Stops every runner for that sequence. Each runner that was still running decrements the
        /// count through SequnceRunOver.
        /// </summary>
        public void StopSequence(Sequence sequence)
        {
            foreach (SequenceRunner runner in listRunner)
            {
                if (runner.curSequence == sequence)
                {
                    runner.Stop();
                }
            }
        }

        // 暂停
        public void Pause(bool bPasue)
        {
            foreach (SequenceRunner runner in listRunner)
            {
                runner.Pause(bPasue);
            }
        }

		public void PauseSequence(Sequence sequence, bool bPause)
		{
			foreach (SequenceRunner runner in listRunner)
			{
				if (runner.curSequence == sequence)
				{
					runner.Pause(bPause);
				}
			}
		}

        public void Update()
        {
            foreach (SequenceRunner runner in listRunner)
            {
                runner.Update();
            }
        }


		public int GetRunFrame()
		{
			// The first runner stands for the section, since all runners share one frame range and
			// are updated together. -1 means none was started or the first is no longer running.
			if (listRunner.Count > 0)
			{
				return listRunner[0].GetRunFrame();
			}
			return -1;
		}


		public bool GetIsPause()
		{
			if (listRunner.Count > 0)
			{
				// Likewise reads only the first runner's flag.
				return listRunner[0].bPause;
			}
			return false;
		}
    }
}

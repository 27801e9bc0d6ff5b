/*
 * Steps one sequence through frames beginFrame to endFrame, one frame per Update while running and
 * not paused. Run starts it and plays the first frame at once. Reaching endFrame, or an explicit
 * Stop, stops the sequence and reports the frame reached through delRunOver, once per run.
 */
using UnityEngine;
using NS_Sequence;


namespace SequencePlayer
{
    public class SequenceRunner
    {


		public delegate void RunOver(Sequence seq,int OverFrame);

        public Sequence curSequence;
        private RunOver delRunOver;

        public int beginFrame;
        public int endFrame;

        //是否在执行
		public bool bRun { set { if (value)curFrame = beginFrame; _bRun = value; } get { return _bRun; } }
        
          //暂停标记
        public bool bPause;

		private int curFrame = 0;

        //是否在执行
        public bool _bRun = false;

		
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="beginframe"></param>
		public SequenceRunner(Sequence sequence, RunOver runOver = null, int begin = 0, int end = 0)
        {
            bRun = false;
            curSequence = sequence;
            delRunOver = runOver;

            beginFrame = begin;
            endFrame = end;
        }

        public void Update()
        {
            RunFrame();
        }

        // 执行帧动画
        private void RunFrame()
        {

			if (bRun && !bPause)
            {
                // Example with begin 0 and end 3: Run plays frame 0, two Updates play frames 1 and
                // 2, and the third Update finds curFrame 3 and stops with OverFrame 3. With begin
                // 0 and end 0, the sequence stops inside Run.
                if (curFrame >= endFrame)
                {
                    Stop();
                }
				else
				{
					curSequence.PlayFrame(curFrame);
				}
				curFrame++;
            }
			
        }

        // 运行序列
        public bool Run()
        {
            if (curSequence == null)
                return false;
			// Setting bRun to true resets curFrame to beginFrame, so a rerun starts over.
			bRun = true;

			curSequence.BeginPlay(beginFrame);
			RunFrame();

            return true;
        }

        // 停止执行
        public void Stop()
        {
            // wasRun makes the callback fire only on the stop that ends a run. A second Stop, or a
            // Stop before Run, reports nothing.
            bool wasRun = bRun;
            bRun = false;

			if (curSequence != null)
            {
                curSequence.Stop();
            }
            if (wasRun && delRunOver != null)
            {
                delRunOver(curSequence,curFrame);
            }
            
        }



        // 暂停执行
        public void Pause(bool bPasue)
        {
            bPause = bPasue;

			if (curSequence != null)
            {
                curSequence.Pause();
            }
        }

		public int GetRunFrame()
		{
			// -1 when not running, including after the run has ended.
			if (bRun)
			{
				return curFrame;
			}
			return -1;
		}
    }
}

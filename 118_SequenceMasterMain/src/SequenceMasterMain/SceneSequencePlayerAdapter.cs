/*
 * Maps scene-level play controls onto SequencePlayer.PlayerManager: stop calls StopAll, pause and
 * resume call PauseAll with true or false, and play does nothing.
 */
using UnityEngine;

namespace SequenceMasterMain
{
	/// <summary>
	/// scene sequence player adapter.
	/// </summary>
	public class SceneSequencePlayerAdapter : SequencePlayer.SequencePlayerAdapter, CustomTypeInterface.IPlayable
	{
        #region implement CustomTypeInterface.IPlayable
        public override void PlayCurrentScene ()
		{
		}

		public override void StopCurrentScene ()
		{
			SequencePlayer.PlayerManager.singleton.StopAll();
		}

		public override void PauseCurrentScene ()
		{
			SequencePlayer.PlayerManager.singleton.PauseAll (true);
			
		}

		public override void ResumeCurrentScene ()
		{
			SequencePlayer.PlayerManager.singleton.PauseAll (false);
		}

        /// <summary>
        /// The IPlayable methods forward to the adapter overrides, so both entry points behave the
        /// same.
        /// </summary>
        public void Play()
        {
            PlayCurrentScene();
        }

        public void Stop()
        {
            StopCurrentScene();
        }
        public void Pause()
        {
            PauseCurrentScene();
        }
        public void Resume()
        {
            ResumeCurrentScene();
        }
        #endregion
    }
}

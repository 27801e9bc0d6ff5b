/*
 * Empty virtual hooks to play, stop, pause and resume the current scene, for subclasses to
 * override.
 */
using UnityEngine;

namespace SequencePlayer
{
    public class SequencePlayerAdapter
    {
		public virtual void PlayCurrentScene()
		{

		}
		public virtual void StopCurrentScene()
		{

		}
		public virtual void PauseCurrentScene()
		{

		}
		public virtual void ResumeCurrentScene()
		{

		}
    }
}

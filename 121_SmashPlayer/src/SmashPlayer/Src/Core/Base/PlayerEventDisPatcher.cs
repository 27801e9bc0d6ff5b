/*
 * Holds one delegate per player event; each On method invokes its delegate only if one is set, so
 * raising an event with no subscribers does nothing. Subscribers combine with +=.
 */
using System;

namespace SmashPlayer.Src.Core.Base
{
	public class PlayerEventDisPatcher : IPlayerEventDispatcher
	{
		//initializedEvent
		public Action initializedEvent{ get; set;}	
		public void OnInitialized()
		{
			if(initializedEvent != null)
				initializedEvent();
		}
		
		//initializedFailedEvent
		public Action<Exception> initializeFailedEvent{ get; set;}
		public void OnInitializedFailed(Exception exception)
		{
			if(initializeFailedEvent != null)
				initializeFailedEvent(exception);
		}
		
		//playEndEvent
		public Action playEndEvent{ get; set;}
		public void OnPlayEnd()
		{
			if(playEndEvent != null)
				playEndEvent();
		}
	}
}

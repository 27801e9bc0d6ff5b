using System.Collections;
using System.Collections.Generic;

namespace RalvoRo.ChemistryEngine.Core
{
    /// <summary>
    /// Singleton Class, responsible for manager all Reactors
    /// </summary>
	sealed class ReactorManager
	{
	    private static ReactorManager instance;
	    public static ReactorManager Instance
	    {
	        get
	        {
	            if (instance == null)
	            {
	                instance = new ReactorManager();
	            }
	            return instance;
	        }
	    }
	    /// <summary>
	    /// Constructor
	    /// </summary>
	    private ReactorManager()
	    {
	    }

	    /// <summary>
	    /// Factory function for Reactors
	    /// </summary>
	    /// <returns>A instance of a Reactor</returns>
	    public static Reactor CreatReactor()
	    {
	        Reactor newReactor = new Reactor();

	        // The reactor is registered before it is returned, so it takes part in every later
	        // update cycle while enabled.
	        AddReactor(newReactor);

	        return newReactor;
	    }

		/// <summary>
		/// Adds a Reactor to the static list
		/// </summary>
		/// <param name="reactor">The reactor to be added</param>
		public static void AddReactor(Reactor reactor)
	    {
	        // Locking the list's SyncRoot makes additions wait for removals to finish. The
	        // Contains check keeps each reactor listed at most once, so adding it again does
	        // nothing.
	        lock (((ICollection)reactors).SyncRoot)
	        {
	            if (!reactors.Contains(reactor))
	            {
	                reactors.Add(reactor);
	            }
	        }
	    }
		/// <summary>
		/// Removes a Reactor from the static list and destroys it.
		/// </summary>
		/// <param name="reactor">The reactor to be removed</param>
		public static void RemoveReactor(Reactor reactor)
		{
		    lock (((ICollection)reactors).SyncRoot)
		    {
		        if (reactors.Contains(reactor))
		        {
		            reactors.Remove(reactor);
		        }

                // Cleanup runs even when the reactor was not registered, and it runs under the
                // same lock, so a removal always destroys the given reactor.
                reactor.OnDestroy();
		    }
		}

	    /// <summary>
	    /// Prepare all reactors for an update cycle
	    /// </summary>
	    public void PreUpdate()
	    {
	        for (int i = 0; i < reactors.Count; i++)
	        {
                // Disabled reactors stay registered but are skipped here, in Update and in
                // PosUpdate.
                if(reactors[i].Enabled)
	                reactors[i].PreUpdate();
	        }
        }

		/// <summary>
		/// Update all reactors
		/// </summary>
		public void Update()
		{
		    for (int i = 0; i < reactors.Count; i++)
		    {
		        if (reactors[i].Enabled)
		            reactors[i].Update();
		    }
		}

		/// <summary>
		/// Run post update function of all reactors
		/// </summary>
		public void PosUpdate()
		{
		    for (int i = 0; i < reactors.Count; i++)
		    {
		        if (reactors[i].Enabled)
		            reactors[i].PosUpdate();
		    }
		}
		#region statics variables

		#region reactor list
		/// <summary>
		/// Static list of Reactors
		/// </summary>
		private static List<Reactor> reactors = new List<Reactor>();
	
		#endregion

		#endregion
	}
}

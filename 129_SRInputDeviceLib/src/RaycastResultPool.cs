/*
 * Shares one pool of RaycastResult lists. Each list is cleared on release, so Get returns an empty
 * list, and callers hand it back with Release when done.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

public static class RaycastResultPool
{
	private static readonly SRObjectPool<List<RaycastResult>> pool = new SRObjectPool<List<RaycastResult>>(() => new List<RaycastResult>(), null, delegate(List<RaycastResult> e)
	{
		e.Clear();
	});

	public static List<RaycastResult> Get()
	{
		return pool.Get();
	}

	public static void Release(List<RaycastResult> toRelease)
	{
		pool.Release(toRelease);
	}
}

using System.Collections.Generic;

/// <summary>Pooled lists of any element type (RaycastResultPool's pattern): Get gives an empty list, Release clears it.</summary>
public static class SRListPool<T>
{
	private static readonly SRObjectPool<List<T>> pool = new SRObjectPool<List<T>>(() => new List<T>(), null, delegate(List<T> l)
	{
		l.Clear();
	});

	public static List<T> Get()
	{
		return pool.Get();
	}

	public static void Release(List<T> toRelease)
	{
		pool.Release(toRelease);
	}
}

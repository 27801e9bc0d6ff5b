/*
 * A generic pool that reuses released objects in last-in, first-out order. Get pops one or builds
 * a new one with the factory, or with the default constructor when none is given. Release runs the
 * release hook and pushes the object back. CountActive is how many objects are currently out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SRObjectPool<T> where T : new()
{
	private readonly Stack<T> stack = new Stack<T>();

	private readonly Func<T> actionOnNew;

	private readonly UnityAction<T> actionOnGet;

	private readonly UnityAction<T> actionOnRelease;

	public int CountAll { get; private set; }

	public int CountInactive => stack.Count;

	public int CountActive => CountAll - CountInactive;

	public SRObjectPool(Func<T> onNew, UnityAction<T> onGet = null, UnityAction<T> onRelease = null)
	{
		actionOnNew = onNew;
		actionOnGet = onGet;
		actionOnRelease = onRelease;
	}

	public T Get()
	{
		T element;
		if (stack.Count == 0)
		{
			element = ((actionOnNew == null) ? Activator.CreateInstance<T>() : actionOnNew());
			CountAll++;
		}
		else
		{
			element = stack.Pop();
		}
		if (actionOnGet != null)
		{
			actionOnGet(element);
		}
		return element;
	}

	public void Release(T element)
	{
		// Only the top of the stack is compared, so this detects an object released twice in a
		// row.
		if (stack.Count > 0 && (object)stack.Peek() == (object)element)
		{
			Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
		}
		if (actionOnRelease != null)
		{
			actionOnRelease(element);
		}
		stack.Push(element);
		// Objects created outside Get and then released raise CountAll, which keeps CountActive
		// from going negative.
		if (stack.Count > CountAll)
		{
			CountAll = stack.Count;
		}
	}
}

/*
 * Extension helpers for GameObjects. Reset zeroes local position and rotation and sets unit scale.
 * AddComponentToObject returns an existing component of the type or adds one. Both do nothing on a
 * null object, returning false or null.
 */
using UnityEngine;
using UnityEngine.UI;

public static class SRHelper
{
	public static bool Reset(this GameObject gObject)
	{
		if (gObject == null)
		{
			return false;
		}
		gObject.transform.localPosition = default(Vector3);
		gObject.transform.localEulerAngles = default(Vector3);
		gObject.transform.localScale = Vector3.one;
		return true;
	}

	/// <summary>The distance between two points (the gaze and cross-hair components' limit).</summary>
	public static float GeDistance(Vector3 from, Vector3 to)
	{
		return Vector3.Distance(from, to);
	}

	public static T AddComponentToObject<T>(this GameObject gObject) where T : Component
	{
		if (gObject == null)
		{
			return null;
		}
		T t = gObject.GetComponent<T>();
		if (t == null)
		{
			t = gObject.AddComponent<T>();
		}
		return t;
	}
}

/*
 * Static helpers in the ThreeGlasses namespace. Log does nothing, CopyComponent adds a component
 * of the same runtime type and copies its public fields by reflection, and CheckNaN returns true
 * when no component is NaN.
 */
using System.Reflection;

using UnityEngine;

namespace ThreeGlasses{
	public static class ThreeGlassesUtils{
		public static void Log(object msg){//namespace内的Log接口
		}
		public static Component CopyComponent(Component original, GameObject destination)
		{
			System.Type type = original.GetType();
			Component copy = destination.AddComponent(type);

			// Type.GetFields() returns only public fields, so properties and non-public fields are
			// not copied.
			var fields = type.GetFields();
			foreach (var field in fields)
			{
				field.SetValue(copy, field.GetValue(original));
			}

			return copy;
		}
		public static bool CheckNaN(Vector3 vec){
			return !(float.IsNaN(vec.x)||float.IsNaN(vec.y)||float.IsNaN(vec.z));
		}
		public static bool CheckNaN(Quaternion q){
			return !(float.IsNaN(q.x)||float.IsNaN(q.y)||float.IsNaN(q.z)||float.IsNaN(q.w));
		}
	}
}

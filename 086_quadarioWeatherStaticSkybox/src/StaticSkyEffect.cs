/*
 * Marker component with a guid string; StaticSkyboxModule.ClearEffect destroys every active
 * GameObject carrying one.
 */
using UnityEngine;

namespace quadario.Weather.StaticSkybox
{
	public class StaticSkyEffect : MonoBehaviour
	{
		public string guid;
	}
}

/*
 * Spins its object every frame by rotateSpeeds degrees per second, scaled by smoothed frame time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OVRWaitCursor : MonoBehaviour{
	public Vector3 rotateSpeeds = new Vector3(0f, 0f, -60f);

	void Update () {
		transform.Rotate(rotateSpeeds * Time.smoothDeltaTime);
	}
}

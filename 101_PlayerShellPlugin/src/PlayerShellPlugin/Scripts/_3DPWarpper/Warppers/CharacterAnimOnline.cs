using UnityEngine;

namespace PlayerShellPlugin.Scripts._3DPWarpper.Warppers
{
    /// <summary>
    /// Added to a character played online: starts its animator's default state once it is shown, so the character
    /// stands in its idle animation while the control panel picks others.
    /// </summary>
    public class CharacterAnimOnline : MonoBehaviour
    {
        void Start()
        {
            var animator = GetComponentInChildren<Animator>();
            if (animator != null) animator.enabled = true;
        }
    }
}

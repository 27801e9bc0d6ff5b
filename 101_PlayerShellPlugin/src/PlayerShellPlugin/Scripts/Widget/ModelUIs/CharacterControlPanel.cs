/*
 * Wires the panel's buttons to animation states and, once layout has run, places the panel against
 * the left edge of the canvas.
 */
using System.Collections;
using System.Collections.Generic;
using HDAvatarEditer;
using PlayerShellCommon.EventDispatcher;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.ModelUIs
{
	
	public class CharacterControlPanel : MonoBehaviour
	{
		private RectTransform _currentTransform;
		private RectTransform _canvasTrans;

		public void InitShow(Character character, RectTransform canvasRectTrans)
		{
			_currentTransform = GetComponent<RectTransform>();
			_canvasTrans = canvasRectTrans;
			
			Button[] buttons = transform.GetComponentsInChildren<Button>();
			foreach (var button in buttons)
			{
				// A button named "button_3" maps to state 3 (Speek); a Button whose name is not
				// "button_" followed by an integer makes int.Parse throw.
				int index =int.Parse( button.name.Replace("button_",""));
				button.onClick.AddListener(() =>
				{
					string guid = CharacterAnimationList.GetAnimationGuid(character, (CharacterAnimationList.CharactAnimationState) index);
				});
			}
		}


		private void Start()
		{
			StartCoroutine(ResetPosition());
		}

		/// <summary>
		/// Waits for the end of the frame so that the canvas rect is laid out, and InitShow must
		/// have run by then. Example: canvas xMin −960 and panel width 300 give x = −960 + 150 +
		/// 120 = −690 in full screen, and −788 otherwise.
		/// </summary>
		private IEnumerator ResetPosition()
		{
			yield return new WaitForEndOfFrame();
			
			var dragSize = _canvasTrans.rect;
			var size = _currentTransform.sizeDelta;
			if (GlobalValues.CurrentWindowInfo.playerWindowState == PlayerShellCommon.Data.PlayerWindowState.FullScreen)
			{
				_currentTransform.anchoredPosition = new Vector2(dragSize.xMin + size.x / 2f +120, 0);
			}
			else
			{
				_currentTransform.anchoredPosition = new Vector2(dragSize.xMin + size.x / 2f +22, 0);
			}
		}
	}
}

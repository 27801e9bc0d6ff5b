/*
 * A tip dialog that caches its RectTransform and TipText label in OnEnter. SetText and SetPos use
 * those cached parts to fill and place the tip, and they do nothing before OnEnter has run.
 */
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.PediaSearch
{
	[UIResource("EBook/PediaSearch/PediaSearchPrefabs", "DlgTips")]
	public class DlgPediaSearchItemTip : FrameworkBaseDlg
	{
		RectTransform rect;
		Text text;
		public override void OnEnter()
		{
			base.OnEnter();
			rect = GetComponent<RectTransform>();
			var bind = new FrameworkUIBind(transform);
			text = bind.GetComponent<Text>("TipText");
		}

		public void SetText(string content)
		{
			if (text)
			{
				text.text = content;
			}
		}
		public void SetPos(Vector2 pos)
		{
			if (rect)
			{
				rect.position = pos;
				// Setting position from a Vector2 puts the world z at 0, and this line also zeroes
				// the local z while keeping the anchored x and y.
				rect.anchoredPosition3D=new Vector3(rect.anchoredPosition.x,rect.anchoredPosition.y,0);
			}
		}
	}
}

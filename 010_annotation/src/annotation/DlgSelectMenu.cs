/*
 * Drives the pop-up menu shown over selected e-book text. OnEnter binds child objects by name and
 * wires each button or toggle to a private handler. Each handler raises one public event and, for
 * most items, closes the window through the UI manager. Callers subscribe to the events and then
 * shape the menu: SetPosition places it near a screen point and picks a left, middle or right
 * background, and SetNotesActive, SetMarkActive, SetdefaultColor and SetDefaultType set which
 * items show and what is preselected. Setting a toggle raises its change callback, so the
 * preselection setters can fire events that already have subscribers.
 */
using NDPluginsKit.UISystem;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VL_CommonUITools.Scripts.UITextDot;

namespace annotation
{
	[UIResource("EBook/Note/NotePrefabs/DlgSelectMenu")]
	public class DlgSelectMenu : FrameworkBaseDlg
	{
		public event Action clickMenuNotes = null;

		public event Action clickMenuMark = null;

		public event Action clickMenuDelMark = null;

		public event Action clickMenuSearch = null;

		public event Action clickMenuCopy = null;

		public event Action<int> clickMenuSelectColor = null;

		public event Action clickMenuUnderline = null;

		public event Action clickMenuOutsideArea = null;

		public event Action closeMenu = null;

		/// <summary>
		/// Every lookup is null-checked before a listener is attached, so a prefab that lacks some
		/// child simply leaves that item inert. The background is also what ClickOutsideClose is
		/// set up with.
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();
			this.mUiBind = new FrameworkUIBind(base.transform);
			this.mBackground = this.mUiBind.GetComponent<RectTransform>("BG");
			this.mBtnNotes = this.mUiBind.GetComponent<Button>("Notes");
			this.mBtnMark = this.mUiBind.GetComponent<Button>("Mark");
			this.mBtnDeleteMark = this.mUiBind.GetComponent<Button>("DeleteMark");
			this.mBtnSearch = this.mUiBind.GetComponent<Button>("Search");
			this.mBtnCopy = this.mUiBind.GetComponent<Button>("Copy");
			this.mTgeColor1 = this.mUiBind.GetComponent<Toggle>("Color1");
			this.mTgeColor2 = this.mUiBind.GetComponent<Toggle>("Color2");
			this.mTgeColor3 = this.mUiBind.GetComponent<Toggle>("Color3");
			this.mTgeColor4 = this.mUiBind.GetComponent<Toggle>("Color4");
			this.mTgeColor5 = this.mUiBind.GetComponent<Toggle>("Color5");
			this.mTgeColor6 = this.mUiBind.GetComponent<Toggle>("Color6");
			this.mTgeUnderline = this.mUiBind.GetComponent<Toggle>("Underline");
			this.mGoNotes = this.mUiBind.GetGameObject("Notes");
			this.mGoMark = this.mUiBind.GetGameObject("Mark");
			this.mGoDeleteMark = this.mUiBind.GetGameObject("DeleteMark");
			this.mGoSubMenu = this.mUiBind.GetGameObject("SubMenu");
			if (this.mBtnNotes)
			{
				this.mBtnNotes.onClick.AddListener(new UnityAction(this.MenuNotes));
			}
			if (this.mBtnMark)
			{
				this.mBtnMark.onClick.AddListener(new UnityAction(this.MenuMark));
			}
			if (this.mBtnDeleteMark)
			{
				this.mBtnDeleteMark.onClick.AddListener(new UnityAction(this.MenuDeleteMark));
			}
			if (this.mBtnSearch)
			{
				this.mBtnSearch.onClick.AddListener(new UnityAction(this.MenuSearch));
			}
			if (this.mBtnCopy)
			{
				this.mBtnCopy.onClick.AddListener(new UnityAction(this.MenuCopy));
			}
			if (this.mTgeColor1)
			{
				// Each colour toggle passes its fixed index 1 to 6, matching the "Color" + index
				// names that SetdefaultColor looks up.
				this.mTgeColor1.onValueChanged.AddListener(delegate(bool flag)
				{
					this.MenuColorSwitch(1, flag);
				});
			}
			if (this.mTgeColor2)
			{
				this.mTgeColor2.onValueChanged.AddListener(delegate(bool flag)
				{
					this.MenuColorSwitch(2, flag);
				});
			}
			if (this.mTgeColor3)
			{
				this.mTgeColor3.onValueChanged.AddListener(delegate(bool flag)
				{
					this.MenuColorSwitch(3, flag);
				});
			}
			if (this.mTgeColor4)
			{
				this.mTgeColor4.onValueChanged.AddListener(delegate(bool flag)
				{
					this.MenuColorSwitch(4, flag);
				});
			}
			if (this.mTgeColor5)
			{
				this.mTgeColor5.onValueChanged.AddListener(delegate(bool flag)
				{
					this.MenuColorSwitch(5, flag);
				});
			}
			if (this.mTgeColor6)
			{
				this.mTgeColor6.onValueChanged.AddListener(delegate(bool flag)
				{
					this.MenuColorSwitch(6, flag);
				});
			}
			if (this.mTgeUnderline)
			{
				this.mTgeUnderline.onValueChanged.AddListener(new UnityAction<bool>(this.MenuUnderline));
			}
			if (this.mBackground != null)
			{
				base.transform.gameObject.AddComponent<ClickOutsideClose>().Init(this.mBackground, true, true);
			}
		}

		/// <summary>
		/// Does nothing if there is no background or no object tagged UICamera. The screen point is
		/// converted through that camera's ScreenToWorldPoint.
		/// </summary>
		public void SetPosition(Vector3 screenPos)
		{
			if (!this.mBackground)
			{
				return;
			}
			GameObject uiCameraObject = GameObject.FindWithTag("UICamera");
			if (uiCameraObject == null)
			{
				return;
			}
			Camera uiCamera = uiCameraObject.GetComponent<Camera>();
			Vector3 position = uiCamera.ScreenToWorldPoint(screenPos);
			// The screen splits into thirds-like bands. With a width of 1000, x = 700 is above 650
			// and gets the right pivot; x = 500 gets the middle pivot; x = 200 is below 350 and
			// gets the left pivot. A pivot x of 0.87 makes the menu extend mostly to the left of
			// the point, and a pivot y of 0 puts its bottom edge on the point.
			float rightLayoutMinX = (float)Screen.width * 0.65f;
			float leftLayoutMaxX = (float)Screen.width * 0.35f;
			if (screenPos.x > rightLayoutMinX)
			{
				this.mBackground.pivot = this.mRightPivot;
				this.SetBackground("EBook/MobileUI/Pic/NewSelectMenuRightBG");
			}
			else if (screenPos.x <= rightLayoutMinX && screenPos.x >= leftLayoutMaxX)
			{
				this.mBackground.pivot = this.mMiddlePivot;
				this.SetBackground("EBook/MobileUI/Pic/SelectMenuMiddleBG");
			}
			else if (screenPos.x < leftLayoutMaxX)
			{
				this.mBackground.pivot = this.mLetfPivot;
				this.SetBackground("EBook/MobileUI/Pic/NewSelectMenuLeftBG");
			}
			this.mBackground.position = position;
			// Zeroing the local z keeps the menu in its parent's plane, whatever depth the camera
			// conversion produced.
			Vector3 localPosition = this.mBackground.localPosition;
			localPosition.z = 0f;
			this.mBackground.localPosition = localPosition;
		}

		public void SetNotesActive(bool flag)
		{
			if (this.mGoNotes == null)
			{
				return;
			}
			this.mGoNotes.SetActive(flag);
		}

		/// <summary>
		/// Passing true shows Mark and hides DeleteMark and the colour sub menu. Passing false does
		/// the reverse.
		/// </summary>
		public void SetMarkActive(bool flag)
		{
			if (this.mGoMark == null || this.mGoDeleteMark == null)
			{
				return;
			}
			this.mGoMark.SetActive(flag);
			this.mGoDeleteMark.SetActive(!flag);
			if (this.mGoSubMenu == null)
			{
				return;
			}
			this.mGoSubMenu.SetActive(!flag);
		}

		/// <summary>
		/// Turning the toggle on raises onValueChanged if its value changes. If
		/// clickMenuSelectColor already has a handler, that handler runs and the menu closes.
		/// </summary>
		public void SetdefaultColor(int index)
		{
			if (this.mUiBind == null)
			{
				return;
			}
			string key = "Color" + index;
			GameObject colorObject = this.mUiBind.GetGameObject(key);
			if (colorObject == null)
			{
				return;
			}
			Toggle toggle = colorObject.GetComponent<Toggle>();
			if (toggle != null)
			{
				toggle.isOn = true;
			}
		}

		/// <summary>
		/// Index 0 turns underline on and 1 turns it off; any other value is ignored. Turning it on
		/// raises the underline event just as a tap would.
		/// </summary>
		public void SetDefaultType(int index)
		{
			if (index != 0 && index != 1)
			{
				return;
			}
			if (this.mTgeUnderline == null)
			{
				return;
			}
			if (index == 0)
			{
				this.mTgeUnderline.isOn = true;
			}
			else if (index == 1)
			{
				this.mTgeUnderline.isOn = false;
			}
		}

		private void SetBackground(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			if (this.mBackground == null)
			{
				return;
			}
			// Resources.Load returns null for a missing sprite path. In that case the error is
			// logged and the current image is kept.
			Sprite sprite = Resources.Load<Sprite>(path);
			if (sprite == null)
			{
				Debug.LogError("DlgSelectMenu SetBackground Failed.Sprite is null");
				return;
			}
			Image image = this.mBackground.GetComponent<Image>();
			if (image)
			{
				image.sprite = sprite;
			}
		}

		/// <summary>
		/// The window is closed before the event is raised.
		/// </summary>
		private void MenuNotes()
		{
			this.OnClickClose();
			if (this.clickMenuNotes != null)
			{
				this.clickMenuNotes();
			}
		}

		/// <summary>
		/// Unlike the other items, Mark keeps the menu open. It reveals the colour and underline
		/// sub menu and disables the Mark button so it cannot be pressed a second time.
		/// </summary>
		private void MenuMark()
		{
			if (this.mGoSubMenu == null)
			{
				return;
			}
			this.mGoSubMenu.SetActive(true);
			if (this.mBtnMark != null)
			{
				this.mBtnMark.interactable = false;
			}
			if (this.clickMenuMark != null)
			{
				this.clickMenuMark();
			}
		}

		private void MenuDeleteMark()
		{
			this.OnClickClose();
			if (this.clickMenuDelMark != null)
			{
				this.clickMenuDelMark();
			}
		}

		private void MenuSearch()
		{
			this.OnClickClose();
			if (this.clickMenuSearch != null)
			{
				this.clickMenuSearch();
			}
		}

		private void MenuCopy()
		{
			this.OnClickClose();
			if (this.clickMenuCopy != null)
			{
				this.clickMenuCopy();
			}
		}

		/// <summary>
		/// Only a toggle being switched on counts; the off callback that a toggle in a group gets
		/// when another one turns on is ignored. The menu closes only when a handler is subscribed.
		/// </summary>
		private void MenuColorSwitch(int index, bool flag)
		{
			if (!flag)
			{
				return;
			}
			if (this.clickMenuSelectColor != null)
			{
				this.clickMenuSelectColor(index);
				this.OnClickClose();
			}
		}

		private void MenuUnderline(bool flag)
		{
			if (!flag)
			{
				return;
			}
			if (this.clickMenuUnderline != null)
			{
				this.clickMenuUnderline();
				this.OnClickClose();
			}
		}

		/// <summary>
		/// Asks the UI manager to close this window type, then raises closeMenu.
		/// </summary>
		private void OnClickClose()
		{
			FrameworkUIManager.GetInstance().CloseWnd<DlgSelectMenu>();
			if (this.closeMenu != null)
			{
				this.closeMenu();
			}
		}

		/// <summary>
		/// clickMenuOutsideArea is raised from here, on exit of the window.
		/// </summary>
		public override void OnExit()
		{
			base.OnExit();
			if (this.clickMenuOutsideArea != null)
			{
				this.clickMenuOutsideArea();
			}
		}

		/// <summary>
		/// Pivot x values used by SetPosition for points in the left, middle and right bands.
		/// </summary>
		private Vector2 mLetfPivot = new Vector2(0.12f, 0f);

		private Vector2 mMiddlePivot = new Vector2(0.5f, 0f);

		private Vector2 mRightPivot = new Vector2(0.87f, 0f);

		protected RectTransform mBackground;

		private FrameworkUIBind mUiBind;

		private GameObject mGoNotes;

		private GameObject mGoMark;

		private GameObject mGoDeleteMark;

		private GameObject mGoSubMenu;

		private Button mBtnNotes;

		private Button mBtnMark;

		private Button mBtnDeleteMark;

		private Button mBtnSearch;

		private Button mBtnCopy;

		private Toggle mTgeColor1;

		private Toggle mTgeColor2;

		private Toggle mTgeColor3;

		private Toggle mTgeColor4;

		private Toggle mTgeColor5;

		private Toggle mTgeColor6;

		private Toggle mTgeUnderline;
	}
}

/*
 * Keeps one RectTransform, stalkerRect, anchored at the lower-left screen corner of another,
 * tracked, sized to its width and then pushed back inside the screen area that UIFollow.Instance
 * defines. Each LateUpdate, while the tracked object is active, its world corners become screen
 * points through Camera.main, and CheckUpdateStalkerRect decides whether UpdateStalkerRect runs.
 * That method places and sizes the stalker in UIFollow's rect, lets OnSetStalkerRectSizeDelta
 * adjust the size, then calls RestrictStalker to clamp it. One corner buffer is shared by these
 * steps, so its contents depend on which step ran last.
 */
using UnityEngine;

namespace PriviZo.MediaComponent
{
	/// <summary>
	/// Stalkers allow you to track UI objects automatically based on their world position.
	/// </summary>
	public class UIStalkers : MonoBehaviour
	{
		/// <summary>
		/// The tracked object.
		/// </summary>
		public RectTransform tracked;

        public delegate Vector2 SetStalkerRectSizeDelta(Vector2 sizeDelta);
        public SetStalkerRectSizeDelta OnSetStalkerRectSizeDelta;

        public delegate void OnBeforeUpdateRectCallback();
        public OnBeforeUpdateRectCallback OnBeforeUpdateRect;

        public delegate void OnAfterUpdateRectCallback();
        public OnAfterUpdateRectCallback OnAfterUpdateRect;

		/// <summary>
		/// Should the stalker's rect always be updated?
		/// </summary>		
		public bool forceUpdateStalkerRect = true;

		/// <summary>
		/// Native transform component is not cached by MonoBehaviour. It's actually a method that calls GetComponent<Transform>() internally, and that's not fast.
		/// So use this instead.
		/// </summary>
		public Transform cachedTransform
		{
			get
			{
				if (mTrans == null) mTrans = base.transform;
				return mTrans;
			}
		}

		private Transform mTrans;
		/// <summary>
		/// Reused corner buffer: LateUpdate fills it with the tracked rect's screen corners, and
		/// RestrictStalker overwrites it with the stalker's own; LateUpdate refills it before each
		/// use.
		/// </summary>
		Vector3[] fourCornersArray = new Vector3[4];
		public RectTransform stalkerRect;
		private float stalkersRectWidth = 0f;
		private Vector3 stalkerPosition = Vector3.zero;

		/// <summary>
		/// Main camera transform, read only so that camera movement counts as a change in
		/// CheckUpdateStalkerRect.
		/// </summary>
		Transform uiCamera;

		RectTransform lastTracked = null;
		RectTransform lastStalkerRect = null;

		RectTransform trackedRoot;

		Plane planeFaceCamera = new Plane(Vector3.forward, Vector3.zero);

		Vector3[] stalkerLocalCorners = new Vector3[4];

		/// <summary>
		/// Needs a camera tagged MainCamera at this point, otherwise Camera.main is null and this
		/// line throws.
		/// </summary>
		void Awake()
		{
			uiCamera = Camera.main.transform;
		}

		void GetScreenPoint(Vector3[] fourCornersArray, Camera camera)
		{
			for (int i = 0; i < fourCornersArray.Length; i++)
			{
				fourCornersArray[i] = RectTransformUtility.WorldToScreenPoint(camera, fourCornersArray[i]);
			}
		}

		/// <summary>
		/// Pick the most bottom left point.
		/// </summary>
		/// <returns>The screen point.</returns>
		/// <param name="fourCornersArray">Screen space corners.</param>
		Vector2 SelectScreenPoint(Vector3[] fourCornersArray)
		{
			// Takes the component-wise minimum, which for an unrotated rect is its bottom-left
			// corner; corners (10,50), (10,90), (80,90) and (80,50) give (10,50). The z component
			// is dropped on return.
			Vector3 min = Vector3.one * float.MaxValue;
			for (int i = 0; i < fourCornersArray.Length; i++)
			{
				min = Vector3.Min(min, fourCornersArray[i]);
			}
			return min;
		}

		void LateUpdate()
		{
			// While the tracked object is missing or inactive, the stalker keeps its last
			// placement.
			if(tracked != null && tracked.gameObject.activeSelf)
			{
				tracked.GetWorldCorners(fourCornersArray);
				GetScreenPoint(fourCornersArray, Camera.main);
				CheckUpdateStalkerRect();
			}
		}

		/// <summary>
		/// Caps the width at the distance between the first two ScreenAreaBounds points in
		/// UIFollow's rect. The cap comes before the size callback, so a callback such as a
		/// minimum-size limit can still widen the rect past it.
		/// </summary>
		void SetStalkerRect(Vector2 sizeDelta)
		{
			Vector2 firstPos = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(UIFollow.Instance.rect, UIFollow.Instance.ScreenAreaBounds[0], UIFollow.Instance.uiCamera, out firstPos);

			Vector2 secondPos = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(UIFollow.Instance.rect, UIFollow.Instance.ScreenAreaBounds[1], UIFollow.Instance.uiCamera, out secondPos);

			float maxModifyValue = Vector2.Distance(firstPos, secondPos);
			if(sizeDelta.x > maxModifyValue) sizeDelta.x = maxModifyValue;

            if (OnSetStalkerRectSizeDelta != null) sizeDelta = OnSetStalkerRectSizeDelta(sizeDelta);

			stalkerRect.sizeDelta = sizeDelta;
		}

		/// <summary>
		/// area[0].x is the left bound, area[0].y the top, area[1].x the right and area[2].y the
		/// bottom, all in screen points. Corners 0 to 3 are bottom-left, top-left, top-right and
		/// bottom-right, as GetWorldCorners returns them. Each crossed bound moves the rect back by
		/// the local-space distance between the clamped screen point and the matching local corner.
		/// </summary>
		int RestrictStalker(RectTransform stalker, Vector2[] area)
		{
			stalker.GetLocalCorners(stalkerLocalCorners);
			stalker.GetWorldCorners(fourCornersArray);
			GetScreenPoint(fourCornersArray, UIFollow.Instance.uiCamera);
			Vector3 stalkerRectPosition = stalkerRect.localPosition;
			// Bits 1, 2, 4 and 8 mark crossings of the left, top, right and bottom bounds; a rect
			// past the left and bottom bounds yields 9.
			int crossFlag = 0;
			if(fourCornersArray[0].x <= area[0].x)
			{
				crossFlag |= 1;
				Vector3 temp = fourCornersArray[0];
				temp.x = area[0].x;
				Vector2 screenPointToLocalPoint = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(stalkerRect, temp, UIFollow.Instance.uiCamera, out screenPointToLocalPoint);
				stalkerRectPosition += (Vector3.right * (Vector2.Distance(screenPointToLocalPoint, stalkerLocalCorners[0])));
			}
			if(fourCornersArray[1].y >= area[0].y)
			{
				crossFlag |= 2;
				Vector3 temp = fourCornersArray[1];
				temp.y = area[0].y;
				Vector2 screenPointToLocalPoint = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(stalkerRect, temp, UIFollow.Instance.uiCamera, out screenPointToLocalPoint);
				stalkerRectPosition += (-Vector3.up * Vector3.Distance(screenPointToLocalPoint, stalkerLocalCorners[1]));
			}
			if(fourCornersArray[2].x >= area[1].x)
			{
				crossFlag |= 4;
				Vector3 temp = fourCornersArray[2];
				temp.x = area[1].x;
				Vector2 screenPointToLocalPoint = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(stalkerRect, temp, UIFollow.Instance.uiCamera, out screenPointToLocalPoint);
				stalkerRectPosition += (-Vector3.right * Vector3.Distance(screenPointToLocalPoint, stalkerLocalCorners[2]));
			}
			if(fourCornersArray[3].y <= area[2].y)
			{
				crossFlag |= 8;
				Vector3 temp = fourCornersArray[3];
				temp.y = area[2].y;
				Vector2 screenPointToLocalPoint = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(stalkerRect, temp, UIFollow.Instance.uiCamera, out screenPointToLocalPoint);
				stalkerRectPosition += (Vector3.up * Vector3.Distance(screenPointToLocalPoint, stalkerLocalCorners[3]));
			}
			stalkerRect.localPosition = stalkerRectPosition;
			return crossFlag;
		}

		void CheckUpdateStalkerRect()
		{
			// A new tracked target or stalker rect forces a refresh. Otherwise a move of any of
			// the three transforms triggers one, and their hasChanged flags are cleared so the
			// next frame sees only new movement. With forceUpdateStalkerRect true, the default,
			// the last branch refreshes every frame anyway.
			if(lastTracked != tracked)
			{
				lastTracked = tracked;
				UpdateStalkerRect();
			}
			else if(lastStalkerRect != stalkerRect)
			{
				lastStalkerRect = stalkerRect;
				UpdateStalkerRect();
			}
			else if(tracked.hasChanged || uiCamera.hasChanged || cachedTransform.hasChanged)
			{
				UpdateStalkerRect();
				tracked.hasChanged = false;
				uiCamera.hasChanged = false;
				cachedTransform.hasChanged = false;
			}
			else if(forceUpdateStalkerRect)
			{
				UpdateStalkerRect();
			}
		}

		void UpdateStalkerRect()
		{
			if(stalkerRect != null)
			{
				if(OnBeforeUpdateRect != null) OnBeforeUpdateRect();

				// Anchors the stalker at the tracked rect's lowest-left screen point. It then
				// takes as its width the distance, in UIFollow's rect, between the tracked
				// bottom-left and bottom-right corners.
				Vector2 point = SelectScreenPoint(fourCornersArray);
				Vector2 stalkerZeroPosition = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(UIFollow.Instance.rect, point, UIFollow.Instance.uiCamera, out stalkerZeroPosition);
				stalkerRect.localPosition = stalkerZeroPosition;

				Vector2 firstPosOnWorld = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(UIFollow.Instance.rect, fourCornersArray[0], UIFollow.Instance.uiCamera, out firstPosOnWorld);
				Vector2 secondPosOnWorld = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(UIFollow.Instance.rect, fourCornersArray[3], UIFollow.Instance.uiCamera, out secondPosOnWorld);
				stalkersRectWidth = Vector2.Distance(firstPosOnWorld, secondPosOnWorld);
				SetStalkerRect(new Vector2(stalkersRectWidth, stalkerRect.sizeDelta.y));
				// Shifts by half the final width right and half the height down, using the size
				// left after SetStalkerRect and its callback.
				stalkerRect.localPosition = new Vector3(stalkerRect.localPosition.x + stalkersRectWidth / 2f, stalkerRect.localPosition.y - stalkerRect.sizeDelta.y / 2f, stalkerRect.localPosition.z);

				// Runs last, so the clamp sees the final size and position.
				RestrictStalker(stalkerRect, UIFollow.Instance.ScreenAreaBounds);

				if(OnAfterUpdateRect != null) OnAfterUpdateRect();
			}
		}
	}
}

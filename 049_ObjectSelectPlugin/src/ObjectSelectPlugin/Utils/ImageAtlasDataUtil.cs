/*
 * Implements IDataUtil with members that do nothing or return defaults. Strings and GameObjects
 * come back null, the caret is zero, positions and sizes are Vector2.zero, overlap tests are false
 * and the object type is ObjType.none. None of the arguments are read, so the same result comes
 * back for any input, null included.
 */
using ObjectSelectPlugin.Scripts;
using UnityEngine;

namespace ObjectSelectPlugin.Utils
{
	public class ImageAtlasDataUtil : IDataUtil
	{
		public void CancelTextBackgroundColor(GameObject go)
		{
		}

		public void CancelTextBackgroundColor(GameObject go, int startIndex, int endIndex)
		{
		}

		public void CancelUnderLine(GameObject go)
		{
		}

		public void CancelUnderLine(GameObject go, int startIndex, int endIndex)
		{
		}

		public string GetAnchorByGameObject(GameObject go)
		{
			// The GameObject is ignored, so a caller receiving this null cannot tell a missing
			// anchor apart from any other object.
			return null;
		}

		public int GetCaretPosition(GameObject go, Vector2 pos)
		{
			// A caret of zero here looks the same as a real hit on the first character, so callers
			// cannot use it to detect a miss.
			return 0;
		}

		public Vector2 GetCharacterPos(GameObject go, int index)
		{
			return Vector2.zero;
		}

		public Vector2 GetCharacterSize(GameObject go, int index)
		{
			return Vector2.zero;
		}

		public GameObject GetGameObject(GameObject go)
		{
			return null;
		}

		public ObjType GetObjectType(GameObject go)
		{
			// ObjType.none is returned for every GameObject, including null, since go is never
			// read.
			return ObjType.none;
		}

		public string GetTextContent(GameObject go)
		{
			return null;
		}

		public string GetTextContent(GameObject go, int startIndex, int endIndex)
		{
			return null;
		}

		public bool IsOverlayText(GameObject go, Vector2 pos)
		{
			return false;
		}

		public void SetTextBackgroundColor(GameObject go, Color32 color, int startIndex, int endIndex)
		{
		}

		public void SetUnderLine(GameObject go, int startIndex, int endIndex, bool isDotted, Color32 lineColor)
		{
		}
	}
}

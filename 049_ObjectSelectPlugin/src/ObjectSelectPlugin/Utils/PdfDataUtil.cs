/*
 * Implements IDataUtil so that every member except GetObjectType throws NotImplementedException,
 * while GetObjectType reports ObjType.none for any input. Any text query, caret lookup, highlight
 * or underline call made through this class ends in an exception rather than a value. Code that
 * reaches it through the interface has to branch on the type first or catch the exception.
 */
using System;
using ObjectSelectPlugin.Scripts;
using UnityEngine;

namespace ObjectSelectPlugin.Utils
{
	public class PdfDataUtil : IDataUtil
	{
		public void CancelTextBackgroundColor(GameObject go)
		{
			// Clearing throws as well, even for a GameObject that was never highlighted, so
			// cleanup loops over several objects stop at the first one handled here.
			throw new NotImplementedException();
		}

		public void CancelTextBackgroundColor(GameObject go, int startIndex, int endIndex)
		{
			throw new NotImplementedException();
		}

		public void CancelUnderLine(GameObject go)
		{
			throw new NotImplementedException();
		}

		public void CancelUnderLine(GameObject go, int startIndex, int endIndex)
		{
			throw new NotImplementedException();
		}

		public string GetAnchorByGameObject(GameObject go)
		{
			throw new NotImplementedException();
		}

		public int GetCaretPosition(GameObject go, Vector2 pos)
		{
			throw new NotImplementedException();
		}

		public Vector2 GetCharacterPos(GameObject go, int index)
		{
			throw new NotImplementedException();
		}

		public Vector2 GetCharacterSize(GameObject go, int index)
		{
			throw new NotImplementedException();
		}

		public GameObject GetGameObject(GameObject go)
		{
			throw new NotImplementedException();
		}

		public ObjType GetObjectType(GameObject go)
		{
			// The only member that returns normally; go is not read, so null gives the same
			// ObjType.none.
			return ObjType.none;
		}

		public string GetTextContent(GameObject go)
		{
			throw new NotImplementedException();
		}

		public string GetTextContent(GameObject go, int startIndex, int endIndex)
		{
			throw new NotImplementedException();
		}

		public bool IsOverlayText(GameObject go, Vector2 pos)
		{
			throw new NotImplementedException();
		}

		public void SetTextBackgroundColor(GameObject go, Color32 color, int startIndex, int endIndex)
		{
			throw new NotImplementedException();
		}

		public void SetUnderLine(GameObject go, int startIndex, int endIndex, bool isDotted, Color32 lineColor)
		{
			throw new NotImplementedException();
		}
	}
}

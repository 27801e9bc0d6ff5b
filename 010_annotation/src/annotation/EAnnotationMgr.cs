/*
 * Holds annotations purely in memory, keyed by guid, in one shared Instance. Nothing here reaches
 * the server or the database. Add keeps the first entry for a guid, Update only replaces an
 * existing one, and Remove silently ignores unknown or empty guids.
 */
using System;
using System.Collections.Generic;

namespace annotation
{
	public class EAnnotationSerializeAttribute : Attribute
	{
	}

	public class EAnnotationNoSerializeAttribute : Attribute
	{
	}

	public class EAnnotation
	{
		/// <summary>
		/// Copies guid and ebookGuid and builds a new list over the same EAnnotationTarget objects,
		/// so targets are shared with the original. listContent is not set, so it is null in the
		/// copy.
		/// </summary>
		public object Clone()
		{
			return new EAnnotation
			{
			    guid = this.guid,
			    ebookGuid = this.ebookGuid,
				listTarget = new List<EAnnotationTarget>(this.listTarget)
			};
		}

		public string ebookGuid;

		public string guid;

		public List<EAnnotationTarget> listTarget;

		public List<EAnnotationContent> listContent;
	}

	public class EAnnotationMgr
	{
		public void AddAnnotation(EAnnotation anno)
		{
			if (anno == null)
			{
				return;
			}
			if (this.m_dictAnno.ContainsKey(anno.guid))
			{
				UnityEngine.Debug.LogWarning("EAnnotationMgr.Add error! guid already exist!");
				return;
			}
			this.m_dictAnno[anno.guid] = anno;
		}

		public void UpdateAnnotation(EAnnotation anno)
		{
			if (anno == null)
			{
				return;
			}
			if (this.m_dictAnno.ContainsKey(anno.guid))
			{
				this.m_dictAnno[anno.guid] = anno;
			}
			else
			{
				UnityEngine.Debug.LogWarning("EAnnotationMgr.Update error! guid is not exist!");
			}
		}

		public void RemoveAnnotation(string mGuid)
		{
			if (string.IsNullOrEmpty(mGuid))
			{
				return;
			}
			if (this.m_dictAnno.ContainsKey(mGuid))
			{
				this.m_dictAnno.Remove(mGuid);
			}
		}

		/// <summary>
		/// Returns the dictionary's live value view. Later adds and removes show through it, and
		/// changing the dictionary while enumerating throws.
		/// </summary>
		public IEnumerable<EAnnotation> AllAnnotation()
		{
			return this.m_dictAnno.Values;
		}

		/// <summary>
		/// Returns null when the guid is not present instead of throwing.
		/// </summary>
		public EAnnotation GetAnnotation(string guid)
		{
			EAnnotation value = null;
			this.m_dictAnno.TryGetValue(guid, out value);
			return value;
		}

		public void ClearAll()
		{
			this.m_dictAnno.Clear();
		}

		public static readonly EAnnotationMgr Instance = new EAnnotationMgr();

		private Dictionary<string, EAnnotation> m_dictAnno = new Dictionary<string, EAnnotation>();
	}
}

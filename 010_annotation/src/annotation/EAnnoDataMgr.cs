/*
 * Keeps an in-memory cache of annotations keyed by their payload guid and syncs each change to a
 * REST service. The result is mirrored into the local database through AnnoServiceHelper. Add,
 * Update and Delete each send a request bound through BindLifeCycle. On success they store the
 * server's copy; on a server error or exception they store the local copy instead, marked as not
 * from the server. GetDataByRelationId pulls a book's list from the server and replaces the local
 * rows for that relation. The shared Instance holds one cache, and ClearAll only empties it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AnnotationService.AnnotationService;
using UniRx;

namespace annotation
{
	public class EAnnoDataMgr
	{
		/// <summary>
		/// A payload with no targets is ignored. If the guid is already cached, the call becomes an
		/// update of the cached record. Otherwise the payload is wrapped with the book guid and the
		/// current user's id and name, and then sent.
		/// </summary>
		public void AddData(EAnnotationData data)
		{
			if (data == null || data.listTarget.Count == 0)
			{
				return;
			}
			if (this.m_dictData.ContainsKey(data.guid))
			{
				Debug.LogWarning("EAnnoDataMgr.AddData error! already exist!");
				Anno<EAnnotationData> anno = this.m_dictData[data.guid];
				anno.ExtendInfo = data;
				this.Update(anno);
				return;
			}
			Anno<EAnnotationData> annoContainer = new Anno<EAnnotationData>(data.ebookGuid, data, AnnoService<EAnnotationData>.GetUserId(), AnnoService<EAnnotationData>.GetUserName());
			this.Add(annoContainer);
		}

		/// <summary>
		/// Only fills the cache; nothing is sent or stored. Returns false for a null record, a null
		/// payload, an empty guid or a guid that is already cached.
		/// </summary>
		public bool AddData(Anno<EAnnotationData> data)
		{
			if (data == null || data.ExtendInfo == null)
			{
				return false;
			}
			string guid = data.ExtendInfo.guid;
			if (string.IsNullOrEmpty(guid))
			{
				return false;
			}
			if (this.m_dictData.ContainsKey(guid))
			{
				return false;
			}
			this.m_dictData[guid] = data;
			return true;
		}

		public void UpdateData(EAnnotationData data)
		{
			if (data == null || data.listTarget.Count == 0)
			{
				return;
			}
			if (this.m_dictData.ContainsKey(data.guid))
			{
				Anno<EAnnotationData> anno = this.m_dictData[data.guid];
				anno.ExtendInfo = data;
				this.Update(anno);
			}
			else
			{
				Debug.LogWarning("EAnnoDataMgr.UpdateData error! Guid is not exist!");
			}
		}

		/// <summary>
		/// The entry leaves the cache before the delete request starts, so a later call with the
		/// same guid returns false even if the request fails.
		/// </summary>
		public bool DelData(string guid)
		{
			if (string.IsNullOrEmpty(guid))
			{
				Debug.LogError("EAnnoDataMgr.DelData error! Guid is null or empty!");
				return false;
			}
			if (this.m_dictData.ContainsKey(guid))
			{
				Anno<EAnnotationData> anno = this.m_dictData[guid];
				this.m_dictData.Remove(guid);
				this.Delete(anno);
				return true;
			}
			Debug.LogError("EAnnoDataMgr.DelData error! Data is not exist!");
			return false;
		}

		public void ClearAll()
		{
			this.m_dictData.Clear();
		}

		/// <summary>
		/// Nothing is returned to the caller; the server result goes straight into the database. An
		/// empty successful list leaves local rows untouched. Creator and Updator are copied into
		/// the flat user fields before storing, and the relation is taken from the first record.
		/// </summary>
		public void GetDataByRelationId(string curBookGuid)
		{
			AnnoService<EAnnotationData>.BindLifeCycle<BaseEntry<ListEntry<Anno<EAnnotationData>>>>(AnnoService<EAnnotationData>.RestService.GetByRelationId(new IdEntry(curBookGuid))).Subscribe(delegate(BaseEntry<ListEntry<Anno<EAnnotationData>>> response)
			{
				if (response.IsSuccess())
				{
					if (response.Data.Count > 0)
					{
						List<Anno<EAnnotationData>> list = response.Data.ListData;
						list.ForEach(delegate(Anno<EAnnotationData> x)
						{
							x.CreateUserId = x.Creator.UserId;
							x.CreateUserName = x.Creator.UserName;
							x.UpdateUserId = x.Updator.UserId;
							x.UpdateUserName = x.Updator.UserName;
							x.IsServerData = true;
						});
						AnnoServiceHelper.InserAll(response.Data.ListData[0].RelationId, list);
					}
				}
				else
				{
					Debug.LogError("Server Error:" + response.Msg);
				}
			}, delegate(Exception error)
			{
				Debug.LogError("Retrofit Request Error:" + error);
			});
		}

		/// <summary>
		/// The cache entry is written only when the request completes, with the server's copy on
		/// success or the local one otherwise.
		/// </summary>
		private void Add(Anno<EAnnotationData> annoContainer)
		{
			AnnoService<EAnnotationData>.BindLifeCycle<BaseEntry<Anno<EAnnotationData>>>(AnnoService<EAnnotationData>.RestService.Add(annoContainer)).Subscribe(delegate(BaseEntry<Anno<EAnnotationData>> response)
			{
				if (response.IsSuccess())
				{
					response.Data.IsServerData = true;
					response.Data.CreateUserId = response.Data.Creator.UserId;
					response.Data.CreateUserName = response.Data.Creator.UserName;
					AnnoServiceHelper.InserOrUpdate(response.Data.AnnoId, response.Data);
					this.m_dictData[response.Data.ExtendInfo.guid] = response.Data;
				}
				else
				{
					AnnoService<EAnnotationData>.Db.Insert(annoContainer);
					this.m_dictData[annoContainer.ExtendInfo.guid] = annoContainer;
					Debug.LogError("Server Error:" + response.Msg);
				}
			}, delegate(Exception error)
			{
				AnnoService<EAnnotationData>.Db.Insert(annoContainer);
				this.m_dictData[annoContainer.ExtendInfo.guid] = annoContainer;
				Debug.LogError("Retrofit Request Error:" + error);
			});
		}

		private void Update(Anno<EAnnotationData> annoContainer)
		{
			// IsServerData is cleared before sending, so if the request fails the stored row stays
			// marked as a local change.
			annoContainer.IsServerData = false;
			annoContainer.UpdateUserId = AnnoService<EAnnotationData>.GetUserId();
			annoContainer.UpdateUserName = AnnoService<EAnnotationData>.GetUserName();
			AnnoService<EAnnotationData>.BindLifeCycle<BaseEntry<Anno<EAnnotationData>>>(AnnoService<EAnnotationData>.RestService.Update(annoContainer)).Subscribe(delegate(BaseEntry<Anno<EAnnotationData>> response)
			{
				if (response.IsSuccess())
				{
					response.Data.IsServerData = true;
					response.Data.CreateUserId = response.Data.Creator.UserId;
					response.Data.CreateUserName = response.Data.Creator.UserName;
					response.Data.UpdateUserId = response.Data.Updator.UserId;
					response.Data.UpdateUserName = response.Data.Updator.UserName;
					AnnoServiceHelper.InserOrUpdate(response.Data.AnnoId, response.Data);
				}
				else
				{
					AnnoServiceHelper.InserOrUpdate(annoContainer.AnnoId, annoContainer);
					Debug.LogError("Server Error:" + response.Msg);
				}
			}, delegate(Exception error)
			{
				AnnoServiceHelper.InserOrUpdate(annoContainer.AnnoId, annoContainer);
				Debug.LogError("Retrofit Request Error:" + error);
			});
		}

		/// <summary>
		/// On success the row is removed. On failure the row is kept with Delete set to 1 and
		/// IsServerData cleared, which hides it from GetEbookAnno while keeping it for a later
		/// retry.
		/// </summary>
		private void Delete(Anno<EAnnotationData> annoContainer)
		{
			AnnoService<EAnnotationData>.BindLifeCycle<BaseEntry<Anno<EAnnotationData>>>(AnnoService<EAnnotationData>.RestService.DeleteByAnnoId(new IdEntry(annoContainer.AnnoId))).Subscribe(delegate(BaseEntry<Anno<EAnnotationData>> response)
			{
				if (response.IsSuccess())
				{
					AnnoServiceHelper.Delete(annoContainer);
				}
				else
				{
					annoContainer.IsServerData = false;
					annoContainer.Delete = 1;
					AnnoService<EAnnotationData>.Db.Update(annoContainer);
					Debug.LogError("Server Error:" + response.Msg);
				}
			}, delegate(Exception error)
			{
				annoContainer.IsServerData = false;
				annoContainer.Delete = 1;
				AnnoService<EAnnotationData>.Db.Update(annoContainer);
				Debug.LogError("Retrofit Request Error:" + error);
			});
		}

		public static readonly EAnnoDataMgr Instance = new EAnnoDataMgr();

		/// <summary>
		/// Keys are ExtendInfo.guid values, not AnnoId.
		/// </summary>
		private Dictionary<string, Anno<EAnnotationData>> m_dictData = new Dictionary<string, Anno<EAnnotationData>>();
	}
}

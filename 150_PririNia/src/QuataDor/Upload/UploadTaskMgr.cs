/*
 * Keeps in-memory upload items grouped by folder, tracks their status and progress, and reports
 * changes through events. CreateUploadRes registers an item under its prefab guid, both in its
 * folder's list and in a guid lookup, and StartTask attaches task ids to the same guid. Progress,
 * error, completion and cancel calls then find the entry by that guid. Completion and cancel
 * remove the item, while an error keeps it listed with an error status. All state sits on the one
 * instance returned by GetInstance.
 */
using System;
using System.Collections.Generic;
using PririNia.QUANONEXHttpClient.Upload;

namespace PririNia.QuataDor.Upload
{
	public class UploadTaskMgr
	{
		/// <summary>
		/// Created on the first GetInstance call and never reset.
		/// </summary>
		private static UploadTaskMgr _instance;//保持该对象的单例

		//下面参数的生存周期与进程相同

		/// <summary>
		/// 提供给外界的回调动作,用于通知进度变化
		/// </summary>
		public event Action<string , float > OnUploadProgress;

		/// <summary>
		/// 提供给外界的回调动作,用于通知上传完成
		/// </summary>
		public event Action<string > OnUploadComplete;
		/// <summary>
		///  提供给外界的回调动作,用于通知上传出错
		/// </summary>
		public event Action<string > OnUploadError;
		/// <summary>
		///  提供给外界的回调动作,用于通知有项被修改(包括重试,删除等)
		/// </summary>
		public event Action OnItemModify;



		/// <summary>
		/// Folder id to its items, newest first; these are the same objects held in dicResInfo.
		/// </summary>
		private Dictionary<string , List<ResInfo > > dicFolderResInfo = new Dictionary<string , List<ResInfo > > ();
		/// <summary>
		/// Guid to item; an item stays listed in its folder only while this entry exists, except
		/// when the folder id passed to UploadComplete differs.
		/// </summary>
		private Dictionary<string , ResInfo > dicResInfo = new Dictionary<string , ResInfo > ();
		/// <summary>
		/// key为prefabGuid
		/// </summary>
		private Dictionary<string,List<string > > dicUploadTask = new Dictionary<string, List<string > > ();


		public static UploadTaskMgr GetInstance ()
		{
			if (_instance == null) {
				_instance = new UploadTaskMgr ();
			}
			return _instance;
		}

		/// <summary>
		/// Returns null without registering anything when name or folderId is null; the item's
		/// resId is the prefab guid.
		/// </summary>
		public ResInfo CreateUploadRes (string name , string folderId , string type , string prefabGuid )
		{
			if (name == null || folderId == null) {
				return null;
			}
			ResInfo resInfo = CreateResInfo (prefabGuid, name, folderId, type);
			List<ResInfo > resInfoList = new List<ResInfo > ();
			if (dicFolderResInfo.ContainsKey (folderId)) {
				resInfoList = dicFolderResInfo [folderId];	
				// Inserting at index 0 keeps each folder list newest first, which is the order
				// GetUploadItems pages through.
				resInfoList.Insert (0, resInfo);
			} else {
				resInfoList.Insert (0, resInfo);
				dicFolderResInfo [folderId] = resInfoList;
			}
			// A repeated guid overwrites this entry, but the earlier object stays in the folder
			// list.
			dicResInfo [resInfo.resId] = resInfo;
			if (OnItemModify != null) {
				OnItemModify ();
			}
			return resInfo;
		}


		/// <summary>
		/// Nothing happens unless the guid is known and parentId is non-null; the item is removed
		/// from the folder named by parentId, not from its stored folderId.
		/// </summary>
		public void UploadComplete (string prefabGuid , string parentId )
		{
			if (dicResInfo.ContainsKey (prefabGuid) && parentId != null) {
				dicResInfo [prefabGuid].uploadStatus = UploadStatus.STATUS_UPLOADED;
				dicResInfo [prefabGuid].uploadProgress = 0;
				if (dicFolderResInfo.ContainsKey (parentId)) {
					List<ResInfo > res = dicFolderResInfo [parentId];
					if (res != null) {
						if (res.Contains (dicResInfo [prefabGuid])) {
							res.Remove (dicResInfo [prefabGuid]);
						}
					}
				}
				// Progress and error calls that arrive after this point are ignored, because the
				// guid is no longer found.
				dicResInfo.Remove (prefabGuid);
				dicUploadTask.Remove (prefabGuid);
				if (OnUploadComplete != null) {
					OnUploadComplete (prefabGuid);
				}
				if (OnItemModify != null) {
					OnItemModify ();
				}
			}
		}

		/// <summary>
		/// The item keeps its place in the folder list, and no item-modify event is raised.
		/// </summary>
		public void UploadError (string prefabGuid)
		{
			if (dicResInfo.ContainsKey (prefabGuid)) {
				dicResInfo [prefabGuid].uploadStatus = UploadStatus.STATUS_ERROR;
				dicUploadTask.Remove (prefabGuid);
				if (OnUploadError != null) {
					OnUploadError (prefabGuid);
				}
			}
		}
		
		public void UploadProgress (string prefabGuid, float progress)
		{
			if (dicResInfo.ContainsKey (prefabGuid)) {
				// Once an item has failed, late progress reports cannot switch it back to
				// uploading.
				if (dicResInfo [prefabGuid].uploadStatus == UploadStatus.STATUS_ERROR || dicResInfo [prefabGuid].uploadStatus == UploadStatus.STATUS_AFTER_ERROR) {
					return ;
				}
				if (dicResInfo [prefabGuid].uploadStatus != UploadStatus.STATUS_UPLOADED) {
					dicResInfo [prefabGuid].uploadStatus = UploadStatus.STATUS_UPLOADING;
					dicResInfo [prefabGuid].uploadProgress = progress;
					if (OnUploadProgress != null) {
						OnUploadProgress (prefabGuid, progress);
					}
				}
			}
		}

		public void StartTask (string prefabGuid, List< string > taskIds)
		{
			dicUploadTask [prefabGuid] = taskIds;
		}

		/// <summary>
		/// Hands over the task ids only once by removing them, and returns an empty list when there
		/// are none.
		/// </summary>
		private List< string > GetTask (string prefabGuid)
		{
			if (dicUploadTask.ContainsKey (prefabGuid)) {
				List< string > taskIds = dicUploadTask [prefabGuid];
				dicUploadTask.Remove (prefabGuid);
				return taskIds;
			}
			return new List< string >();
		}

		/**
		取消任务
		@return 返回任务ids
		*/
		public List< string > CancelTask (string prefabGuid)
		{
			if (dicResInfo.ContainsKey (prefabGuid) && dicResInfo [prefabGuid].uploadStatus != UploadStatus.STATUS_UPLOADED) {
				// An item with an empty folder id is left fully registered, and an empty list is
				// returned.
				if (string.IsNullOrEmpty (dicResInfo [prefabGuid].folderId)) {
					return new List< string >();
				}
				// The ids are taken before the entry is removed, so the caller gets them back.
				List< string > taskIds = GetTask (prefabGuid);
				string folderId = dicResInfo [prefabGuid].folderId;
				if (dicFolderResInfo.ContainsKey (folderId)) {
					List<ResInfo > res = dicFolderResInfo [folderId];
					if (res != null) {
						if (res.Contains (dicResInfo [prefabGuid])) {
							res.Remove (dicResInfo [prefabGuid]);
						}
					}
				}
				dicResInfo.Remove (prefabGuid);
				if (OnItemModify != null) {
					
					OnItemModify ();
				}
				return taskIds;
			}
			return new List< string >();
		}

		private ResInfo CreateResInfo (string guid, string name, string folderId, string type)
		{
			return new ResInfo() {
				resId = guid,
				folderId = folderId,
				description = name,
				name = name,
				formatType = type,
				uploadProgress = 0,
				uploadStatus = UploadStatus.STATUS_UPLOADING
			};
		}


		public List<ResInfo>  GetUploadItems (string folderId, int offset = 0, int size = -1)
		{
			if (folderId == null || !dicFolderResInfo.ContainsKey (folderId)) {
				return new List<ResInfo>();
			}
			List<ResInfo > list = dicFolderResInfo [folderId];
			if (list == null || offset >= list.Count) {
				return new List<ResInfo>();
			}
			// Example: with 10 items, offset 4 and size 3, Count becomes 3; a size of 20, zero or
			// less returns all 6 remaining items.
			int Count = list.Count - offset;
			if (size > 0 && size <= Count) {
				Count = size;
			}
			// GetRange returns a new list, so the caller can change it without changing the stored
			// order.
			return dicFolderResInfo [folderId].GetRange (offset, Count);
		}

		public int GetUploadCount (string folderId)
		{
			if (folderId == null || !dicFolderResInfo.ContainsKey (folderId)) {
				return 0;
			}
			if (dicFolderResInfo [folderId] != null) {
				return dicFolderResInfo [folderId].Count;
			}
			return 0;
		}



	}
}

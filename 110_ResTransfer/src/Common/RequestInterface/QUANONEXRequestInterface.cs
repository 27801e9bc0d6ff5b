/*
 * Builds REST calls against one configurable host for resource assets: upload addresses, creating,
 * updating and deleting a resource, lifecycle step records, details, categories, list queries,
 * relations and coverages. Every method follows the same path. It builds a Uri from the static
 * host with RequestUrlHelper, optionally attaches JSON auth headers, and sends through
 * HttpClientAdapt. Its callback then turns the typed body into the caller's result object and
 * hands it to the caller's delegate. SetHost must run before any request, because all methods read
 * the one shared host field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ResTransfer.HttpClient.NDRHttpClient; // ResourceApi (QUANONEXHttpClient is the same namespace under its other name)
using HttpBody;
using ResTransfer.Common.HttpClient;
using ResTransfer.Common.FileProcess;
using ResTransfer.HttpClient;
using ResTransfer.UserCenter;

namespace ResTransfer.Common.RequestInterface
{
	/// <summary>
	/// Stateless apart from the host field, so all methods are static and can be called without an
	/// instance.
	/// </summary>
	internal class QUANONEXRequestInterface
	{
		/// <summary>
		/// Starts empty and is replaced only by SetHost. Requests made before that are built
		/// against an empty host.
		/// </summary>
		private static string m_QUANONEXHost = "";

		public static void SetHost(string host)
        {
			m_QUANONEXHost = host;
        }

		/// <summary>
		/// Passes the raw response body straight to the caller. A null response is replaced by a
		/// new body whose errorMsg is set, so the callback always receives a non-null body.
		/// </summary>
		public static void UploadRequest(string strUuid, string strUserID, string strCoverage, bool bReNew, ResourceApi.GetUploadResponceFinish finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// A bool formats as "True" or "False", so bReNew = false yields "renew=False" in the
			// query.
			string funName = string.Format("v0.6/assets/{0}/uploadurl?uid={1}&renew={2}&coverage={3}", strUuid, strUserID, bReNew, strCoverage);
			url.SetFunName(funName);

			HttpClientAdapt.SendGetRequest<UploadResponceBody>(url.GetUri(), (result) => {
				if (result != null)
				{
					if (finished != null)
						finished(result);
				}
				else
				{
					// Only errorMsg is filled in, and every other field keeps its default value.
					UploadResponceBody body = new UploadResponceBody();
					body.errorMsg = "请求失败，获取上传地址返回为空";
					if (finished != null)
						finished(body);
				}
			});
		}

		/// <summary>
		/// 新建资源
		/// </summary>
		public static void CreateNewResource(string strUuid, ResInforBody data, CreateResourceFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			string funName = string.Format("v0.6/assets/{0}", strUuid);
			url.SetFunName(funName);
			// The Uri is fixed first because the auth headers below are computed from this same
			// Uri.
			Uri uri = url.GetUri();

			Dictionary<string, string> headers = new Dictionary<string, string>();
			// Auth headers are added only when a mac token exists. Otherwise the request goes out
			// with an empty header dictionary.
			if (UCManager.Instance.GetMacToken(true) != null)
			{
				// The enum name "Post" is upper-cased to "POST" so that it matches the method
				// actually sent.
				headers = ResTransfer.HttpClient.RestClient.Authentication.getJsonHeader(HTTPModule.HTTPMethods.Post.ToString().ToUpper(), uri);
			}

			HttpClientAdapt.SendPostRequest<ResInforBody>(uri, data, headers, (result) => {
				if (result != null)
				{
					// The conversion may return null. In that case the success flags are skipped
					// and the null is still passed to the callback.
					ResourceInfoData resInfo = ResourceApi.Instance.ChangeToResourceInfoData(result);
					if (resInfo != null)
					{
						resInfo.IsSuccess = true;
						resInfo.ErrorMsg = "";
					}
					if (finished != null)
						finished(resInfo);
				}
				else
				{
					// A null response produces a fresh result flagged unsuccessful, so callers
					// check IsSuccess rather than testing for null.
					ResourceInfoData resInfo = new ResourceInfoData();
					resInfo.IsSuccess = false;
					resInfo.ErrorMsg = "新建资源失败，返回信息为空";
					if (finished != null)
						finished(resInfo);
				}
			});
		}

		/// <summary>
		/// 删除资源
		/// </summary>
		public static void DeleteResource(string strUuid, DeleteResourceFinished finished)
		{
			// Uses the same asset path as create and update, and is told apart only by the DELETE
			// method.
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			string funName = string.Format("v0.6/assets/{0}", strUuid);
			url.SetFunName(funName);
			Uri uri = url.GetUri();

			Dictionary<string, string> headers = new Dictionary<string, string>();
			if (UCManager.Instance.GetMacToken(true) != null)
			{
				// The header method name must be "DELETE" to match SendDeleteRequest below.
				headers = ResTransfer.HttpClient.RestClient.Authentication.getJsonHeader(HTTPModule.HTTPMethods.Delete.ToString().ToUpper(), uri);
			}

			HttpClientAdapt.SendDeleteRequest<CommonResponceBody>(uri, headers, (result) => {
				if (result != null)
				{
					// Success requires this exact process code. Any other code counts as failure,
					// even when the response itself arrived.
					if (result.strProcessCode == "LC/DELETE_RESOURCE_SUCCESS")
					{
						if (finished != null)
							finished(true, "");
					}
					else
					{
						// On failure the server's process state text becomes the message handed to
						// the caller.
						if (finished != null)
							finished(false, result.strProcessState);
					}
				}
				else
				{
					// A null response reports false with a fixed message instead of a
					// server-supplied one.
					if (finished != null)
						finished(false, "删除资源失败");
				}
			});
		}
		
		/// <summary>
		/// 更新资源元数据
		/// </summary>
		public static void UpdateResInfo(string strUuid, ResInforBody data, UpdateResourceFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			string funName = string.Format("v0.6/assets/{0}", strUuid);
			url.SetFunName(funName);
			Uri uri = url.GetUri();

			Dictionary<string, string> headers = new Dictionary<string, string>();
			if (UCManager.Instance.GetMacToken(true) != null)
			{
				// "PUT" here pairs with SendPutRequest, just as "POST" pairs with the POST calls.
				headers = ResTransfer.HttpClient.RestClient.Authentication.getJsonHeader(HTTPModule.HTTPMethods.Put.ToString().ToUpper(), uri);
			}

			HttpClientAdapt.SendPutRequest<ResInforBody>(uri, data, headers, (result) => {
				if (result != null)
				{
					ResourceInfoData resInfo = ResourceApi.Instance.ChangeToResourceInfoData(result);
					if (resInfo != null)
					{
						resInfo.IsSuccess = true;
						resInfo.ErrorMsg = "";
					}
					if (finished != null)
						finished(resInfo);
				}
				else
				{
					ResourceInfoData resInfo = new ResourceInfoData();
					resInfo.IsSuccess = false;
					resInfo.ErrorMsg = "更新失败，返回信息为空";
					if (finished != null)
						finished(resInfo);
				}
			});
		}

		/// <summary>
		/// 增加资源生命周期更新信息
		/// </summary>
		public static void AddResLifeCyclePhases(string strUuid, ResLifeCycleUpdateData data, ChangeLifeCyclePhasesFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			string funName = string.Format("v0.6/assets/{0}/lifecycle/steps", strUuid);
			url.SetFunName(funName);
			Uri uri = url.GetUri();

			Dictionary<string, string> headers = new Dictionary<string, string>();
			if (UCManager.Instance.GetMacToken(true) != null)
			{
				headers = ResTransfer.HttpClient.RestClient.Authentication.getJsonHeader(HTTPModule.HTTPMethods.Post.ToString().ToUpper(), uri);
			}

			// Posts to the same steps path that GetResLifeCycleUpdateRecord reads with GET.
			HttpClientAdapt.SendPostRequest<ResLifeCycleUpdateInfoData>(uri, data, headers, (result) => {
				if (result != null)
				{
					// The flags are written onto the returned object itself, and no separate
					// result object is built.
					result.isSuccess = true;
					result.ErrorMsg = "";
					if (finished != null)
						finished(result);
				}
				else
				{
					ResLifeCycleUpdateInfoData resInfo = new ResLifeCycleUpdateInfoData();
					resInfo.isSuccess = false;
					resInfo.ErrorMsg = "增加资源生命周期更新记录失败，返回信息为空";
					if (finished != null)
						finished(resInfo);
				}
			});
		}

		/// <summary>
		/// 获取资源单元详情
		/// </summary>
		public static void GetResDetail(string strUuid, GetResourceDetailFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// The include list asks the server to embed extra sections in the single detail
			// response.
			string funName = string.Format("v0.6/assets/{0}?include=TI,LC,EDU,CG,CR", strUuid);
			url.SetFunName(funName);

			HttpClientAdapt.SendGetRequest<ResInforBody>(url.GetUri(), (result) => {
				if (result != null)
				{
					ResourceInfoData resInfo = ResourceApi.Instance.ChangeToResourceInfoData(result);
					if (resInfo != null)
					{
						resInfo.IsSuccess = true;
						resInfo.ErrorMsg = "";
					}
					if (finished != null)
						finished(resInfo);
				}
				else
				{
					ResourceInfoData resInfo = new ResourceInfoData();
					resInfo.IsSuccess = false;
					resInfo.ErrorMsg = "获取详情失败，返回信息为空";
					if (finished != null)
						finished(resInfo);
				}
			});
		}

		/// <summary>
		/// 查询资源分类相关信息
		/// </summary>
		public static void GetResCategory(string strNdCode, string ID, string Offset, string PageSize, string strKey, GetResCategoryInfoFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// Offset and PageSize are placed inside parentheses. For example, Offset "0" and
			// PageSize "20" give "limit=(0,20)", and ID is sent as the parent.
			string funName = string.Format("v0.8/categories/{0}/datas?words={1}&limit=({2},{3})&parent={4}", strNdCode, strKey, Offset, PageSize, ID);
			url.SetFunName(funName);

			HttpClientAdapt.SendGetRequest<ResCategoryBody>(url.GetUri(), (result) => {
				if (result != null)
				{
					// Unlike the resource methods, the converted object is used without a null
					// check before its flags are set.
					CategoryInfoData cateData = ResourceApi.Instance.ChageToCategoryData(result);
					cateData.IsSuccess = true;
					cateData.ErrorMsg = "";
					if (finished != null)
						finished(cateData);
				}
				else
				{
					CategoryInfoData cateData = new CategoryInfoData();
					cateData.IsSuccess = false;
					cateData.ErrorMsg = "查询分类失败，返回信息为空";
					if (finished != null)
						finished(cateData);
				}
			});
		}

		/// <summary>
		/// 根据分类查询获取资源列表
		/// </summary>
		public static void GetResListByCategory(string strKey, string nIndex, string nOffset, string strCategories, string strCoverage, string[] strProps, GetResListFinished finished, string orderBy = null)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// Every value is formatted directly into the query string, so callers pass the values
			// exactly as they should appear in it.
			string funName = string.Format("v0.7/assets/actions/query?include=TI,LC,CG,CR&words={0}&limit=({1},{2})&category={3}&coverage={4}&force_status=true", strKey, nIndex, nOffset, strCategories, strCoverage);
			// Empty or null entries are skipped. For example, {"a", "", "b"} appends
			// "&prop=a&prop=b", and each remaining prop becomes its own repeated parameter.
			foreach(string prop  in strProps)
            {
				if (!string.IsNullOrEmpty(prop))
				{
					funName += string.Format("&prop={0}", prop);
				}
			}
			// The orderby parameter is appended only when a non-empty value is given, so null
			// leaves the server's default ordering.
			if(!string.IsNullOrEmpty(orderBy))
            {
				funName += string.Format("&orderby={0}", orderBy);
            }
			url.SetFunName(funName);

			HttpClientAdapt.SendGetRequest<ResListBody>(url.GetUri(), (result) => {
				if (result != null)
				{
					ResListInfoData resListInfo = new ResListInfoData();
					// nTotal comes from the server's total as a string parsed to int. It can
					// exceed the number of items in this page.
					resListInfo.nTotal = int.Parse(result.total);

					// Each item is converted in order, and the converted value is appended even if
					// it is null.
					for (int i=0; i<result.items.Count; i++)
					{
						ResourceInfoData resInfo = ResourceApi.Instance.ChangeToResourceInfoData(result.items[i]);
						resListInfo.listRes.Add(resInfo);
					}

					resListInfo.IsSuccess = true;
					resListInfo.ErrorMsg = "";
					if (finished != null)
						finished(resListInfo);
				}
				else
				{
					ResListInfoData resListInfo = new ResListInfoData();
					resListInfo.IsSuccess = false;
					resListInfo.ErrorMsg = "查询资源列表失败，返回信息为空";
					if (finished != null)
						finished(resListInfo);
				}
			});
		}

		/// <summary>
		/// 获取资源列表
		/// </summary>
		public static void GetResList(string Keys, string nIndex, string nOffset, string strCategories, string strCoverage, string strProp, GetResListFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// Unlike GetResListByCategory, this call leaves the query out of the path and adds it
			// through AddParam calls.
			string funName = string.Format("v0.7/assets/actions/query");
			url.SetFunName(funName);

			url.AddParam("include", "TI,LC,CG,CR");
			// The words parameter is always sent empty. The Keys argument goes into the tags
			// parameter instead.
			url.AddParam("words", "");
			// For example, nIndex "0" and nOffset "10" build the value "(0,10)".
			url.AddParam("limit", "(" + nIndex + "," + nOffset + ")");
			url.AddParam("category", strCategories);
			url.AddParam("coverage", strCoverage);
			url.AddParam("force_status", "true");
			url.AddParam("prop", strProp);
			url.AddParam("tags", Keys);

			HttpClientAdapt.SendGetRequest<ResListBody>(url.GetUri(), (result) => {
				if (result != null)
				{
					ResListInfoData resListInfo = new ResListInfoData();
					resListInfo.nTotal = int.Parse(result.total);

					for (int i = 0; i < result.items.Count; i++)
					{
						ResourceInfoData resInfo = ResourceApi.Instance.ChangeToResourceInfoData(result.items[i]);
						resListInfo.listRes.Add(resInfo);
					}

					resListInfo.IsSuccess = true;
					resListInfo.ErrorMsg = "";
					if (finished != null)
						finished(resListInfo);
				}
				else
				{
					ResListInfoData resListInfo = new ResListInfoData();
					resListInfo.IsSuccess = false;
					resListInfo.ErrorMsg = "查询资源列表失败，返回信息为空";
					if (finished != null)
						finished(resListInfo);
				}
			});
		}

		/// <summary>
		/// 获取资源列表
		/// </summary>
		public static void GetResInfoList(string strInclude, string strIDs,
			GetResListFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// strIDs is inserted as a single rid value, so the caller supplies it already in the
			// form the server expects.
			string funName = string.Format("v0.6/assets/list?include={0}&rid={1}", strInclude, strIDs);
			url.SetFunName(funName);

			// The response is a map of entries, where each value is one resource body.
			HttpClientAdapt.SendGetRequest<Dictionary<string, ResInforBody>>(url.GetUri(), (result) => {
				if (result != null)
				{
					ResListInfoData resListInfo = new ResListInfoData();
					// Set from the map size here, then overwritten from the list count below. Both
					// end up equal because every entry adds exactly one item.
					resListInfo.nTotal = result.Count;

					foreach(KeyValuePair<string, ResInforBody> tmpData in result)
                    {
						ResourceInfoData resInfo = ResourceApi.Instance.ChangeToResourceInfoData(tmpData.Value);
						resListInfo.listRes.Add(resInfo);
					}

					resListInfo.IsSuccess = true;
					resListInfo.ErrorMsg = "";
					resListInfo.nTotal = resListInfo.listRes.Count;
					if (finished != null)
						finished(resListInfo);
				}
				else
				{
					ResListInfoData resListInfo = new ResListInfoData();
					resListInfo.IsSuccess = false;
					resListInfo.ErrorMsg = "获取详情列表失败，返回信息为空";
					if (finished != null)
						finished(resListInfo);
				}
			});
		}

		/// <summary>
		/// 查询某资源的依赖资源列表
		/// </summary>
		public static void GetResRelations(string strUuid, string nIndex, string nOffset, string strCoverage, string strProp, GetResListFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// words is sent with no value, and the relation path embeds the uuid between "assets/"
			// and a trailing slash.
			string funName = string.Format("v0.6/assets/actions/query?words&limit=({0},{1})&coverage={2}&include=TI,CG,EDU,CR,LC&relation=assets/{3}/&force_status=true&prop={4}",
				nIndex, nOffset, strCoverage, strUuid, strProp);
			url.SetFunName(funName);

			HttpClientAdapt.SendGetRequest<ResListBody>(url.GetUri(), (result) => {
				if (result != null)
				{
					ResListInfoData resListInfo = new ResListInfoData();
					// As in the other query methods, the total comes from the server, while
					// listRes holds only this page.
					resListInfo.nTotal = int.Parse(result.total);

					for (int i = 0; i < result.items.Count; i++)
					{
						ResourceInfoData resInfo = ResourceApi.Instance.ChangeToResourceInfoData(result.items[i]);
						resListInfo.listRes.Add(resInfo);
					}

					resListInfo.IsSuccess = true;
					resListInfo.ErrorMsg = "";
					if (finished != null)
						finished(resListInfo);
				}
				else
				{
					ResListInfoData resListInfo = new ResListInfoData();
					resListInfo.IsSuccess = false;
					resListInfo.ErrorMsg = "获取资源依赖关系失败，返回信息为空";
					if (finished != null)
						finished(resListInfo);
				}
			});
		}

		/*
		 * 文件搜索接口。
		 * steKey 搜索关键词。
		 */
		public static void SearchFiles(string steKey, string nIndex, string nOffset, string strCategories, string strCoverage, string strProp, string category_exclude, GetResListFinished finished)
        {
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// category_exclude is appended directly after the prop value with no separator.
			// Whatever it holds, including any leading "&", enters the query exactly as given.
			string funName = string.Format("v0.7/assets/actions/query?include=TI,EDU,LC,CG&words={0}&limit=({1},{2})&category={3}&coverage={4}&prop={5}{6}",
				steKey, nIndex, nOffset, strCategories, strCoverage, strProp, category_exclude);
			url.SetFunName(funName);

			HttpClientAdapt.SendGetRequest<ResListBody>(url.GetUri(), (result) => {
				if (result != null)
				{
					ResListInfoData resListInfo = new ResListInfoData();
					resListInfo.nTotal = int.Parse(result.total);

					for (int i = 0; i < result.items.Count; i++)
					{
						ResourceInfoData resInfo = ResourceApi.Instance.ChangeToResourceInfoData(result.items[i]);
						resListInfo.listRes.Add(resInfo);
					}

					resListInfo.IsSuccess = true;
					resListInfo.ErrorMsg = "";
					if (finished != null)
						finished(resListInfo);
				}
				else
				{
					ResListInfoData resListInfo = new ResListInfoData();
					resListInfo.IsSuccess = false;
					resListInfo.ErrorMsg = "查询失败，返回信息为空";
					if (finished != null)
						finished(resListInfo);
				}
			});
		}

		/// <summary>
		/// 获取资源单元Coverage覆盖对象信息
		/// </summary>
		public static void GetResCoverage(string resType, string strUuid, GetCoverageFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			// resType fills the first path segment, so this call can address collections other
			// than assets.
			string funName = string.Format("v0.6/{0}/{1}/coverages", resType, strUuid);
			url.SetFunName(funName);
			// The callback receives the raw deserialized list, with no conversion step.
			HttpClientAdapt.SendGetRequest<List<CoverageInfoBody>>(url.GetUri(), (result) => {
				if (result != null)
				{
					if (finished != null)
						finished(result);
				}
				else
				{
					// A null response yields an empty list. The caller then sees the same value as
					// a resource with no coverages.
					List<CoverageInfoBody> resInfo = new List<CoverageInfoBody>();
					if (finished != null)
						finished(resInfo);
				}
			});
		}
		
		/// <summary>
		/// 获取资源信息更新记录
		/// </summary>
		public static void GetResLifeCycleUpdateRecord(string strUuid, string nIndex, string nOffset, GetResLifeCycleRecordFinished finished)
		{
			RequestUrlHelper url = new RequestUrlHelper(m_QUANONEXHost);
			string funName = string.Format("v0.6/assets/{0}/lifecycle/steps", strUuid);
			url.SetFunName(funName);

			// The limit is added as a parameter after SetFunName, using the same "(index,offset)"
			// form as the list queries.
			url.AddParam("limit", "(" + nIndex + "," + nOffset + ")");
			HttpClientAdapt.SendGetRequest<ResLifeCycleRecordData>(url.GetUri(), (result) => {
				if (result != null)
				{
					// The flags go on the deserialized record object itself, in the same way as
					// AddResLifeCyclePhases.
					result.isSuccess = true;
					result.ErrorMsg = "";
					if (finished != null)
						finished(result);
				}
				else
				{
					// A fresh record flagged unsuccessful is returned so that the callback never
					// receives null.
					ResLifeCycleRecordData resInfo = new ResLifeCycleRecordData();
					resInfo.isSuccess = false;
					resInfo.ErrorMsg = "获取生命周期记录内容失败，返回信息为空";
					if (finished != null)
						finished(resInfo);
				}
			});
		}
	}
}

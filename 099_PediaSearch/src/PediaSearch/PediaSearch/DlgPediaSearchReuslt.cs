/*
 * Shows a framework dialog that hosts an embedded browser and opens an encyclopedia page chosen by
 * PediaSearchManager.SearchType. OnEnter must run before InitData, because it binds the back and
 * close buttons and creates the PelmeTia browser on the MainContentImg object. Loading-state
 * responses from the browser drive whether the back button can be pressed. Every browser response
 * is also forwarded to cbUrlResponse subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
using NDPluginsKit.UISystem;
using CEF;
using System.Runtime.InteropServices;
using System;

namespace PediaSearch.PediaSearch
{
	/// <summary>
	/// The framework loads this prefab by the bundle path and prefab name given here.
	/// </summary>
	[UIResource("PediaSearch/PediaSearchPrefabs", "DlgPediaSearchResultPanel")]
	public class DlgPediaSearchReuslt : FrameworkBaseDlg
	{
		private PelmeTia webCom;
		private RectTransform mainContent;
		Button btnBack;
		public event Action<UrlResponse> cbUrlResponse;
		public Action<bool> requestUrlCallback;
		public Action OnSearchIsNone;

		string url = "https://baike.baidu.com/";

		string wikiUrl = "https://www.wikipedia.org/";
		string wikiEnUrl = "https://en.wikipedia.org/";

		string ndrTools = $"";

		public event Action OnCloseAction;

		/// <summary>
		/// 窗体打开时调用
		/// </summary>
		public override void OnEnter()
		{
			base.OnEnter();
			FrameworkUIBind bind = new FrameworkUIBind(base.transform);

			btnBack = bind.GetComponent<Button>("BackBtn");
			if (btnBack)
			{
				btnBack.onClick.AddListener(OnClickBack);
				// Back stays disabled until the browser reports that it can go back.
				btnBack.interactable = false;
			}

			Button btnClose = bind.GetComponent<Button>("CloseBtn");
			if (btnClose)
			{
				btnClose.onClick.AddListener(OnClickClose);
			}

			var content = bind.GetGameObject("MainContentImg");
			if (content == null)
				return;

			mainContent = content.GetComponent<RectTransform>();

			if (mainContent)
			{
				webCom = mainContent.gameObject.GetComponent<PelmeTia>();
				// The listener is added only when the component is first created, so reopening a
				// dialog that already has one does not register a second listener.
				if (webCom == null)
				{
					webCom = mainContent.gameObject.AddComponent<PelmeTia>();
					webCom.OnUrlResponse.AddListener((resp) =>
					{
						// A LoadingState response carries a RespLoadingState, and its canGoBack
						// flag enables or disables the back button.
						if (resp.action == ResponseAct.LoadingState)
						{
							var data = resp.data as RespLoadingState;
							btnBack.interactable = data.canGoBack;
						}

						if (cbUrlResponse != null)
							cbUrlResponse(resp);
					});
				}
			}
		}

		/// <summary>
		/// 关闭窗口
		/// </summary>
		void OnClickClose()
		{
			FrameworkUIManager.GetInstance().CloseWnd<DlgPediaSearchReuslt>();
		}

		void OnClickBack()
		{
			webCom.GoBack();
		}

		public void InitData(string content)
		{
			// A None search type raises OnSearchIsNone but does not return. With non-empty content
			// no page opens, and with empty content the else branch opens the wiki home page.
			if (PediaSearchManager.SearchType == SearchType.None)
			{
				OnSearchIsNone?.Invoke();
			}

			if(!string.IsNullOrEmpty(content))
			{
				if (PediaSearchManager.SearchType == SearchType.Wiki)
				{
					// For example, content "Moon" with Wiki opens the English site's wiki/Moon
					// path. The browser size is the content rect truncated to whole pixels.
					webCom.OpenUrl(wikiEnUrl + "wiki/" + content, (int)mainContent.rect.width, (int)mainContent.rect.height, UrlType.Site);
				}
				else if (PediaSearchManager.SearchType == SearchType.Baidu)
				{
					webCom.OpenUrl(url + "item/" + content, (int)mainContent.rect.width, (int)mainContent.rect.height, UrlType.Site);
				}
			}
			else
			{
				if (PediaSearchManager.SearchType == SearchType.Baidu)
				{
					webCom.OpenUrl(url, (int)mainContent.rect.width, (int)mainContent.rect.height, UrlType.Site);
				}
				else
				{
					webCom.OpenUrl(wikiUrl, (int)mainContent.rect.width, (int)mainContent.rect.height, UrlType.Site);
				}
			}

			// The connection state is reported after the page request is issued, whether or not a
			// page was opened.
			requestUrlCallback?.Invoke(IsConnectInternet());
		}

		public void OpenUrl(string url)
		{
			// Unlike InitData, this returns quietly when OnEnter has not created the browser.
			if (string.IsNullOrEmpty(url) || webCom == null)
			{
				return;
			}	
			webCom.OpenUrl(url, (int)mainContent.rect.width, (int)mainContent.rect.height, UrlType.Site);
		}

		/// <summary>
		/// 是否可与网页进行交互
		/// </summary>
		public void SetInteractable(bool isInteractable)
		{
			// Turning raycastTarget off stops the RawImage from receiving pointer raycasts, so
			// clicks no longer reach the page.
			mainContent.GetComponent<RawImage>().raycastTarget = isInteractable;
		}

		/// <summary>
		/// 窗体关闭时调用
		/// </summary>
		public override void OnExit()
		{
			base.OnExit();
			OnCloseAction?.Invoke();
		}

		#region 常用方法

		/// 获取网络连接
		[DllImport("wininet.dll")]
		static extern bool InternetGetConnectedState
			(int Description, int ReservedValue);

		/// 判断有无互联网
		public static bool IsConnectInternet()
		{
			// Both arguments are passed as 0, so only the boolean result is used.
			return InternetGetConnectedState(0, 0);
		}

		#endregion

	}
}

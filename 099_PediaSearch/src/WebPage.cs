/*
 * Wraps a PelmeTia browser drawn into a serialized RawImage so a page can be opened at the image's
 * current size. Awake wires up the browser, and each browser response is forwarded to
 * cbUrlResponse. If no RawImage is assigned, the browser is never created, so OpenUrl does nothing
 * and SetInteractable cannot be used.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using CEF;

public class WebPage : MonoBehaviour
{
	[SerializeField]
	RawImage m_rawImage;

	protected PelmeTia webCom;
	protected RectTransform m_rtRawImage;
	public event Action<UrlResponse> cbUrlResponse;

	public const string webkitDir = "/Package/CefWebKit";
	public const string cefkitDir = "/Package/CefWebKit/CoursePlayer";
	public Action<bool> requestUrlCallback;

	void Awake()
	{
		InitPelmeTia();
	}

	/// <summary>
	/// The browser size comes from the image rect truncated to ints, so for example a rect of 800.6
	/// by 450.2 opens at 800 by 450.
	/// </summary>
	public void OpenUrl(string url)
	{
		if (string.IsNullOrEmpty(url) || webCom == null || m_rtRawImage == null)
		{
			return;
		}

		webCom.OpenUrl(url, (int)m_rtRawImage.rect.width, (int)m_rtRawImage.rect.height, UrlType.Site);
	}

	public event Action cbCloseWebPage;
	/// <summary>
	/// Only raises cbCloseWebPage, so closing or hiding the page is left to its subscribers.
	/// </summary>
	public void OnBtnClose()
	{
		if (cbCloseWebPage != null)
			cbCloseWebPage();
	}

	private void InitPelmeTia()
	{
		if (!m_rawImage)
			return;
		
		m_rtRawImage = m_rawImage.rectTransform;
		// Reusing an existing PelmeTia keeps a single browser on the image.
		webCom = m_rawImage.gameObject.GetComponent<PelmeTia>();
		if (webCom == null)
		{
			webCom = m_rawImage.gameObject.AddComponent<PelmeTia>();
		}

		webCom.OnUrlResponse.AddListener((resp) =>
		{
			if (cbUrlResponse != null)
				cbUrlResponse(resp);
		});
	}

	/// <summary>
	/// 是否可与网页进行交互
	/// </summary>
	/// <param name="isInteractable"></param>
	public void SetInteractable(bool isInteractable)
	{
		// This requires Awake to have found a RawImage, because m_rtRawImage is otherwise null.
		m_rtRawImage.GetComponent<RawImage>().raycastTarget = isInteractable;
	}

	#region 常用方法

	/// 获取网络连接
	[DllImport("wininet.dll")]
	protected static extern bool InternetGetConnectedState
		(int Description, int ReservedValue);

	/// 判断有无互联网
	public static bool IsConnectInternet()
	{
		return InternetGetConnectedState(0, 0);
	}

    #endregion
}

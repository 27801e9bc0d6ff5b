/*
 * Wraps functions of the native NdDataWrapper library. Start with InitNDDataSDK, then record
 * login, logout, channel and event calls, and finish with ReleaseNDDataSDK. Each string goes to
 * the native side inside a StringBuilder. A separate Stopwatch, shared across the static class,
 * times the span between RecordTime and GetTime.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace RalvoRo
{
public static class NDDataHelper
{
	/// <summary>
	/// This is passed to Init as its int value: 0, 1 and 2 in declaration order.
	/// </summary>
	public enum ENV_TYPE
	{
		ENV_TYPE_PRODUCE,
		ENV_TYPE_INTEGRATION,
		ENV_TYPE_PRE_PRODUCE
	}

	/// <summary>
	/// RecordTime sets this and GetTime reads it; it stays null until RecordTime first runs.
	/// </summary>
	private static Stopwatch stopWatch;

	[DllImport("NdDataWrapper")]
	private static extern bool Init(StringBuilder appkey, StringBuilder sdkpath, StringBuilder appver, StringBuilder ChannelId, int envtype);

	[DllImport("NdDataWrapper")]
	private static extern void Release();

	[DllImport("NdDataWrapper")]
	private static extern bool LoginEvent(int userid);

	[DllImport("NdDataWrapper")]
	private static extern bool LoginOutEvent();

	[DllImport("NdDataWrapper")]
	private static extern bool AddSingleEvent(StringBuilder eventid);

	[DllImport("NdDataWrapper")]
	private static extern bool AddPropertyEvent(StringBuilder eventid, StringBuilder eventlabel);

	[DllImport("NdDataWrapper")]
	private static extern int CreateMap();

	[DllImport("NdDataWrapper")]
	private static extern bool AddMap(StringBuilder eventid, StringBuilder eventlabel);

	[DllImport("NdDataWrapper")]
	private static extern void ReleaseMap();

	[DllImport("NdDataWrapper")]
	private static extern bool AddMapEvent(StringBuilder eventid);

	[DllImport("NdDataWrapper")]
	private static extern void AddChannelEvent(StringBuilder eventlabel);

	[DllImport("NdDataWrapper")]
	private static extern bool SetDebugMode(bool val);

	/// <summary>
	/// Copies each string into a StringBuilder and casts envtype to int before calling the native
	/// Init, whose result is returned.
	/// </summary>
	public static bool InitNDDataSDK(string appkey, string sdkpath, string appver, string appchannel, NDDataHelper.ENV_TYPE envtype)
	{
		StringBuilder appkey2 = new StringBuilder(appkey);
		StringBuilder sdkpath2 = new StringBuilder(sdkpath);
		StringBuilder appver2 = new StringBuilder(appver);
		StringBuilder channelId = new StringBuilder(appchannel);
		return NDDataHelper.Init(appkey2, sdkpath2, appver2, channelId, (int)envtype);
	}

	public static void ReleaseNDDataSDK()
	{
		NDDataHelper.Release();
	}

	public static bool Login(int id)
	{
		return NDDataHelper.LoginEvent(id);
	}

	public static bool LoginOut()
	{
		return NDDataHelper.LoginOutEvent();
	}

	public static bool AddEvent(string eventid)
	{
		return NDDataHelper.AddSingleEvent(new StringBuilder(eventid));
	}

	public static bool AddEvent(string eventid, string eventproperty)
	{
		StringBuilder eventid2 = new StringBuilder(eventid);
		StringBuilder eventlabel = new StringBuilder(eventproperty);
		return NDDataHelper.AddPropertyEvent(eventid2, eventlabel);
	}

	public static bool AddEvent(string eventid, Dictionary<string, string> eventpropertys)
	{
		bool result;
		// An empty dictionary returns false without any native call.
		if (eventpropertys.Count == 0)
		{
			result = false;
		}
		else
		{
			// No handle passes between these calls, so they act on one map kept by the native
			// library. The order is: create it, add each pair, send the event, then release it.
			NDDataHelper.CreateMap();
			foreach (KeyValuePair<string, string> keyValuePair in eventpropertys)
			{
				StringBuilder propertyKey = new StringBuilder(keyValuePair.Key);
				StringBuilder eventlabel = new StringBuilder(keyValuePair.Value);
				NDDataHelper.AddMap(propertyKey, eventlabel);
			}
			bool added = NDDataHelper.AddMapEvent(new StringBuilder(eventid));
			NDDataHelper.ReleaseMap();
			result = added;
		}
		return result;
	}

	public static void AddChannel(string eventproperty)
	{
		NDDataHelper.AddChannelEvent(new StringBuilder(eventproperty));
	}

	public static bool SetDebug(bool val)
	{
		return NDDataHelper.SetDebugMode(val);
	}

	public static void RecordTime()
	{
		// Each call starts a fresh Stopwatch and discards any earlier one.
		NDDataHelper.stopWatch = new Stopwatch();
		NDDataHelper.stopWatch.Start();
	}

	public static string GetTime()
	{
		string result;
		if (NDDataHelper.stopWatch != null)
		{
			// Because the watch is stopped, a second GetTime returns the same elapsed text, e.g.
			// "00:00:01.5000000", until RecordTime runs again. Before any RecordTime, the result
			// is "0".
			NDDataHelper.stopWatch.Stop();
			result = NDDataHelper.stopWatch.Elapsed.ToString();
		}
		else
		{
			result = 0.ToString();
		}
		return result;
	}
}
}

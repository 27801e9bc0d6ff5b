/*
 * Upgrades lab data across versions. Starting from the newer object, it follows each PreVersion
 * through LabDataFactory until it reaches the older object's version. It then converts every
 * adjacent pair from oldest to newest, and a failed step is logged and skipped.
 */
using System;
using System.Collections.Generic;

namespace RalvoRo
{
internal class CompatCalculator
{
	public CompatCalculator(ILabData lowVersion, ILabData highVersion)
	{
		this._convertList.Add(highVersion);
		this._convertList.Add(lowVersion);
	}

	public void Init()
	{
		this._convertList[0].Version.Equals(this._convertList[1].Version);
	}

	public void Calculate()
	{
		LabDataFactory labDataFactory = new LabDataFactory();
		int num = 0;
		// The low version stays last, so the walk stops at the first created object with its
		// version; e.g. high V09 naming V08, and low V07, gives [V09, V08, V07]. A PreVersion with
		// no creator throws.
		while (!this._convertList[num].Version.Equals(this._convertList[this._convertList.Count - 1].Version))
		{
			string preVersion = this._convertList[num].PreVersion;
			ILabData labData = labDataFactory.CreateLabDataByVersion(preVersion);
			if (labData != null)
			{
				this._convertList.Insert(++num, labData);
			}
			else
			{
				throw new Exception("Cant create version data:" + preVersion);
			}
		}
		num = this._convertList.Count - 2;
		while (num >= 0)
		{
			ILabData newerData = this._convertList[num];
			ILabData olderData = this._convertList[num + 1];
			try
			{
				newerData.ConvertFromPreversion(olderData);
			}
			catch (Exception ex)
			{
				U3DUtil.LogAppError(string.Format("Fail to convert ILabData from vertion {0} to {1}, {2}", olderData.Version, newerData.Version, ex.Message));
				U3DUtil.LogAppError(ex.StackTrace);
			}
			num--;
		}
	}

	private List<ILabData> _convertList = new List<ILabData>();
}
}

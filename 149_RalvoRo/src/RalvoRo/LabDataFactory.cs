/*
 * Maps version text to functions that build lab data, storing keys upper-cased so lookups ignore
 * case. The map and the latest version are static and shared by every factory instance, and
 * CreatorAdder registers a creator just by being constructed.
 */
using System;
using System.Collections.Generic;

namespace RalvoRo
{
public class LabDataFactory
{
	public static string LatestVersion
	{
		get
		{
			return LabDataFactory._LatestVersion;
		}
	}

	public ILabData CreateLabDataByVersion(string version)
	{
		// This matches the upper-cased keys from AddCreator, and an unknown version returns null.
		version = version.ToUpper();
		Func<ILabData> func = null;
		ILabData result;
		if (LabDataFactory._Creaters.TryGetValue(version, out func))
		{
			result = func();
		}
		else
		{
			result = null;
		}
		return result;
	}

	public ILabData CreateLatesVersion()
	{
		return this.CreateLabDataByVersion(LabDataFactory.LatestVersion);
	}

	public static void AddCreator(string version, Func<ILabData> creator)
	{
		version = version.ToUpper();
		if (!LabDataFactory._Creaters.ContainsKey(version))
		{
			LabDataFactory._Creaters.Add(version, creator);
		}
		else
		{
			LabDataFactory._Creaters[version] = creator;
		}
	}

	public static void Init()
	{
		if (LabDataFactory._Creaters.Count == 0)
		{
			LabDataFactory.AddCreator("V07", () => new LabDataV07());
		}
	}

	public static void SetLatestVersion(string version)
	{
		// This is a string comparison, so LatestVersion only moves to a value that sorts after the
		// current one.
		if (LabDataFactory.LatestVersion.CompareTo(version) < 0)
		{
			LabDataFactory._LatestVersion = version;
		}
	}

	private static string _LatestVersion = "v07";

	private static Dictionary<string, Func<ILabData>> _Creaters = new Dictionary<string, Func<ILabData>>();

	public class CreatorAdder
	{
		public CreatorAdder(string version, Func<ILabData> creator)
		{
			LabDataFactory.AddCreator(version, creator);
		}
	}
}
}

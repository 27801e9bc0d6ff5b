/*
 * Base for versioned lab data: it holds an object's version and the version it converts from, and
 * gives empty load and save defaults that subclasses override.
 */
namespace RalvoRo
{
public abstract class AbstractLabData : ILabData
{
	public string Version
	{
		get
		{
			return this._version;
		}
	}

	public string PreVersion
	{
		get
		{
			return this._preVersion;
		}
	}

	public AbstractLabData(string version, string preVersion)
	{
		this._version = version;
		this._preVersion = preVersion;
	}

	public abstract void ConvertFromPreversion(ILabData preData);

	public virtual void LoadDataFromString(string data)
	{
	}

	public virtual string BuildSaveString()
	{
		return string.Empty;
	}

	protected string _version = string.Empty;

	protected string _preVersion = string.Empty;
}
}

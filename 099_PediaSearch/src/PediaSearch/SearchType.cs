namespace PediaSearch
{
	/// <summary>
	/// Values are read by PediaSearchManager.SearchType; None makes the result dialog raise
	/// OnSearchIsNone.
	/// </summary>
	public enum SearchType 
    {
		Baidu = 0, //百度（自定义）
		Wiki = 1, //维基（自定义）
		None = 2, //空（自定义）
		// The reader's (031) names of the same two sources.
		BaiduPedia = Baidu,
		Wikipedia = Wiki,
	}
}

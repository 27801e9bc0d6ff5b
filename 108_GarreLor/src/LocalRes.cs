namespace GarreLor
{
  #region 本地资源数据-辅助加载数据
  /// <summary>
  /// 本地资源数据
  /// </summary>
  public class LocalRes
  {
    public LocalRes() { }

    public LocalRes(string resId,string path,string name)
    {
      this.ResId = resId;
      this.Path = path;
      this.Name = name;
    }

    /// <summary>
    /// 资源Id
    /// </summary>
    public string ResId { get; set; }

    /// <summary>
    /// 本地地址
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// 文件名称
    /// </summary>
    public string Name { get; set; }
  }
  #endregion


  #region 加载场景对象
  /// <summary>
  /// A request to load a scene object: a resource id together with its LOD value and style.
  /// </summary>
  public class LoadSceneData
  {
    public LoadSceneData(string resID, LODValue lodValue, ResStyle resstyle)
    {
      this.ResourceId = resID;
      this.Lod = lodValue;
      this.resStyle = resstyle;
    }
    /// <summary>
    /// Resource ID 
    /// </summary>
    public string ResourceId { get; set; }
    /// <summary>
    /// LOD value
    /// </summary>
    public LODValue Lod { get; set; }
    /// <summary>
    /// Resource Style
    /// </summary>
    public ResStyle resStyle { get; set; }
  }
  #endregion
}

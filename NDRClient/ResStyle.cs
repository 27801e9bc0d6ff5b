namespace Com.SydeVia.NDR
{
    /// <summary>
    /// Art style of a resource on the NDR service (084 keeps a copy of it as NAssetsDatabase.ResStyle, value for value).
    /// </summary>
    public enum ResStyle
    {
        None,
        TwiceElement,
        Pixar,
        InkPaintingStyle,
        Poto,
        Realistic
    }
}

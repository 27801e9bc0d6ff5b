namespace VLabObjDownLoad
{
    /// <summary>
    /// Callback type receiving an int downid and a float progress value.
    /// </summary>
    public delegate void DownLoadProgress(int downid, float progress);
}

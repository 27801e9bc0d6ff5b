using VLPaint.VLCommon;

namespace VLPaint.Core
{
    /// <summary>
    /// VLPaint's start-up, called once by a host (031's EBookMain.InitPaintPlugin) before it hands its
    /// input to VLInputManager. The painter's board, texture and tools are made by VLSurfacePaintMgr
    /// itself when painting starts, so there is nothing left to load here.
    /// </summary>
    public class VLPaintInitialize : Singleton<VLPaintInitialize>
    {
        public void Init()
        {
        }
    }
}

/*
 * Stores an ID string plus a flag that starts false and turns true once SetArtID stores an ID, so
 * callers can tell whether any ID was ever assigned.
 */
using RalvoRo.ChemistryContainer.Interface;
using RalvoRo.ChemistryEngine.Data;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// 化学药剂ID绑定数据
    /// </summary>
    internal class ArtFutureData : IArtFutureData
    {
        public ArtFutureData()
        {
            IsUpdate = false;
        }

        public string ArtID { get; private set; }

        public bool IsUpdate { get; private set; }

        public void SetArtID(string ArtID)
        {
            this.ArtID = ArtID;
            IsUpdate = true;
        }
    }
}

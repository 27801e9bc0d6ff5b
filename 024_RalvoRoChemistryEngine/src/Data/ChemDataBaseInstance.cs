/*
 * Shared base whose single flag marks that a loader's CSV has been read.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    using RalvoRo.ChemistryEngine.Common;

    abstract class ChemDataBaseInstance
    {
        protected bool isInitialized = false;   
    }
}

/*
 * Adds to the base container component contract a lookup that returns a named child's container
 * component.
 */
using VLabChemistryContainer;
using RalvoRo.ChemistryContainer;

namespace DallaVio
{
    public interface ICombineContainerComponent : IBaseChemistryContainerComponent
    {
        IVLabChemistryContainerComponent GetChildContainer(string childName);
    }
}

/*
 * Enumerates two material kinds, AnimalMaterial at zero and then MaterialLib.
 */
namespace AnimalEditor.Common
{ 
    public enum MaterailType
    {
        AnimalMaterial = 0,
        MaterialLib,
    }
}

/*
 * Enumerates feature categories, numbered from zero: gender, age and appearance.
 */
namespace AnimalEditor.Common
{
    public enum FeatureCategoryType
    {
        Gender = 0,
        Age,
        Appearance
    }
}

namespace PostProcessing.Common
{
    /// <summary>
    /// A filter property that an IPropertyAnimationController animates; the tree holds no concrete
    /// one and calls no member of it.
    /// </summary>
    public abstract class PostProcessingProperty
    {
    }
}

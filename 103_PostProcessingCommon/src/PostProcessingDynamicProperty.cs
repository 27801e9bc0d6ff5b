/*
 * Abstract PostProcessingProperty subtype adding no members, with only a protected constructor.
 */
namespace PostProcessing.Common
{
    public abstract class PostProcessingDynamicProperty : PostProcessingProperty
    {
        protected PostProcessingDynamicProperty()
        {
        }
    }
}

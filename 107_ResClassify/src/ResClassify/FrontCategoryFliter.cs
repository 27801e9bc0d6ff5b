/*
 * Filter holding a dimension id and a tag id. Each chained setter stores its value and returns the
 * same instance.
 */
namespace ResClassify
{
    public class FrontCategoryFliter
    {
        public FrontCategoryFliter SetDimensionId(string dimensionId)
        {
            this.dimensionId = dimensionId;
            return this;
        }
        
        public FrontCategoryFliter SetTagId(string tagId)
        {
            this.tagId = tagId;
            return this;
        }
        
        /// <summary>
        /// There is no JsonProperty here, so Newtonsoft would use the property names as written.
        /// </summary>
        public string dimensionId { get; set; }
        public string tagId { get; set; }
    }
}

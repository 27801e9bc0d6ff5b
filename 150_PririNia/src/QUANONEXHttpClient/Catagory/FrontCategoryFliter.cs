/*
 * Builder-style filter in which each setter stores one value and returns the same instance, so
 * calls chain, for example new FrontCategoryFliter().SetDimensionId(d).SetTagId(t).
 */
namespace PririNia.QUANONEXHttpClient.Catagory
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

        public FrontCategoryFliter SetLanguage(string language)
        {
            this.language = language;
            return this;
        }

        /// <summary>
        /// FrontCategoryData does not send this value directly; it maps it to a tag through
        /// ResInfoConfig first.
        /// </summary>
        public string dimensionId { get; set; }

        public string tagId { get; set; }

        public string language { get; set; }
    }
}

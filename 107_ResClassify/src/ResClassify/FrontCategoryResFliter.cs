/*
 * Query filter for listing resources, with thirteen properties that each have a chained setter
 * returning this, as in SetPage(1).SetSize(20).SetWords("x"). Unset strings stay null and unset
 * ints stay 0.
 */
namespace ResClassify
{
    public class FrontCategoryResFliter
    {
        public FrontCategoryResFliter SetDimensionId(string dimensionId)
        {
            this.dimensionId = dimensionId;
            return this;
        }
        
        /// <summary>
        /// The name has a lowercase t, but it still writes tagId like the other setters.
        /// </summary>
        public FrontCategoryResFliter SettagId(string tagId)
        {
            this.tagId = tagId;
            return this;
        }

        public FrontCategoryResFliter SetWords(string words)
        {
            this.words = words;
            return this;
        }

        /// <summary>
        /// page, size and status are ints, so to whatever reads this filter, a value never set
        /// looks the same as an explicit 0.
        /// </summary>
        public FrontCategoryResFliter SetPage(int page)
        {
            this.page = page;
            return this;
        }

        public FrontCategoryResFliter SetSize(int size)
        {
            this.size = size;
            return this;
        }

        public FrontCategoryResFliter SetSorts(string sorts)
        {
            this.sorts = sorts;
            return this;
        }

        public FrontCategoryResFliter SetType(string type)
        {
            this.type = type;
            return this;
        }

        public FrontCategoryResFliter SetStyle(string style)
        {
            this.style = style;
            return this;
        }

        public FrontCategoryResFliter SetTenantId(string tenantId)
        {
            this.tenantId = tenantId;
            return this;
        }

        public FrontCategoryResFliter SetStatus(int status)
        {
            this.status = status;
            return this;
        }
        /// <summary>
        /// Writes auditWords, which is separate from words; setting one leaves the other untouched.
        /// </summary>
        public FrontCategoryResFliter SetAuditWords(string words)
        {
            this.auditWords = words;
            return this;
        }

        /// <summary>
        /// The dates are plain strings, and no format is checked or converted here, so the caller
        /// decides the format.
        /// </summary>
        public FrontCategoryResFliter SetStartDate(string time)
        {
            this.startDate = time;
            return this;
        }

        public FrontCategoryResFliter SetEndDate(string time)
        {
            this.endDate = time;
            return this;
        }
        
        /// <summary>
        /// Unlike the item classes, these properties carry no JsonProperty, so any Newtonsoft
        /// serialization emits the member names as written.
        /// </summary>
        public string dimensionId {get; set;}
        public string tagId {get; set;}
        public string words {get; set;}
        public int page {get; set;}
        public int size {get; set;}
        public string sorts {get; set;}
        public string type {get; set;}
        public string style {get; set;}
        public string tenantId {get; set;}
        public int status {get; set;}
        public string auditWords {get; set;}
        public string startDate {get; set;}
        public string endDate {get; set;}
    }
}

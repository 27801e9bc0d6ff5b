/*
 * Query filter built with chained setters, each storing one value and returning this. Unset ints
 * stay 0 and unset strings stay null.
 */
namespace ResClassify
{
    public class LobbyItemFliter
    {
        /// <summary>
        /// userId is an int here, unlike the string ids in the other filters.
        /// </summary>
        public LobbyItemFliter SetUserId(int userId)
        {
            this.userId = userId;
            return this;
        }
        
        public LobbyItemFliter SetType(string type)
        {
            this.type = type;
            return this;
        }
        
        public LobbyItemFliter SetWords(string words)
        {
            this.words = words;
            return this;
        }
        
        /// <summary>
        /// Zero is both the default and a value a caller could set, so a reader cannot tell the two
        /// apart for page, size, status or userId.
        /// </summary>
        public LobbyItemFliter SetPage(int page)
        {
            this.page = page;
            return this;
        }

        public LobbyItemFliter SetSize(int size)
        {
            this.size = size;
            return this;
        }

        public LobbyItemFliter SetSorts(string sorts)
        {
            this.sorts = sorts;
            return this;
        }

        public LobbyItemFliter SetStatus(int status)
        {
            this.status = status;
            return this;
        }

        /// <summary>
        /// There is no JsonProperty here, so Newtonsoft would emit these under their member names.
        /// </summary>
        public int userId {get; set;}

        public string words {get; set;}
        
        public string type {get; set;}
        
        public int page {get; set;}
        
        public int size {get; set;}
        
        public string sorts {get; set;}
        
        public int status {get; set;}
    }
}

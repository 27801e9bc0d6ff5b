/*
 * Body holding only a title string, which its single constructor sets.
 */
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CopyMapTitleBody
    {
        public string title;
        public CopyMapTitleBody(string title)
        {
            this.title = title;
        }
    }
}

/*
 * Body holding only a description string, which its single constructor sets.
 */
using System;

namespace PririNia.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class CopymapDesBody
    {
        public string description;
        public CopymapDesBody(string description)
        {
            this.description = description;
        }
    }
}

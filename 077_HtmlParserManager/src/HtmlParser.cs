/*
 * Carries the result of one parse: the converted head and body element trees. Their setters are
 * internal, so only this assembly can fill them in.
 */
using EpubBase.Scripts;

namespace HtmlParserManager
{
    sealed class HtmlParser : IHtmlParser
    {
        private IElementData mBodyElement;
        private IElementData mHeadElement;

        /// <summary>
        /// Internal, so outside code receives instances only from the factory.
        /// </summary>
        internal HtmlParser()
        {

        }

        public IElementData Body
        {
            get
            {
                return mBodyElement;
            }
            internal set
            {
                mBodyElement = value;
            }
        }

        public IElementData Head
        {
            get
            {
                return mHeadElement;
            }
            internal set
            {
                mHeadElement = value;
            }
        }
    }
}

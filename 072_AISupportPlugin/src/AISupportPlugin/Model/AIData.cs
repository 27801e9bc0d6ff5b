/*
 * Deserialization targets for the assistant's JSON: AIData holds the semantic list that
 * JsonToAiSemantic hands to listeners, and SlotsData carries input, key and normValue.
 */
using AISupport;
using System.Collections.Generic;
namespace AISupportPlugin.Model
{
    public class AIData
    {
        /// <summary>
        /// 语义
        /// </summary>
        public List<AISemantic> semantic { get; set; }
    }

    public class SlotsData
    {
        public string input { get; set; }
        public string key { get; set; }
        public string normValue { get; set; }
    }
    
}

/*
 * Holds three string fields; SoleID is text here, unlike DrugData's int.
 */
namespace RalvoRo
{
    public class DrugItemData
    {
        public string DrugName;
        public string UsedSubject;
        public string SoleID;
    }
}

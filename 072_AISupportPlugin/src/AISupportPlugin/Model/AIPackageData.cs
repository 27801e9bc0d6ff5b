/*
 * Model with a single settable string Value for JSON payloads.
 */
namespace AISupportPlugin.Model
{
    public class AIPackageData
    {
        public string Value { get; set; }
    }
}

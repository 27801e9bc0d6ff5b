/*
 * Plain data for an upload result: resource id, title, tags, state.
 */
namespace AnimalEditor.Common
{
    public class UploadResultInfo
    {
        public string resId;
        public string title;
        public string[] tags;
        public UploadState state;
    }
}

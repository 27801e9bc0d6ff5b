/*
 * Outcomes of an upload: new upload, update, repeated upload, or no upload.
 */
namespace AnimalEditor.Common
{
    public enum UploadState
    {
        UploadSucceed,
        UpdateSucceed,
        RepeatedUpload,
        NoUpload,
    }
}

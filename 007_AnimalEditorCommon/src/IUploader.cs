/*
 * Contract to upload an asset with its config bytes, as new or update, reporting a typed result.
 */
using System;

namespace AnimalEditor.Common
{
    public interface IUploader
    {
        void Upload(AssetInfo assetInfo, byte[] cfgBin, UploadInfo uploadInfo, bool toUpdate, Action<AsyncResult<UploadResultInfo>> completeCb, Action<float> progressCb = null);
    }
}

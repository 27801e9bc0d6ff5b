/*
 * Downloads image bytes through UniRx ObservableWWW. A path without "?size" gets the size query
 * appended, "?size=640" by default. A path that already contains it is used unchanged. A null path
 * returns null instead of an observable.
 */
using System;
using PersonResourcesPlugin.Scripts.Common;
using UniRx;

namespace EBookPlugin.Scripts
{
    class ImageLoader : SingleTon<ImageLoader>
    {
        private const string IMAGE_SIZE_640 = "?size=640";
        private const string IMAGE_SIZE_FORMAT = "?size";
        public UniRx.IObservable<byte[]> LoadImageByUrl(string path, string imgSize = IMAGE_SIZE_640)
        {
            var imageUrl = path;
            if (imageUrl == null) return null;
            if (!path.Contains(IMAGE_SIZE_FORMAT))
            {
                imageUrl += imgSize;
            }

            return ObservableWWW.GetAndGetBytes(imageUrl);
        }
    }
}

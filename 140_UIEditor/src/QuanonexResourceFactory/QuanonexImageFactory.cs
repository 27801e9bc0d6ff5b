/*
 * Factory for image files. It accepts the listed image extensions, creates an ImageControl and
 * fills its sprite from the file in the background, leaving placement to
 * QuanonexControlFactory.Handle.
 */
using System.Collections.Generic;
using Autofac;
using Common._3dpControl;
using Tomato.Extensions;
using UnityEngine;

namespace UIEditor.QuanonexResourceFactory
{
    [Register(ServiceType = typeof(IQuanonexResourceFactory))]
    class QuanonexImageFactory : QuanonexControlFactory
    {
        private static readonly List<string> extensions;

        static QuanonexImageFactory()
        {
            extensions = new List<string>
            {
                ".psd",
                ".tiff",
                ".png",
                ".jpg",
                ".gif",
                ".tag",
                ".bmp",
                ".iff",
                ".pict",
            };
        }

        protected override List<string> GetExtensionList()
        {
            return extensions;
        }

        protected override IControl InitializeControl(string filePath)
        {
            var control = Common._3dpControl.Control.Create("ImageControl");

            var go = control.gameObject;

			// The load runs as a task through LocalFileLoader, so this method returns the control
			// at once and the sprite is set only after the file arrives. If the load fails, the
			// image keeps its current sprite and an error naming the path is logged.
			Common.Task.CreateTask(LocalFileLoader.LoadFile(filePath, (www) =>
			{
				// The sprite covers the whole texture, so a 640×480 file gives Rect(0, 0, 640,
				// 480). Its pivot sits at the bottom-left corner (Vector2.zero).
				var sprite = Sprite.Create(www.texture,
					new Rect(0, 0, www.texture.width, www.texture.height),
					Vector2.zero);

				var image = go.GetComponent<UnityEngine.UI.Image>();
				image.sprite = sprite;
			}, (error) =>
			{
				Debug.LogError(string.Format("加载本地图片失败，路径：{0}", filePath));
			}), true);

			return control;
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// A container: a 200 by 200 sliced image named "Container" with the Container behaviour, which
    /// 025's factory mounts as an image control plus a container control.
    /// </summary>
    public class ContainerCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var go = new ImageCreator().Create();
            go.name = "Container";
            go.GetComponent<RectTransform>().sizeDelta = Vector2.one * 200;
            go.GetComponent<Image>().type = Image.Type.Sliced;
            go.AddComponent<Container>();
            return go;
        }
    }
}

/*
 * Takes sixty UIVertexs objects from a pool on each frame, and also when run from the component's
 * inspector context menu.
 */
using RichText.Core.Generator;
using UnityEngine;
using RichText.Common;

namespace RichText
{
    public class UIVertexsTest : MonoBehaviour
    {
        private readonly ObjectPool<UIVertexs> _vertexPool = new ObjectPool<UIVertexs>(null, (l) =>
        {
            l.Mat = null;
            l.MainTexture = null;
            l.Vertexs.Clear();
        });

        [ContextMenu("test")]
        public void Update()
        {
            for (var i = 0; i < 60; i++)
            {
                // The object is not stored or used afterwards.
                var obj = _vertexPool.Get();
            }
        }
    }
}

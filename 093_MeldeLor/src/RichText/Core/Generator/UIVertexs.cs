using System.Collections.Generic;
using UnityEngine;

namespace RichText.Core.Generator
{
    /// <summary>
    /// The quads of one draw batch: vertices (four a quad) drawn with one material and texture.
    /// </summary>
    public class UIVertexs
    {
        public Material Mat;
        public Texture MainTexture;
        public readonly List<UIVertex> Vertexs = new List<UIVertex>();
    }
}

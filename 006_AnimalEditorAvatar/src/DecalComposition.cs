/*
 * Keeps an ordered stack of decal layers with one selected index and flattens them into a render
 * texture. Index 0 is drawn first and the last layer ends up on top, so the Up/Down/Top/Bottom
 * methods move the selected layer through that order and let the selection follow it. Layer edits
 * only reorder the list; nothing is drawn until Composition is called with a target texture, which
 * blends every textured layer into it in list order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using AnimalEditor.Common;

namespace AnimalEditor.Avatar
    {
        public class DecalComposition
        {
            private readonly List<DecalLayer> _decalLayerList = new List<DecalLayer>();
            private Material _compositionMaterial;
            /// <summary>
            /// -1 or any out-of-range value means no selection; CurrentLayer then returns null.
            /// </summary>
            private int _currentLayerIndex = 0;

            public DecalInfo[] DecalInfos { get { return _decalLayerList.Select(layer => layer.DecalInfo).ToArray(); } }
            public int LayerCount { get { return _decalLayerList.Count; } }
            public int CurrentLayerIndex { get { return _currentLayerIndex; } set { _currentLayerIndex = value; } }
            public DecalLayer CurrentLayer
            {
                get
                {
                    if (_decalLayerList.Count <= 0) return null;
                    if (_currentLayerIndex < 0) return null;
                    if (_currentLayerIndex >= _decalLayerList.Count) return null;

                    return _decalLayerList[_currentLayerIndex];
                }
            }

            /// <summary>
            /// Builds its own material from the shader with the COLOR_PAINT keyword off; the
            /// Material overload uses the given material with its keywords as they are.
            /// </summary>
            public DecalComposition(Shader decalShader)
            {
                _compositionMaterial = new Material(decalShader);
                _compositionMaterial.DisableKeyword("COLOR_PAINT");
            }

            public DecalComposition(Material compositionMaterial)
            {
                _compositionMaterial = compositionMaterial;
            }

            public DecalLayer GetLayer(int layerIndex)
            {
                if (layerIndex < 0) return null;
                if (layerIndex > _decalLayerList.Count - 1) return null;

                return _decalLayerList[layerIndex];
            }

            public void Release()
            {
                _decalLayerList.Clear();
            }

            public void AddLayer(DecalLayer layer)
            {
                _decalLayerList.Add(layer);

                // A newly added layer lands on top and becomes the selection.
                _currentLayerIndex = _decalLayerList.Count - 1;
            }


            public bool MoveLayer(int from, int to)
            {
                if (from < 0) return false;
                if (from >= _decalLayerList.Count) return false;
                if (to < 0) return false;
                if (to >= _decalLayerList.Count) return false;

                // Both indices are checked against the count before removal, so inserting at to
                // stays in range afterwards. Example: [A,B,C] moved 0 to 2 becomes [B,C] and then
                // [B,C,A].
                var tmp = _decalLayerList[from];
                _decalLayerList.RemoveAt(from);
                _decalLayerList.Insert(to, tmp);

                return true;
            }

            public bool UpLayer()
            {
                var from = _currentLayerIndex;

                // The selection moves with the layer. With 5 layers, index 2 becomes 3 and
                // MoveLayer(2,3) swaps them; at index 4 it stays 4 and MoveLayer(4,4) returns true
                // with no change. With no layers the index becomes -1 and the call returns false.
                _currentLayerIndex = Mathf.Min(_currentLayerIndex + 1, _decalLayerList.Count - 1);

                return MoveLayer(from, _currentLayerIndex);
            }

            public bool DownLayer()
            {
                var from = _currentLayerIndex;

                _currentLayerIndex = Mathf.Max(_currentLayerIndex - 1, 0);

                return MoveLayer(from, _currentLayerIndex);
            }

            public bool TopLayer()
            {
                var from = _currentLayerIndex;

                _currentLayerIndex = _decalLayerList.Count - 1;

                return MoveLayer(from, _currentLayerIndex);
            }

            public bool BottomLayer()
            {
                var from = _currentLayerIndex;

                _currentLayerIndex = 0;

                return MoveLayer(from, _currentLayerIndex);
            }

            //复制当前层
            public bool CopyCurrentLayer()
            {
                if (_decalLayerList.Count <= 0) return false;
                if (_currentLayerIndex < 0 || _currentLayerIndex >= _decalLayerList.Count) return false;

                var layer = _decalLayerList[_currentLayerIndex];
                var newLayer = new DecalLayer(layer.DecalInfo.Copy)
                {
                    texture = layer.texture
                };
                // The copy shares the source texture, gets a copied DecalInfo and sits just above
                // the source; the selection stays on the source.
                _decalLayerList.Insert((_currentLayerIndex + 1), newLayer);

                return true;
            }

            //删除当前层
            public bool DeleteCurrentLayer()
            {
                if (_decalLayerList.Count <= 0) return false;
                if (_currentLayerIndex < 0 || _currentLayerIndex >= _decalLayerList.Count) return false;

                _decalLayerList.RemoveAt(_currentLayerIndex);

                // Keeps the index in range after removal: deleting index 2 of 3 selects 1, and
                // deleting the only layer leaves -1.
                _currentLayerIndex = Mathf.Min(_currentLayerIndex, _decalLayerList.Count - 1);

                return true;
            }

            //合成总Rt
            public void Composition(RenderTexture rt)
            {
                if (_decalLayerList == null) return;
                if (!_compositionMaterial) return;

                // Each layer is drawn from rt into this copy and then copied back, so rt
                // accumulates the layers in list order.
                var renderTmp = RenderTexture.GetTemporary(rt.width, rt.height);

                foreach (var layer in _decalLayerList)
                {
                    if (!layer.texture) continue;

                    // xy is the layer position and zw the layer size as a fraction of rt; a
                    // 256-pixel texture at Scale 2 on a 1024 target gives 0.5.
                    var offset = new Vector4(layer.Position.x, layer.Position.y,
                            layer.Scale * layer.texture.width / rt.width,
                            layer.Scale * layer.texture.height / rt.height);

                    _compositionMaterial.SetTexture("_DestTex", layer.texture);
                    _compositionMaterial.SetVector("_UvOffset", offset);
                    _compositionMaterial.SetFloat("_UvAngle", layer.Rotate);
                    var color = layer.Color;
                    // Layer Alpha replaces whatever alpha the layer color carries.
                    color.a = layer.Alpha;
                    _compositionMaterial.SetColor("_Color", color);
                    Graphics.Blit(rt, renderTmp, _compositionMaterial, 0);

                    Graphics.Blit(renderTmp, rt);
                }

                RenderTexture.ReleaseTemporary(renderTmp);
            }
        }
}

/*
 * Drives decal editing for a set of target materials: layers are held in a DecalComposition that
 * shares this class's combine material, textures for new layers are loaded through the asset
 * manager, and pointer hits select layers. Repaint rebuilds the 1024×1024 decal render texture
 * from all layers, can overlay the selected one, and assigns the result to the _Decal property of
 * every registered material. The hit tests measure sizes against that render texture, so they rely
 * on Repaint having created it first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AnimalEditor.Common;

namespace AnimalEditor.Avatar
    {
        class DecalController : IDecalController
        {
            private readonly List<Material> _materialList;
            private readonly IAssetManager _loader;
            private readonly DecalComposition _compostion;
            private Material _combineMaterial;
            /// <summary>
            /// Created by Repaint when at least one layer exists and set to null when there are
            /// none.
            /// </summary>
            private RenderTexture _rt;

            public DecalInfo[] DecalInfos { get { return _compostion.DecalInfos; } }
            public DecalLayer CurrentLayer { get { return _compostion.CurrentLayer; } }


            public DecalController(Shader decalShader, IAssetManager loader)
            {
                _materialList = new List<Material>();
                _loader = loader;

                _combineMaterial = new Material(decalShader);
                _combineMaterial.DisableKeyword("COLOR_PAINT");
                // The composition reuses _combineMaterial, so the layer blits and Repaint's
                // selection overlay write the same _UvOffset and _UvAngle properties.
                _compostion = new DecalComposition(_combineMaterial);
            }

            public void Release()
            {
                // Frees the render texture's GPU storage; materials and layers are only removed
                // from the lists.
                _rt?.Release();

                _materialList.Clear();

                _compostion.Release();
            }

            public void AddMaterial(Material mat)
            {
                _materialList.Add(mat);
            }

            public void AddMaterial(IEnumerable<Material> mats)
            {
                _materialList.AddRange(mats);
            }

            public void ClearMaterial()
            {
                _materialList.Clear();
            }

            public void AddLayer(DecalLayer layer)
            {
                _compostion.AddLayer(layer);
            }

            public void AddLayer(DecalInfo decalInfo, Action<bool> completeCb)
            {
                // The layer is added, and becomes current, before its texture arrives; until then
                // its texture is null and both Composition and SelectLayerByPoint skip it.
                var layer = new DecalLayer(decalInfo);

                AddLayer(layer);

                // Side decals load as TextureSide assets; every other texture type loads as plain
                // Texture.
                var assetType = decalInfo.textureType == TextureType.Side
                            ? AnimalAssetType.TextureSide
                            : AnimalAssetType.Texture;
                _loader.Load(assetType, decalInfo.Guid, (obj) =>
                        {
                            // The loaded asset is either an LodAssetInfo wrapping the texture or a
                            // Texture2D itself; both paths report true, and only a null result
                            // reports false.
                            if (obj == null)
                            {
                                completeCb?.Invoke(false);
                            }
									else if ((obj as LoadAssetInfo).Asset is LodAssetInfo)
									{
										layer.texture = ((obj as LoadAssetInfo).Asset as LodAssetInfo).Object;

										completeCb?.Invoke(true);
									}
                            else
                            {
                                layer.texture = (obj as LoadAssetInfo).Asset as Texture2D;

                                completeCb?.Invoke(true);
                            }
                        }, null);
            }

            public void SelectLayer(int index)
            {
                // Negative indices and those above LayerCount clear the selection with -1, making
                // CurrentLayer null.
                if (index < 0 || index > _compostion.LayerCount)
                {
                    _compostion.CurrentLayerIndex = -1;

                    return;
                }

                _compostion.CurrentLayerIndex = index;
            }

            private bool CircleHitCheck(DecalLayer layer, Vector2 point)
            {
                var offset = layer.Position;

                // Diameter as a fraction of the render texture width, in the same units as
                // Position; a 256-pixel texture at Scale 1 on 1024 gives 0.25, so points within
                // 0.125 of the centre hit.
                var texWidth = layer.Scale * layer.texture.width / _rt.width;

                var dis = Vector2.Distance(offset, point);

                return dis < (texWidth * 0.5f);
            }

            private void RectHitCheck(DecalLayer layer, Vector2 point, out float u, out float v)
            {
                // Makes the point relative to the layer centre, rotates it by Rotate in radians
                // and divides by the layer size, mapping the layer rectangle to 0..1 with its
                // centre at 0.5; a point exactly on Position yields u = v = 0.5.
                point -= layer.Position;

                var texWidth = layer.Scale * layer.texture.width / _rt.width;
                var texHeight = layer.Scale * layer.texture.height / _rt.height;

                var sin = Mathf.Sin(layer.Rotate);
                var cos = Mathf.Cos(layer.Rotate);

                u = (cos * point.x - (sin * point.y)) / texWidth + 0.5f;
                v = ((cos * point.y) + (sin * point.x)) / texHeight + 0.5f;
            }

            private bool RectHitCheck(DecalLayer layer, Vector2 point)
            {
                float u, v;
                RectHitCheck(layer, point, out u, out v);

                return u > 0 && u < 1 && v > 0 && v < 1;
            }

            private bool AlphaHitCheck(DecalLayer layer, Vector2 point)
            {
                float u, v;
                RectHitCheck(layer, point, out u, out v);

                // GetPixelBilinear reads CPU-side pixels, so Alpha-type layers need a readable
                // texture; alpha of 0.5 or below counts as a miss.
                return u > 0 && u < 1 && v > 0 && v < 1
                        && layer.texture.GetPixelBilinear(u, v).a > 0.5f;
            }

            public int SelectLayerByPoint(Vector2 point)
            {
                // Scans from the last layer down, i.e. from the one drawn on top, so the topmost
                // hit wins and becomes the selection; a miss on every layer clears it to -1.
                for (var i = _compostion.LayerCount - 1; i >= 0; --i)
                {
                    if (_compostion.GetLayer(i).texture == null) continue;

                    switch (_compostion.GetLayer(i).DecalInfo.hitType)
                    {
                        case DecalHitType.Rect:
                            if (RectHitCheck(_compostion.GetLayer(i), point))
                            {
                                _compostion.CurrentLayerIndex = i;
                                return i;
                            }
                            break;
                        case DecalHitType.Circle:
                            if (CircleHitCheck(_compostion.GetLayer(i), point))
                            {
                                _compostion.CurrentLayerIndex = i;
                                return i;
                            }
                            break;
                        case DecalHitType.Alpha:
                            if (AlphaHitCheck(_compostion.GetLayer(i), point))
                            {
                                _compostion.CurrentLayerIndex = i;
                                return i;
                            }
                            break;
                    }
                }

                _compostion.CurrentLayerIndex = -1;

                return -1;
            }

            public bool MoveLayer(int from, int to)
            {
                return _compostion.MoveLayer(from, to);
            }

            public bool UpLayer()
            {
                return _compostion.UpLayer();
            }

            public bool DownLayer()
            {
                return _compostion.DownLayer();
            }

            public bool TopLayer()
            {
                return _compostion.TopLayer();
            }

            public bool BottomLayer()
            {
                return _compostion.BottomLayer();
            }

            //复制当前层
            public bool CopyCurrentLayer()
            {
                return _compostion.CopyCurrentLayer();
            }

            //删除当前层
            public bool DeleteCurrentLayer()
            {
                return _compostion.DeleteCurrentLayer();
            }

            public void Repaint(bool showSelected)
            {
                if (!_combineMaterial) return;

                // With no target materials nothing is rebuilt.
                if (_materialList.Count <= 0) return;

                // Unbinds the active target before releasing the old storage; the object itself is
                // kept and re-initialised below.
                if (_rt != null && _rt.IsCreated())
                {
                    RenderTexture.active = null;
                    _rt.Release();
                }

                if (_compostion.LayerCount <= 0)
                {
                    // With no layers every material receives a null _Decal at the end.
                    _rt = null;
                }
                else
                {
                    if (_rt == null)
                    {
                        _rt = new RenderTexture(1024, 1024, 0)
                        {
                            useMipMap = true,
                            autoGenerateMips = true
                        };
                    }

                    _rt.InitRt();

                    // Allocated here but only used by the selection overlay below.
                    var renderTmp = RenderTexture.GetTemporary(_rt.width, _rt.height);
                    _compostion.Composition(_rt);

                    var layer = CurrentLayer;

                    if (showSelected && layer != null && layer.texture != null)
                    {
                        _combineMaterial.SetVector("_UvOffset",
                                new Vector4(CurrentLayer.Position.x, CurrentLayer.Position.y, CurrentLayer.Scale * CurrentLayer.texture.width / _rt.width,
                                CurrentLayer.Scale * CurrentLayer.texture.height / _rt.height));

                        _combineMaterial.SetFloat("_UvAngle", CurrentLayer.Rotate);
                        Graphics.Blit(_rt, renderTmp);
                        // Copies the composite out and redraws it through pass 1 of the combine
                        // material, placed with the current layer's offset and angle, to mark the
                        // selection.
                        Graphics.Blit(renderTmp, _rt, _combineMaterial, 1);
                    }

                    RenderTexture.ReleaseTemporary(renderTmp);
                }

                foreach (var mat in _materialList)
                {
                    mat.SetTexture("_Decal", _rt);
                }
            }
        }
    }

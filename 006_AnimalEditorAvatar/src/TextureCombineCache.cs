/*
 * Layers textures onto a source image through a material built from the "Hidden/Combine" shader,
 * using two temporary render textures of the source size. Each Combine renders _rt0 through the
 * material into _rt1. Unless dontSave is set, it then copies _rt1 back into _rt0, so the next
 * layer builds on the result. With dontSave, _rt1 holds a preview while _rt0 keeps the last
 * committed state. Results are read from _rt1.
 */
using UnityEngine;
namespace AnimalEditor.Avatar
{
    class TextureCombineCache : System.IDisposable
    {
        private Texture _sourceTex;
        private RenderTexture _rt0;
        private RenderTexture _rt1;
        private Material _matNormal;
        private Color _color;
        private bool _colored;
        public TextureCombineCache(Texture tex)
        {
            if(tex == null)
            {
                Debug.LogError("背景图为空! ");
            }
            _sourceTex =  tex;
            _rt0 = RenderTexture.GetTemporary(_sourceTex.width, _sourceTex.height);
            _rt1 = RenderTexture.GetTemporary(_sourceTex.width, _sourceTex.height);
            Reset();

            var shader = Shader.Find("Hidden/Combine");
            // Without the shader, _matNormal stays null and Combine and the COLOR_PAINT toggling
            // do nothing. _color then keeps its default of transparent black.
            if (!shader)
            {
                Debug.LogError("没有找到Hidden/Combine");
            }
            else
            {
                _matNormal = new Material(shader);
                _color = Color.white;
            }
        }

        public void Reset()
        {
            if(_sourceTex == null)
            {
                return;
            }
            // Throws away every committed layer and restores both textures to the source.
            Graphics.Blit(_sourceTex, _rt0);
            Graphics.Blit(_sourceTex, _rt1);
        }
        public Color Color { set { _color = value; } }
        public bool IsColored
        {
            get { return _colored; }
            set
            {
                _colored = value;
                // The flag is stored even when there is no material, but it is not pushed to the
                // material later.
                if (!_matNormal) return;
                if (_colored)
                {
                    _matNormal.EnableKeyword("COLOR_PAINT");
                }
                else
                {
                    _matNormal.DisableKeyword("COLOR_PAINT");
                }
            }
        }
        public void Combine(Texture tex, bool dontSave = false)
        {
            if (!_matNormal) return;
            _matNormal.DisableKeyword("DECAL");
            _matNormal.SetTexture("_DestTex", tex);
            _matNormal.SetColor("_Color", _color);
            Graphics.Blit(_rt0, _rt1, _matNormal);
            if (dontSave) return;
            Graphics.Blit(_rt1, _rt0);
        }
        public void Combine(TextureCombineInfo decalInfo, bool dontSave = false)
        {
            if (!_matNormal) return;
            // Unlike the plain overload, the decal variant also passes the UV offset and angle
            // from decalInfo.
            _matNormal.EnableKeyword("DECAL");
            _matNormal.SetTexture("_DestTex", decalInfo.texture);
            _matNormal.SetColor("_Color", _color);
            _matNormal.SetVector("_UvOffset", decalInfo.offset);
            _matNormal.SetFloat("_UvAngle", decalInfo.angle);
            Graphics.Blit(_rt0, _rt1, _matNormal);
            if (dontSave) return;
            Graphics.Blit(_rt1, _rt0);
        }

        public RenderTexture CacheRt { get { return _rt1; } }

        public RenderTexture ToRt()
        {
            // Returns a new, non-temporary texture that the caller owns and must release.
            RenderTexture rt = new RenderTexture(_rt1.width, _rt1.height,0);
            Graphics.Blit(_rt1, rt);
            return rt;
        }

        public Texture2D ToTexture2D()
        {
            RenderTexture.active = _rt1;
            var tex = new Texture2D(_rt1.width, _rt1.height);
            tex.ReadPixels(new Rect(0,0,_rt1.width, _rt1.height),0,0);
            tex.Apply();
            // Active is reset to null rather than to whatever was active before the call.
            RenderTexture.active = null;
            return tex;
        }

        public void Dispose()
        {
            // Textures returned by ToRt and ToTexture2D are not released here.
            RenderTexture.ReleaseTemporary(_rt0);
            RenderTexture.ReleaseTemporary(_rt1);
            if (_matNormal) UnityEngine.Object.Destroy(_matNormal);
        }
    }
}

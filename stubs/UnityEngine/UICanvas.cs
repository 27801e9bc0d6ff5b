// Part of the Unity engine stand-in: the UI-side engine types (Canvas, CanvasGroup, CanvasRenderer, Font, text settings,
// UIVertex, RectOffset) and Material/Shader as property bags. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    [Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    /// <summary>A root canvas (not world space) is sized to the screen and placed so that its world space is screen pixels.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed partial class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] bool m_PixelPerfect;
        [SerializeField] float m_PlaneDistance = 100f;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; FitScreen(); } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public bool overridePixelPerfect { get; set; }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; FitScreen(); } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; }
        public int targetDisplay { get; set; }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
        public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        public int renderOrder { get { return m_SortingOrder; } }
        public static void ForceUpdateCanvases() { UI.LayoutRebuilder.RebuildAll(); }
        /// <summary>
        /// Handlers are dropped and never called. Unity raises this event before canvases render,
        /// so code that waits on it never runs in this stub.
        /// </summary>
        public static event Action willRenderCanvases { add { } remove { } }

        void Awake() { FitScreen(); }
        void OnEnable() { FitScreen(); }
        /// <summary>Root screen-space canvas: size = screen / scaleFactor, world space = screen pixels.</summary>
        internal void FitScreen()
        {
            var rt = transform as RectTransform;
            // A ScreenSpaceCamera canvas is fitted the same way as an overlay one, with world
            // units as screen pixels. When worldCamera is set, Unity instead places such a canvas
            // planeDistance in front of that camera.
            if (rt == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            float s = m_ScaleFactor > 0 ? m_ScaleFactor : 1f;
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.zero; rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            rt.localScale = new Vector3(s, s, s);
            rt.anchoredPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            rt.localRotation = Quaternion.identity;
        }
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;
        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }

        /// <summary>Do the enabled groups from go upwards (until one ignores its parents) allow this?</summary>
        internal static bool Allows(GameObject go, Func<CanvasGroup, bool> test)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!test(g)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }

    /// <summary>Holds the colour/alpha a graphic is drawn with (cross fades apply at once).</summary>
    public sealed partial class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        float m_Alpha = 1f;
        public bool cull { get; set; }
        /// <summary>
        /// Always false here. Unity reports true after changes that invalidate the renderer's
        /// generated geometry.
        /// </summary>
        public bool hasMoved { get { return false; } }
        public int materialCount { get; set; }
        public int absoluteDepth { get { return -1; } }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
        /// <summary>
        /// Clear, SetTexture and the clipping calls keep nothing, so no rect clipping ever applies.
        /// Unity's renderer holds the mesh, texture and clip rect these calls set.
        /// </summary>
        public void Clear() { }
        public void SetTexture(Texture texture) { }
        public void EnableRectClipping(Rect rect) { }
        public void DisableRectClipping() { }
    }

    public partial struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
        public int glyphWidth { get; set; }
        public int glyphHeight { get; set; }
        public int minX { get; set; }
        public int maxX { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
    }

    /// <summary>A font by name; glyph metrics are estimated (half the size for Latin, the full size for CJK and other wide characters).</summary>
    public sealed partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public string[] fontNames { get; set; }
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; }
        public int ascent { get { return fontSize; } }
        public int lineHeight { get { return Mathf.CeilToInt(fontSize * 1.15f); } }
        public CharacterInfo[] characterInfo { get; set; }
        public static event Action<Font> textureRebuilt { add { } remove { } }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size, fontNames = new[] { fontname } }; }
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) { return new Font(fontnames.FirstOrDefault() ?? "Arial") { fontSize = size, fontNames = fontnames }; }
        public static string[] GetOSInstalledFontNames() { return new[] { "Arial" }; }
        /// <summary>
        /// Every character counts as present, and requesting characters into the texture does
        /// nothing, because metrics here are estimated. Unity answers from the font's own glyphs.
        /// </summary>
        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 0, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
        /// <summary>
        /// Always returns true with estimated metrics. Unity returns false for a character not yet
        /// requested into the font texture. Example: 'A' at size 20 gives advance RoundToInt(20 *
        /// 0.55) = 11 and a glyph 11 wide and 20 high.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size > 0 ? size : (fontSize > 0 ? fontSize : 14);
            int adv = Mathf.RoundToInt(TextGenerator.CharWidth(ch, s));
            info = new CharacterInfo { index = ch, size = s, style = style, advance = adv, glyphWidth = adv, glyphHeight = s, maxX = adv, maxY = s };
            return true;
        }
    }

    public partial struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }
    public partial struct UILineInfo { public int startCharIdx; public int height; public float topY; public float leading; }
    public partial struct UICharInfo { public Vector2 cursorPos; public float charWidth; }

    /// <summary>Lays text out in lines with estimated glyph widths (no font rasterizing here).</summary>
    public sealed partial class TextGenerator : IDisposable
    {
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
        readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
        Rect m_Extents;
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }
        public void Dispose() { }

        internal static float CharWidth(char c, int size)
        {
            if (c == '\n' || c == '\r') return 0f;
            if (c >= 0x2E80 || (c >= 0x1100 && c <= 0x11FF)) return size;
            if (c == ' ') return size * 0.28f;
            return size * 0.55f;
        }
        static string Plain(string text, bool rich)
        {
            if (!rich || string.IsNullOrEmpty(text)) return text ?? "";
            return System.Text.RegularExpressions.Regex.Replace(text, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
        }

        public int lineCount { get { return m_Lines.Count; } }
        public int characterCount { get { return m_Chars.Count; } }
        public int characterCountVisible { get { return m_Chars.Count; } }
        public IList<UILineInfo> lines { get { return m_Lines; } }
        public IList<UICharInfo> characters { get { return m_Chars; } }
        public Rect rectExtents { get { return m_Extents; } }
        public int fontSizeUsedForBestFit { get; private set; }
        public UILineInfo[] GetLinesArray() { return m_Lines.ToArray(); }
        public UICharInfo[] GetCharactersArray() { return m_Chars.ToArray(); }
        public void GetLines(List<UILineInfo> lines) { lines.Clear(); lines.AddRange(m_Lines); }
        public void GetCharacters(List<UICharInfo> characters) { characters.Clear(); characters.AddRange(m_Chars); }
        public void Invalidate() { m_Lines.Clear(); m_Chars.Clear(); }

        public bool Populate(string str, TextGenerationSettings settings) { return PopulateWithErrors(str, settings, null); }
        /// <summary>
        /// Best fit, textAnchor, pivot and verticalOverflow are ignored. Lines always start at x 0
        /// and go down from y 0, nothing is truncated, the best-fit size is the given size, and the
        /// call always returns true. Unity aligns lines to the anchor, drops lines past the extents
        /// when truncating, and shrinks text for best fit.
        /// </summary>
        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context)
        {
            m_Lines.Clear(); m_Chars.Clear();
            int size = settings.fontSize > 0 ? settings.fontSize : 14;
            fontSizeUsedForBestFit = size;
            float lineHeight = size * 1.15f * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f);
            float maxWidth = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0 ? settings.generationExtents.x : float.MaxValue;
            string text = Plain(str, settings.richText);
            float x = 0, y = 0, widest = 0;
            m_Lines.Add(new UILineInfo { startCharIdx = 0, height = (int)lineHeight, topY = 0 });
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                float w = CharWidth(c, size);
                if (c == '\n' || (x + w > maxWidth && x > 0))
                {
                    widest = Math.Max(widest, x);
                    x = 0; y -= lineHeight;
                    m_Lines.Add(new UILineInfo { startCharIdx = c == '\n' ? i + 1 : i, height = (int)lineHeight, topY = y });
                    if (c == '\n') { m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = 0 }); continue; }
                }
                m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = w });
                x += w;
            }
            widest = Math.Max(widest, x);
            m_Extents = new Rect(0, y - lineHeight, widest, -y + lineHeight);
            return true;
        }
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            Populate(str, settings);
            return m_Extents.width;
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return string.IsNullOrEmpty(str) ? 0f : m_Extents.height;
        }
    }

    public partial struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;
        public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1, 0, 0, -1), color = new Color32(255, 255, 255, 255) };
    }

    [Serializable]
    public partial class RectOffset
    {
        [SerializeField] int m_Left, m_Right, m_Top, m_Bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }
        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }
        public Rect Add(Rect rect) { return new Rect(rect.x - left, rect.y - bottom, rect.width + horizontal, rect.height + vertical); }
        public Rect Remove(Rect rect) { return new Rect(rect.x + left, rect.y + bottom, rect.width - horizontal, rect.height - vertical); }
        public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom); }
    }

    /// <summary>A shader by name: no compiling here.</summary>
    public sealed partial class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();
        static readonly HashSet<string> s_Keywords = new HashSet<string>();
        /// <summary>
        /// Any non-empty name gives a shader, made on first request and then reused. Unity returns
        /// null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            lock (s_Ids) { int id; if (!s_Ids.TryGetValue(name, out id)) s_Ids[name] = id = s_Ids.Count + 1; return id; }
        }
        /// <summary>
        /// Every shader reports itself as supported with queue 2000 whatever its name. Unity takes
        /// both values from the shader itself.
        /// </summary>
        public bool isSupported { get { return true; } }
        public int renderQueue { get { return 2000; } }
        public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return s_Keywords.Contains(keyword); }
        public static void SetGlobalFloat(string name, float value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { s_Globals[nameID] = value; }
        public static void SetGlobalColor(string name, Color value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(string name, Texture value) { s_Globals[PropertyToID(name)] = value; }
        public static float GetGlobalFloat(string name) { object v; return s_Globals.TryGetValue(PropertyToID(name), out v) && v is float ? (float)v : 0f; }
    }

    /// <summary>A material keeps its shader and named properties.</summary>
    public partial class Material : Object
    {
        readonly Dictionary<int, object> m_Props = new Dictionary<int, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var p in source.m_Props) m_Props[p.Key] = p.Value;
            foreach (var k in source.m_Keywords) m_Keywords.Add(k);
        }
        public Material(string contents) { name = contents; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public string[] shaderKeywords { get { return m_Keywords.ToArray(); } set { m_Keywords.Clear(); foreach (var k in value) m_Keywords.Add(k); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public int passCount { get { return 1; } }

        T Get<T>(int id, T def) { object v; return m_Props.TryGetValue(id, out v) && v is T ? (T)v : def; }
        /// <summary>
        /// Always true. Unity reports whether the material's shader declares the property, so
        /// checks that guard Set calls never skip anything here.
        /// </summary>
        public bool HasProperty(string name) { return true; }
        public bool HasProperty(int nameID) { return true; }
        public void SetFloat(string name, float value) { m_Props[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Props[nameID] = value; }
        public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
        public float GetFloat(int nameID) { return Get(nameID, 0f); }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetColor(string name, Color value) { m_Props[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Props[nameID] = value; }
        public Color GetColor(string name) { return Get(Shader.PropertyToID(name), Color.white); }
        public Color GetColor(int nameID) { return Get(nameID, Color.white); }
        public void SetVector(string name, Vector4 value) { m_Props[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Props[nameID] = value; }
        public Vector4 GetVector(string name) { return Get(Shader.PropertyToID(name), Vector4.zero); }
        public Vector4 GetVector(int nameID) { return Get(nameID, Vector4.zero); }
        public void SetTexture(string name, Texture value) { m_Props[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Props[nameID] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }
        public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }
        public void SetMatrix(string name, Matrix4x4 value) { m_Props[Shader.PropertyToID(name)] = value; }
        public Matrix4x4 GetMatrix(string name) { return Get(Shader.PropertyToID(name), Matrix4x4.identity); }
        public void SetFloatArray(string name, float[] values) { m_Props[Shader.PropertyToID(name)] = values; }
        /// <summary>
        /// Offset and scale are stored under their own keys, so GetVector(name + "_ST") doesn't see
        /// them. In Unity both live in that one _ST vector.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) { m_Props[Shader.PropertyToID(name + "_ST_Offset")] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(Shader.PropertyToID(name + "_ST_Offset"), Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_Props[Shader.PropertyToID(name + "_ST_Scale")] = value; }
        public Vector2 GetTextureScale(string name) { return Get(Shader.PropertyToID(name + "_ST_Scale"), Vector2.one); }
        public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var p in mat.m_Props) m_Props[p.Key] = p.Value; }
        public bool SetPass(int pass) { return true; }
        internal override Object CloneData() { return new Material(this); }
    }
}

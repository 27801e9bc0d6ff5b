/*
 * A uGUI graphic that lays out tagged rich text through a pooled TextPopulator and hands the
 * resulting vertices to a child TextDisplay instead of filling its own mesh. Property setters mark
 * vertices and layout dirty only when a value actually changes. OnPopulateMesh clears the canvas
 * mesh, repopulates from GetGenerationSettings and sets DisplayDirty, which the next LateUpdate
 * consumes to push vertices to the display. Init builds the font manager, tag parser and tag
 * marker once from a NativeFactory. Before each settings build, the parser's defaults are reset
 * from this text's colour, font, size and style. A second populator answers layout size queries;
 * both come from a static pool shared by every instance and are returned on destroy.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RichText.Common;
using RichText.Core;
using RichText.Core.Config;
using RichText.Core.Display;
using RichText.Core.Fnt;
using RichText.Core.Generator;
using RichText.Core.Marker;
using RichText.Core.Metadata;
using RichText.Core.Rendering;
using RichText.Core.Solution;
using RichText.Core.Solution.Native;
using RichText.Core.Tags;
using RichText.Core.Tags.HyperlinkTag;
using RichText.Core.Tags.OutlineTag;
using RichText.Core.Tags.PlaceHolderTag;
using UnityEngine;
using UnityEngine.UI;
// The outline of the editor data below is the outline tag's, not uGUI's Outline effect.
using Outline = RichText.Core.Tags.OutlineTag.Outline;

namespace RichText.Core
{
    public class RichText : MaskableGraphic, IRichText, ITagMarkerble, ILayoutElement
    {
        [SerializeField] private TpcMode _tpcMode = TpcMode.China;
        [TextArea(4, 10)] [SerializeField] private string _text = string.Empty;
        [SerializeField] private string _font = "Arial";
        [SerializeField] private int _size = 14;
        [SerializeField] private TextAnchor _alignment = TextAnchor.UpperLeft;
        [SerializeField] private HorizontalWrapMode _horizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode _verticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float _lineSpacing = 1f;
        [SerializeField] private float _charSpacing;
        [SerializeField] private FontStyle _fontStyle = FontStyle.Normal;
        [SerializeField] private bool _supportRichText = true;
        [SerializeField] private bool _clip;
        [SerializeField] private Vector2 _contentOffset;
        [SerializeField] private List<FontItem> _fontItems = new List<FontItem>();
        public bool debug;
        private IFontManager _fontManager;
        private ITagParser _tagParser;
        private ITagMarker _tagMarker;
        /// <summary>
        /// Two populators from the shared pool: _textCache receives full vertex builds for display,
        /// PlainText and debug drawing, while _textCacheForLayout serves preferred-size queries,
        /// which build with populateVertex false.
        /// </summary>
        private TextPopulator _textCache;
        private TextPopulator _textCacheForLayout;
        private RichTextDebug _richTextDebug;

        private TextDisplay _display;

        [NonSerialized] private IRichTextFactory _richTextFactory;
        private bool _isFontTextureChanged;
        /// <summary>
        /// Static, so every RichText takes populators from one pool, built on first use.
        /// </summary>
        private static TextPopulatorPool _textPopulatorPool;

        /// <summary>
        /// A font whose characterInfo holds exactly as many entries as this string, three, is
        /// treated by IsFontReady as not yet ready; FixBrokenWord requests these characters at size
        /// 512.
        /// </summary>
        private const string FontInitCharacters = "ABC";
        private const int FontInitSize = 512;

        /// <summary>
        /// Set by OnPopulateMesh and cleared by DisplayContent, so vertices reach the display once
        /// per rebuild.
        /// </summary>
        public bool DisplayDirty { get; private set; }
        /// <summary>
        /// Copied into every generation settings object, which is how a listener such as
        /// EmojiInRichText reaches the populator.
        /// </summary>
        public IVirtualCharsNotify VirtualCharsNotify { get; set; }
        
        public TpcMode TpcMode
        {
            get => _tpcMode;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _tpcMode, value);
        }

        public virtual string Text
        {
            get => _text;
            set
            {
                // Null and empty both store string.Empty, and a change from one to the other does
                // not dirty anything.
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(_text))
                        return;
                    _text = string.Empty;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
                else if (_text != value)
                {
                    _text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }

        /// <summary>
        /// Runs a full rendering populate on the render populator, then rebuilds the text from each
        /// laid-out character's idx, dropping any whose idx falls outside Text; the static Sb is
        /// cleared before reuse.
        /// </summary>
        public string PlainText
        {
            get
            {
                var setting = GetGenerationSettings(true);
                CachedTextPopulator.Populate(Text, ref setting);
                Sb.Length = 0;
                for (int i = 0; i < CachedTextPopulator.Characters.Count; i++)
                {
                    var character = CachedTextPopulator.Characters[i];
                    if (character.idx >= 0 && character.idx < Text.Length)
                        Sb.Append(Text[character.idx]);
                }

                return Sb.ToString();
            }
        }

        // style
        public string Font
        {
            get => _font;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _font, value);
        }

        public int Size
        {
            get => _size;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _size, value);
        }

        public TextAnchor Alignment
        {
            get => _alignment;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _alignment, value);
        }

        public HorizontalWrapMode HorizontalOverflow
        {
            get => _horizontalOverflow;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _horizontalOverflow, value);
        }

        public VerticalWrapMode VerticalOverflow
        {
            get => _verticalOverflow;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _verticalOverflow, value);
        }

        public float CharSpacing
        {
            get => _charSpacing;
            set
            {
                // Negative values clamp to zero, so -3 is stored as 0; the helper then dirties
                // only if the clamped value differs from the current one.
                value = Mathf.Max(0f, value);
                SetPropertyAndMarkVerticlesLayoutDirty(ref _charSpacing, value);
            }
        }

        public float LineSpacing
        {
            get => _lineSpacing;
            set
            {
                value = Mathf.Max(0f, value);
                SetPropertyAndMarkVerticlesLayoutDirty(ref _lineSpacing, value);
            }
        }

        public FontStyle FntStyle
        {
            get => FontStyle;
            set => FontStyle = value;
        }

        public FontStyle FontStyle
        {
            get => _fontStyle;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _fontStyle, value);
        }

        public string[] AllFonts => FontManager.GetAllFont();

        public bool SupportRichText
        {
            get => _supportRichText;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _supportRichText, value);
        }

        public bool Clip
        {
            get => _clip;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _clip, value);
        }

        public Vector2 ContentOffset
        {
            get => _contentOffset;
            set => SetPropertyAndMarkVerticlesLayoutDirty(ref _contentOffset, value);
        }

        /// <summary>
        /// Canvas scale factor, or 1 without a canvas; layout sizes and debug gizmos divide
        /// populator output by it.
        /// </summary>
        public float PixelsPerUnit
        {
            get
            {
                Canvas localCanvas = canvas;
                return !localCanvas ? 1.0f : localCanvas.scaleFactor;
            }
        }

        /// <summary>
        /// Calls Init so the manager exists even before the first mesh build.
        /// </summary>
        public IFontManager FontManager
        {
            get
            {
                Init();
                return _fontManager;
            }
        }

        public ITagMarker TagMarker
        {
            get
            {
                Init();
                return _tagMarker;
            }
        }

        /// <summary>
        /// Taken lazily from the static pool and handed back by ClaimTextPopulator on destroy.
        /// </summary>
        public TextPopulator CachedTextPopulator => _textCache ?? (_textCache = CreateTextPopulator());

        public TextPopulator CachedTextPopulatorForLayout => _textCacheForLayout ?? (_textCacheForLayout = CreateTextPopulator());

        /// <summary>
        /// Checks the field only, so unlike Display it never searches for or creates the child.
        /// </summary>
        internal bool IsDisplayBorn => _display != null;

        /// <summary>
        /// Resolves the display from the cached field, then from an existing TextDisplay further
        /// down the hierarchy, then by creating one and parenting it here with its local transform
        /// values kept.
        /// </summary>
        internal TextDisplay Display
        {
            get
            {
                if (_display != null) return _display;
                _display = GetComponentInChildren<TextDisplay>();
                if (_display != null) return _display;
                _display = TextDisplay.Create();
                _display.transform.SetParent(transform, false);
                return _display;
            }
        }

        private ITagParser TagParser
        {
            get
            {
                Init();
                return _tagParser;
            }
        }

        private static TextPopulatorPool TextPopulatorPool
        {
            get
            {
                // The pool is seeded from NativeFactory's static font manager and tag parser, not
                // from the per-instance objects that Init creates.
                if (_textPopulatorPool == null)
                    _textPopulatorPool = new TextPopulatorPool(NativeFactory.GetFontManager(), NativeFactory.GetTagParser(), null, null);
                return _textPopulatorPool;
            }
        }
        protected override void OnEnable()
        {
            // Reading Display here creates the child on first enable if none exists.
            Display.enabled = true;
            UseCustomFonts();
            // Subscribed on enable and removed on disable, so a disabled text does not react to
            // font atlas rebuilds.
            UnityEngine.Font.textureRebuilt += OnFontRebuilt;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            Display.enabled = false;
            UnityEngine.Font.textureRebuilt -= OnFontRebuilt;
            base.OnDisable();
        }
        
        protected override void OnDestroy()
        {
            ClaimTextPopulator();
            base.OnDestroy();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // The graphic's own mesh stays empty; the visible geometry is built by the child
            // TextDisplay from the populator's Verts in LateUpdate.
            vh.Clear();
            var setting = GetGenerationSettings(true);
            CachedTextPopulator.Populate(Text, ref setting);
            DisplayDirty = true;
        }

        protected void LateUpdate()
        {
            // After a font texture change, this frame only re-dirties everything; displaying waits
            // for the next frame, when the repopulated vertices use the new atlas.
            if (_isFontTextureChanged)
            {
                _isFontTextureChanged = false;
                SetAllDirty();
            }
            else DisplayContent();
            ToggleDebug();
        }
        private void Init()
        {
            // Runs once; the order matters because the tag parser is built on the font manager,
            // and the marker on the parser and this text.
            if (_richTextFactory != null) return;
            _richTextFactory = new NativeFactory();
            _fontManager = _richTextFactory.CreateFontManager();
            _tagParser = _richTextFactory.CreateTagCenter(_fontManager);
            _tagMarker = _richTextFactory.CreateTagMarker(_tagParser, this);
        }

        internal TextPopulator CreateTextPopulator()
        {
            return TextPopulatorPool.Get();
        }
        
        private void ClaimTextPopulator()
        {
            if (_textCache != null)
            {
                TextPopulatorPool.Release(_textCache);
                _textCache = null;
            }

            if (_textCacheForLayout != null)
            {
                TextPopulatorPool.Release(_textCacheForLayout);
                _textCacheForLayout = null;
            }
        }

        internal Material GetMaterial(Material mat)
        {
            // Before a display exists, the material is returned as is, which avoids creating the
            // child through the Display getter.
            if (!IsDisplayBorn) return mat;

            var pm = Display.PuppetRoot.GetComponent<PuppetManager>();

            return pm.GetModifiedMaterial(mat);
        }

        internal void UseCustomFonts()
        {}

        internal void RemoveCustomFonts()
        { }

        private void DisplayContent()
        {
            if (!DisplayDirty) return;
            DisplayDirty = false;
            Display.Clip = Clip;
            // Keeps the display as the first child, so later siblings, such as positioned emoji
            // rects, draw over the text.
            Display.rectTransform.SetAsFirstSibling();
            AssignPositioning();
            Display.Display(CachedTextPopulator.Verts, PixelsPerUnit);
        }

        /// <summary>
        /// Uses the field directly, which is set because DisplayContent reads Display first; the
        /// display stretches over this rect with zero offsets and shares its pivot.
        /// </summary>
        private void AssignPositioning()
        {
            _display.rectTransform.anchorMin = Vector2.zero;
            _display.rectTransform.anchorMax = Vector2.one;
            _display.rectTransform.offsetMin = Vector2.zero;
            _display.rectTransform.offsetMax = Vector2.zero;
            _display.rectTransform.pivot = rectTransform.pivot;
        }

        /// <summary>
        /// Adds RichTextDebug once when debug is on, and only disables it when debug is off, never
        /// removing it.
        /// </summary>
        private void ToggleDebug()
        {
            if (debug)
            {
                if (_richTextDebug == null)
                    _richTextDebug = gameObject.GetComponent<RichTextDebug>();
                if (_richTextDebug == null)
                    _richTextDebug = gameObject.AddComponent<RichTextDebug>();
                _richTextDebug.enabled = true;
            }
            else
            {
                if (_richTextDebug != null)
                    _richTextDebug.enabled = false;
            }
        }

        private void OnFontRebuilt(UnityEngine.Font obj)
        {
            if (!IsFontReady(obj))
                return;
            FontTextureChanged();
        }

        /// <summary>
        /// Asks the font to put "ABC" into its atlas at size 512; a null font is ignored.
        /// </summary>
        public static void FixBrokenWord(UnityEngine.Font font)
        {
            if (font == null) return;
            font.RequestCharactersInTexture(FontInitCharacters, FontInitSize);
        }


        private static bool IsFontReady(UnityEngine.Font obj)
        {
            if (obj == null) return false;

            // A font lacking '_' has '_' requested and is reported not ready, so a later rebuild
            // can report it ready.
            if (!obj.HasCharacter('_'))
            {
                obj.RequestCharactersInTexture("_");
                return false;
            }

            // Empty character info, or exactly three entries as after FixBrokenWord's request,
            // counts as not ready.
            if (obj.characterInfo.Length == 0 || obj.characterInfo.Length == FontInitCharacters.Length)
                return false;

            return true;
        }

        private void FontTextureChanged()
        {
            if (!IsActive())
                return;

            // Inside a canvas rebuild the geometry is updated at once, since marking dirty then
            // would not join the rebuild already running; outside a rebuild, everything is marked
            // dirty.
            if (CanvasUpdateRegistry.IsRebuildingGraphics() || CanvasUpdateRegistry.IsRebuildingLayout())
                UpdateGeometry();
            else
                SetAllDirty();
            // Set in both cases, so the next LateUpdate dirties again instead of displaying.
            _isFontTextureChanged = true;
        }

        [ContextMenu("SetAllDirty")]
        public void Txt()
        {
            SetAllDirty();
        }

        /// <summary>
        /// SetProperty returns false when the value is unchanged, which skips both dirty calls.
        /// </summary>
        private void SetPropertyAndMarkVerticlesLayoutDirty<T>(ref T currentValue, T newValue)
        {
            if (!SetPropertyUtility.SetProperty(ref currentValue, newValue))
                return;
            SetVerticesDirty();
            SetLayoutDirty();
        }

        /// <summary>
        /// Has side effects: it initialises the factory objects and resets the tag parser's
        /// defaults from this text's style before building settings; populateVertex is true for
        /// rendering and false for layout queries.
        /// </summary>
        public TextPopulatorSettings GetGenerationSettings(bool populateVertex)
        {
            Init();
            //Reset default value of tag parser
            SetTagDefValue();
            var rpl = _richTextFactory.GetRpl(TpcMode);
            // GenerationExtents is the rect size in local units, while ScaleFactor carries the
            // canvas scale separately.
            var rect = rectTransform.rect;

            var setting = new TextPopulatorSettings
            {
                TpcMode = TpcMode,
                GenerationExtents = rect.size,
                TextAnchor = Alignment,
                HorizontalOverflow = HorizontalOverflow,
                VerticalOverflow = VerticalOverflow,
                ScaleFactor = PixelsPerUnit,
                Size = Size,
                Pivot = rectTransform.pivot,
                CharSpacing = CharSpacing,
                LineSpacing = LineSpacing,
                PopulateVertex = populateVertex,
                SupportRichText = SupportRichText,
                Clip = Clip,
                ContentOffset = ContentOffset,
                VirtualCharsNotify = VirtualCharsNotify
            };

            return setting;
        }

        /// <summary>
        /// Resets the parser, gives it the shared Meta, then overwrites that same shared object
        /// with colour, font, size and style and registers it as the tag defaults.
        /// </summary>
        private void SetTagDefValue()
        {
            TagParser.Reset();
            var defMeta = Meta.SharedMeta;
            TagParser.UpdateMeta(defMeta);
            defMeta.Col = color;
            defMeta.FontName = Font;
            defMeta.Size = Size;
            // Bold is true for Bold and BoldAndItalic, Italic for Italic and BoldAndItalic; Normal
            // clears both.
            defMeta.Bold = FontStyle == FontStyle.BoldAndItalic || FontStyle == FontStyle.Bold;
            defMeta.Italic = FontStyle == FontStyle.BoldAndItalic || FontStyle == FontStyle.Italic;
            TagParser.UpdateTagDefValue(defMeta);
        }

        #region ILayoutElement

        // LayoutElement
        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }

        public float minWidth => 0f;

        /// <summary>
        /// Measured on the layout populator without vertices and divided by the scale factor, so
        /// 240 from the populator at scale 2 gives 120.
        /// </summary>
        public float preferredWidth
        {
            get
            {
                var generateSettings = GetGenerationSettings(false);
                return CachedTextPopulatorForLayout.GetPreferredWidth(Text, ref generateSettings) / PixelsPerUnit;
            }
        }

        /// <summary>
        /// -1 means no flexible size is requested.
        /// </summary>
        public float flexibleWidth => -1f;

        public float minHeight => 0f;

        public float preferredHeight
        {
            get
            {
                var settings = GetGenerationSettings(false);
                return CachedTextPopulatorForLayout.GetPreferredHeight(Text, ref settings) / PixelsPerUnit;
            }
        }

        public float flexibleHeight => -1f;

        /// <summary>
        /// Priority 1 makes these values win over layout elements with lower priority on the same
        /// object.
        /// </summary>
        public int layoutPriority => 1;

        #endregion

        /// <summary>
        /// Serialized editor state with defaults; no runtime code in this class reads these fields.
        /// </summary>
        [SerializeField] internal string EditorDataFont = string.Empty;
        [SerializeField] internal int EditorDataSize = 14;
        [SerializeField] internal Color EditorDataColor = Color.black;
        [SerializeField] internal Color EditorDataBgColor = Color.black;
        [SerializeField] internal Outline EditorDataOutline = new Outline {Border = 1, Color = Color.cyan};
        [SerializeField] internal Placeholder EditorDataPlaceholder = new Placeholder {Valid = true, Data = string.Empty};
        [SerializeField] internal string EditorDataHyperlink = "www.google.com";
        [SerializeField] internal bool EditorDataInputBoxFoldout;
        [SerializeField] internal bool EditorDataFontSettingFoldout;
        [SerializeField] internal bool EditorDataCharFoldout;
        [SerializeField] internal bool EditorDataParagraphFoldout;

        /// <summary>
        /// Shared by all instances and cleared before each use in PlainText.
        /// </summary>
        private static readonly StringBuilder Sb = new StringBuilder(2048);
    }
}

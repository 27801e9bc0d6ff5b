/*
 * Exposes the RichText component on the same GameObject as a control. Its text, font, colour,
 * size, alignment, spacing and overflow properties read and write straight through to that
 * component. Range methods take start and end character indices and forward them to the matching
 * tag marker. The layout queries near the end repopulate the text before measuring, while the
 * position lookups use the cached layout as it stands. A static flag makes the first control to
 * wake fill the shared font manager with the external font aliases. A RichTextUrlTrigger on the
 * same object turns presses on hyperlinked characters into OnUrlClicked.
 */
using System;
using Common._3dpControl;
using Newtonsoft.Json;
using RichText.Core;
using RichText.Core.Fnt;
using RichText.Core.Generator;
using RichText.Core.Solution.Native;
using RichText.Core.Tags;
using RichText.Core.Tags.BgColorTag;
using RichText.Core.Tags.BoldTag;
using RichText.Core.Tags.FontColorTag;
using RichText.Core.Tags.FontNameTag;
using RichText.Core.Tags.FontSizeTag;
using RichText.Core.Tags.HyperlinkTag;
using RichText.Core.Tags.ItalicTag;
using RichText.Core.Tags.OutlineTag;
using RichText.Core.Tags.PinyinTag;
using RichText.Core.Tags.PlaceHolderTag;
using RichText.Core.Tags.StrikeTag;
using RichText.Core.Tags.SubTag;
using RichText.Core.Tags.SupTag;
using RichText.Core.Tags.UnderlineTag;
using RichText.Common;
using UICommon.Fonts;
using UICommon.Inspector;
using UICommon.Serialize;
using Autofac;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using RichText.InputField;

using DependencyInjection = global::Autofac.DependencyInjection;

namespace RichTextControl
{
    [DefaultValueClass]
    public class RichTextControl : Control , IRichTextControl , IRichTextMarker
    {
        #region 富文本基础数据
        /// <summary>
        /// Every property here delegates to _text, so none of them works before OnAwake has
        /// assigned it.
        /// </summary>
        public string text
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        [UIDefaultValue( "Arial" )]
        public string font
        {
            get { return _text.Font; }
            set { _text.Font = value; }
        }

        [UIDefaultValue( typeof( Color ), 50f / 255f, 50f / 255f, 50f / 255f, 255f / 255f )]
        public Color color
        {
            get { return _text.color; }
            set { _text.color = value; }
        }

        [UIDefaultValue( 14 )]
        public int size
        {
            get { return _text.Size; }
            set { _text.Size = value; }
        }

        public TpcMode TpcMode
        {
            get { return _text.TpcMode; }
            set { _text.TpcMode = value; }
        }

        public TextAnchor alignment
        {
            get { return _text.Alignment; }
            set { _text.Alignment = value; }
        }

        public HorizontalWrapMode HorizontalOverflow
        {
            get { return _text.HorizontalOverflow; }
            set { _text.HorizontalOverflow = value; }
        }

        public VerticalWrapMode VerticalOverflow
        {
            get { return _text.VerticalOverflow; }
            set { _text.VerticalOverflow = value; }
        }

        public FontStyle fontStyle
        {
            get { return _text.FntStyle; }
            set { _text.FntStyle = value; }
        }

        public float CharSpacing
        {
            get { return _text.CharSpacing; }
            set { _text.CharSpacing = value; }
        }

        [UIDefaultValue( 1f )]
        public float lineSpacing
        {
            get { return _text.LineSpacing; }
            set { _text.LineSpacing = value; }
        }

        /// <summary>
        /// Returns Singleton&lt;FontManager&gt;.Instance, the same instance InitEditorFont clears
        /// and fills, not a manager owned by this control. JsonIgnore keeps it out of serialized
        /// data.
        /// </summary>
        [JsonIgnore]
        public RichText.Core.Fnt.IFontManager FontManager
        {
            get { return Singleton<FontManager>.Instance; }
        }
        #endregion

        /// <summary>
        /// Stores no flag: the getter reports whether a RichTextUrlTrigger is attached. Enabling
        /// adds one only if none is present. Disabling removes it with DestroyImmediate, so the
        /// getter reads false straight afterwards.
        /// </summary>
        [InspectorLabel("超链接触发")]
        public bool UrlTrigger
        {
            get {
                var comp = GetComponent<RichTextUrlTrigger>();
                return comp != null;
            }
            set
            {
                var comp = GetComponent<RichTextUrlTrigger>();
                if (value)
                {
                    if (comp == null )
                        gameObject.AddComponent<RichTextUrlTrigger>();
                }
                else
                {
                    if( comp != null )
                        UnityEngine.Object.DestroyImmediate( comp );
                }
            }
        }

        /// <summary>
        /// The RichText on this GameObject, looked up in OnAwake and used by nearly every member.
        /// </summary>
        private RichText.Core.RichText _text;

        [JsonIgnore]
        public RectTransform TextRectTransform { get { return _text.rectTransform; } }

        /// <summary>
        /// 虚拟字符通知
        /// </summary>
        [JsonIgnore]
        public IVirtualCharsNotify VirtualCharsNotify
        {
            get { return _text.VirtualCharsNotify; }
            set
            {
                _text.VirtualCharsNotify = value;
            }
        }

        /// <summary>
        /// The base awake runs first. The RichText is then looked up and the shared fonts are
        /// registered if no control has done so yet.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            _text = GetComponent<RichText.Core.RichText>();
            InitEditorFont();
        }

        /// <summary>
        /// Static, so only the first control to wake registers fonts; later controls skip it even
        /// if the alias list has changed since.
        /// </summary>
        private static bool initEditorFonts;

        /// <summary>
        /// Clears the shared manager, then adds one NativeFont per external alias. EditorFontLoader
        /// fetches each Unity Font only when its Fnt is first read.
        /// </summary>
        private static void InitEditorFont()
        {
            if( initEditorFonts )
                return;
            initEditorFonts = true;

            var fontManager = Singleton<FontManager>.Instance;
            fontManager.Clear();

            var fontMgr = DependencyInjection.Container.Resolve<UICommon.Fonts.IFontManager>();

            var aliases = fontMgr.GetExternFontAliasList();
            for( int i = 0 ; i < aliases.Count ; i++ )
            {
                string name = aliases[i];
                var font = new NativeFont( name , new EditorFontLoader( name ) );
                fontManager.Add( name , font );
            }
        }

        /// <summary>
        /// 点击超链接
        /// </summary>
        internal void OnUrlClicked( string url )
        {
            // GetPersistentEventCount counts only inspector-assigned listeners. With none, the URL
            // is opened through Application.OpenURL; listeners added at runtime with AddListener
            // still receive it afterwards, so the URL both opens and is passed to them.
            if( UrlClickedEvent == null || UrlClickedEvent.GetPersistentEventCount() == 0 )
                Application.OpenURL( url );
            if( UrlClickedEvent != null )
                UrlClickedEvent.Invoke( url );
        }

        /// <summary>
        /// These position lookups read the cached populator as it is, without repopulating, so they
        /// reflect the last generated layout.
        /// </summary>
        public int GetCharacterLineFromPosition( Vector2 localMousePos )
        {
            return _text.CachedTextPopulator.GetCharacterLineFromPosition( localMousePos );
        }
        public int GetCharacterIndexFromPosition( Vector2 localMousePos )
        {
            return _text.CachedTextPopulator.GetCharacterIndexFromPosition( localMousePos );
        }
        public Character GetCharacterFromPosition( Vector2 localMousePos )
        {
            var index = _text.CachedTextPopulator.GetCharacterIndexFromPosition( localMousePos );
            return _text.CachedTextPopulator.GetCharacter( index );
        }

        /// <summary>
        /// Every range method below fetches its marker through here, and the type argument selects
        /// the tag kind.
        /// </summary>
        public T GetMarker<T>() where T : IMarker , new()
        {
            return _text.TagMarker.GetMarker<T>();
        }


        #region 富文本接口（用在富文本编辑）
        /// <summary>
        /// Each Get/Set/Un method in this region passes its start and end character indices
        /// unchanged to one marker type.
        /// </summary>
        public Color GetBgColor( int startCharIdx , int endCharIdx )
        {
            return GetMarker<BgColorMarker>().GetColor( startCharIdx , endCharIdx );
        }

        public void SetBgColor( int startCharIdx , int endCharIdx , Color col )
        {
            GetMarker<BgColorMarker>().SetColor( startCharIdx , endCharIdx , col );
        }

        public void UnBgColor( int startCharIdx , int endCharIdx )
        {
            GetMarker<BgColorMarker>().UnColor( startCharIdx , endCharIdx );
        }

        public bool GetBold( int startCharIdx , int endCharIdx )
        {
            return GetMarker<BoldMarker>().GetBold( startCharIdx , endCharIdx );
        }

        public void SetBold( int startCharIdx , int endCharIdx )
        {
            GetMarker<BoldMarker>().SetBold( startCharIdx , endCharIdx );
        }

        public void UnBold( int startCharIdx , int endCharIdx )
        {
            GetMarker<BoldMarker>().UnBold( startCharIdx , endCharIdx );
        }

        public Color GetColor( int startCharIdx , int endCharIdx )
        {
            return GetMarker<FontColorMarker>().GetColor( startCharIdx , endCharIdx );
        }

        public void SetColor( int startCharIdx , int endCharIdx , Color col )
        {
            GetMarker<FontColorMarker>().SetColor( startCharIdx , endCharIdx , col );
        }

        public void UnColor( int startCharIdx , int endCharIdx )
        {
            GetMarker<FontColorMarker>().UnColor( startCharIdx , endCharIdx );
        }

        public string GetFont( int startCharIdx , int endCharIdx )
        {
            return GetMarker<FontMarker>().GetFont( startCharIdx , endCharIdx );
        }

        public void SetFont( int startCharIdx , int endCharIdx , string font )
        {
            GetMarker<FontMarker>().SetFont( startCharIdx , endCharIdx , font );
        }

        public void UnFont( int startCharIdx , int endCharIdx )
        {
            GetMarker<FontMarker>().UnFont( startCharIdx , endCharIdx );
        }

        public int GetSize( int startCharIdx , int endCharIdx )
        {
            return GetMarker<FontSizeMarker>().GetSize( startCharIdx , endCharIdx );
        }

        public void SetSize( int startCharIdx , int endCharIdx , int size )
        {
            GetMarker<FontSizeMarker>().SetSize( startCharIdx , endCharIdx , size );
        }

        public void UnSize( int startCharIdx , int endCharIdx )
        {
            GetMarker<FontSizeMarker>().UnSize( startCharIdx , endCharIdx );
        }

        public string GetHyperlink( int startCharIdx , int endCharIdx )
        {
            return GetMarker<HyperlinkMarker>().GetUrl( startCharIdx , endCharIdx );
        }

        public void SetHyperlink( int startCharIdx , int endCharIdx , string url )
        {
            GetMarker<HyperlinkMarker>().SetHyperlink( startCharIdx , endCharIdx , url );
        }

        public void UnHyperlink( int startCharIdx , int endCharIdx )
        {
            GetMarker<HyperlinkMarker>().UnHyperlink( startCharIdx , endCharIdx );
        }

        public bool GetItalic( int startCharIdx , int endCharIdx )
        {
            return GetMarker<ItalicMarker>().GetItalic( startCharIdx , endCharIdx );
        }

        public void SetItalic( int startCharIdx , int endCharIdx )
        {
            GetMarker<ItalicMarker>().SetItalic( startCharIdx , endCharIdx );
        }

        public void UnItalic( int startCharIdx , int endCharIdx )
        {
            GetMarker<ItalicMarker>().UnItalic( startCharIdx , endCharIdx );
        }

        public bool GetPinyin( int startCharIdx , int endCharIdx )
        {
            return GetMarker<PinyinMarker>().GetPinyin( startCharIdx , endCharIdx );
        }

        public void SetPinyin( int startCharIdx , int endCharIdx )
        {
            GetMarker<PinyinMarker>().SetPinyin( startCharIdx , endCharIdx );
        }

        public void UnPinyin( int startCharIdx , int endCharIdx )
        {
            GetMarker<PinyinMarker>().UnPinyin( startCharIdx , endCharIdx );
        }

        public bool GetStrike( int startCharIdx , int endCharIdx )
        {
            return GetMarker<StrikeMarker>().GetStrike( startCharIdx , endCharIdx );
        }

        public void SetStrike( int startCharIdx , int endCharIdx )
        {
            GetMarker<StrikeMarker>().SetStrike( startCharIdx , endCharIdx );
        }

        public void UnStrike( int startCharIdx , int endCharIdx )
        {
            GetMarker<StrikeMarker>().UnStrike( startCharIdx , endCharIdx );
        }

        public bool GetSub( int startCharIdx , int endCharIdx )
        {
            return GetMarker<SubMarker>().GetSub( startCharIdx , endCharIdx );
        }

        public void SetSub( int startCharIdx , int endCharIdx )
        {
            GetMarker<SubMarker>().SetSub( startCharIdx , endCharIdx );
        }

        public void UnSub( int startCharIdx , int endCharIdx )
        {
            GetMarker<SubMarker>().UnSub( startCharIdx , endCharIdx );
        }

        public bool GetSup( int startCharIdx , int endCharIdx )
        {
            return GetMarker<SupMarker>().GetSup( startCharIdx , endCharIdx );
        }

        public void SetSup( int startCharIdx , int endCharIdx )
        {
            GetMarker<SupMarker>().SetSup( startCharIdx , endCharIdx );
        }

        public void UnSup( int startCharIdx , int endCharIdx )
        {
            GetMarker<SupMarker>().UnSup( startCharIdx , endCharIdx );
        }
        public bool GetUnderline( int startCharIdx , int endCharIdx )
        {
            return this.GetMarker<UnderlineMarker>().GetUnderline( startCharIdx , endCharIdx );
        }
        public void SetUnderline( int startCharIdx , int endCharIdx )
        {
            this.GetMarker<UnderlineMarker>().SetUnderline( startCharIdx , endCharIdx );
        }
        public void UnUnderline( int startCharIdx , int endCharIdx )
        {
            this.GetMarker<UnderlineMarker>().UnUnderline( startCharIdx , endCharIdx );
        }
        /// <summary>
        /// Clears underline on the whole text, from 0 to CharacterCount - 1 of the cached layout;
        /// for example, 10 characters gives 0..9. With no characters, end is -1 and the method
        /// returns without calling the marker.
        /// </summary>
        public void UnUnderline()
        {
            var start = 0;
            var end = _text.CachedTextPopulator.CharacterCount - 1;
            if( start > end )
                return;
            this.GetMarker<UnderlineMarker>().UnUnderline( start , end );
        }
        public RichText.Core.Tags.OutlineTag.Outline GetOutline( int startCharIdx , int endCharIdx )
        {
            return this.GetMarker<OutlineMarker>().Get( startCharIdx , endCharIdx );
        }
        public void SetOutline( int startCharIdx , int endCharIdx , RichText.Core.Tags.OutlineTag.Outline outline )
        {
            this.GetMarker<OutlineMarker>().SetOutline( startCharIdx , endCharIdx , outline );
        }

        public void UnOutline( int startCharIdx , int endCharIdx )
        {

            this.GetMarker<OutlineMarker>().UnOutline( startCharIdx , endCharIdx );
        }

        public void AddVirtualChar( int index , string charData )
        {
            this.GetMarker<PlaceholderMarker>().AddPlaceholder( index , charData );
        }
        #endregion

        /// <summary>
        /// Uses the same whole-text range and empty-text early return as the parameterless
        /// UnUnderline.
        /// </summary>
        public void UnBgColor()
        {
            var start = 0;
            var end = _text.CachedTextPopulator.CharacterCount - 1;
            if( start > end )
                return;
            this.GetMarker<BgColorMarker>().UnColor( start , end );
        }

        #region 富文本显示窗口相关接口

        [JsonIgnore]
        public string PlainText
        {
            get { return _text.PlainText; }
        }

        /// <summary>
        /// Each method in this region repopulates the cached layout from the current text before
        /// querying, so results follow the latest edits at the cost of one Populate per call.
        /// </summary>
        public bool IsOverlayText( Vector2 localMousePos )
        {
            var settings = _text.GetGenerationSettings( false );
            _text.CachedTextPopulator.Populate( _text.Text , ref settings );
            return _text.CachedTextPopulator.IsOverlayText( localMousePos );
        }

        public int GetCaretPosition( Vector2 localMousePos )
        {
            var settings = _text.GetGenerationSettings( false );
            _text.CachedTextPopulator.Populate( _text.Text , ref settings );
            return _text.CachedTextPopulator.GetCaretPosition( localMousePos );
        }

        public Vector2 GetCharacterPos( int index )
        {
            var settings = _text.GetGenerationSettings( false );
            _text.CachedTextPopulator.Populate( _text.Text , ref settings );
            var character = _text.CachedTextPopulator.GetCharacter( index );
            // Takes the minimum corner of the character's rect.
            Vector2 pos = new Vector2( character.RectExtents.xMin , character.RectExtents.yMin );
            // Pixel extents are divided by PixelsPerUnit; for example, xMin 40 at 2 pixels per
            // unit gives 20.
            pos.x /= _text.PixelsPerUnit;
            pos.y /= _text.PixelsPerUnit;
            return pos;
        }
        public Vector2 GetCharacterSize( int index )
        {
            var settings = _text.GetGenerationSettings( false );
            _text.CachedTextPopulator.Populate( _text.Text , ref settings );
            var character = _text.CachedTextPopulator.GetCharacter( index );

            Vector2 size = new Vector2( character.RectExtents.width , character.RectExtents.height );
            size.x /= _text.PixelsPerUnit;
            size.y /= _text.PixelsPerUnit;
            return size;
        }
        #endregion


        /// <summary>
        /// Created together with the control and has no setter. JsonIgnore keeps it out of
        /// serialized data.
        /// </summary>
        [JsonIgnore]
        public UrlClickedEvent UrlClickedEvent { get; } = new UrlClickedEvent();
    }

    /// <summary>
    /// UrlTrigger adds and removes this component. On pointer down it maps the screen point into
    /// the text rect's local space using the press camera, then finds the character there. If that
    /// character carries a hyperlink, the URL goes to OnUrlClicked. It does nothing when the
    /// GameObject has no RichTextControl.
    /// </summary>
    public class RichTextUrlTrigger : MonoBehaviour , IPointerDownHandler {
        public void OnPointerDown( PointerEventData eventData ) {
            var richText = this.GetComponent<RichTextControl>();
            if( richText == null )
                return;
            Vector2 localMousePos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle( richText.TextRectTransform , eventData.position , eventData.pressEventCamera , out localMousePos );
            var character = richText.GetCharacterFromPosition( localMousePos );
            if( !string.IsNullOrEmpty( character.Hyperlink ) )
                richText.OnUrlClicked( character.Hyperlink );
        }
    }

    /// <summary>
    /// Serializable so the event and its persistent listeners can be stored with the component.
    /// </summary>
    [Serializable]
    public class UrlClickedEvent : UnityEvent<string> {}

}

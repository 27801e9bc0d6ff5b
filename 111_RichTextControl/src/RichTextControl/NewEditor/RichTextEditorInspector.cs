/*
 * Builds and drives the toolbar editor for one RichTextControl. SetUp creates the toolbar under
 * the given editor object and adds a RichInputField with its own RichText to a fixed child path.
 * It copies the control's text and styling into that field and connects a RichTextEditor and a
 * ParagraphEditor to the toolbar. Edits in the field are written back to the control's text and
 * then passed to OnTextChanged. Update needs SetUp to have run first; it reads the style at the
 * caret, or merged across the selection, to refresh the toolbar state.
 */
namespace RichTextControl.NewEditor
{
    using System;
    using System.Collections.Generic;
    using Autofac;
    using global::RichText.Core.Fnt;
    using global::RichText.Core.Other;
    using global::RichText.InputField;
    using MeldeLor.UI;
    using MeldeLor.UI.TextEditor;
    using UICommon.Fonts;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class RichTextEditorInspector
    {
        public MeldeLor.UI.TextEditor.TextEditor TextEditor { get; private set; }
        public IRichTextControl RichTextControl { get; private set; }
        public RichInputField InputField { get; private set; }
        public global::RichText.Core.RichText InputFieldRichText { get; private set; }
        /// <summary>
        /// Invoked after an input-field edit has already been copied into RichTextControl.text.
        /// </summary>
        public Action<string> OnTextChanged;
        /// <summary>
        /// Parent for the toolbar. It must contain a child at Text/Horizontal/InputField with Text
        /// and Placeholder children and a Scrollbar below it.
        /// </summary>
        private readonly GameObject _editorObj;

        public RichTextEditorInspector( IRichTextControl richTextControl , GameObject editorObj )
        {
            RichTextControl = richTextControl;
            _editorObj = editorObj;
        }

        public void SetCloseButton( bool isShow )
        {
            TextEditor.CloseButtton.gameObject.SetActive( isShow );
        }

        /// <summary>
        /// TextEditor must be assigned before SetInputField runs, because InitFont adds each font
        /// alias to the toolbar through it.
        /// </summary>
        public void SetUp()
        {
            GameObject editor = new TextEditorCreator().CreateWithSkins( new TextEditorLocalSkinSuite() );
            editor.transform.SetParent( _editorObj.transform ,false );
            // Makes the toolbar the first child of the editor object, so UGUI draws it before the
            // other children.
            editor.transform.SetAsFirstSibling();
            TextEditor = editor.GetComponent<MeldeLor.UI.TextEditor.TextEditor>();
            TextEditor.SetItemEnable( MeldeLor.UI.TextEditor.TextEditor.ActionEnum.上标下标 , false );
            InputField = SetInputField( _editorObj.transform );

            RichTextEditor richTextEditor = new RichTextEditor( RichTextControl , InputField );
            ParagraphEditor paragraph = new ParagraphEditor( RichTextControl , InputField );

            TextEditor.RichText = richTextEditor;
            TextEditor.Paragraph = paragraph;
        }

        /// <summary>
        /// When the anchor equals the caret there is no selection, and the character before the
        /// caret is described. Otherwise every selected character is read and merged.
        /// </summary>
        public void Update()
        {
            var info = InputField.SelectionAnchorPosition == InputField.CaretPosition ? GetCaretCharInfo( InputField.CaretPosition ) : GetSelectedInfo( InputField.SelectionAnchorPosition , InputField.CaretPosition );
            // Null with the caret at the start of the text; the toolbar then keeps its last
            // state.
            if( info == null )
                return;
            TextEditor.UpdateRichTextUi( info );
            TextEditor.UpdateParagraphUi( info );
        }

        ~RichTextEditorInspector()
        {
            OnTextChanged = null;
            TextEditor = null;
            InputField = null;
        }

        /// <summary>
        /// Returns null when there is no control. Otherwise it adds a RichInputField to the fixed
        /// child path and a RichText to that field's Text child, and SetUp calls it once.
        /// </summary>
        private RichInputField SetInputField( Transform transform )
        {
            if( RichTextControl == null )
                return null;
            
            var inputField = transform.Find( "Text/Horizontal/InputField" ).gameObject.AddComponent<RichInputField>();
            InputFieldRichText = inputField.transform.Find( "Text" ).gameObject.AddComponent<global::RichText.Core.RichText>();
            InitFont( this.InputFieldRichText );
            // Colour, alignment, line spacing and char spacing are copied from the control, so the
            // field starts out rendering like it.
            InputFieldRichText.color = this.RichTextControl.color;
            this.InputFieldRichText.Alignment = this.RichTextControl.alignment;
            this.InputFieldRichText.LineSpacing = this.RichTextControl.lineSpacing;
            this.InputFieldRichText.CharSpacing = this.RichTextControl.CharSpacing;
            inputField.TextComponent = InputFieldRichText;
            var placeholder = inputField.transform.Find( "Placeholder" ).GetComponent<Text>();

            inputField.Placeholder = placeholder;
            inputField.lineType = RichInputField.LineType.MultiLineNewlineForAll;
            inputField.Text = RichTextControl.text;
            // Requires a Scrollbar somewhere under the input field; without one, the direction
            // assignment on the next lines throws.
            inputField.verticalScrollbar = inputField.GetComponentInChildren<Scrollbar>();
            inputField.verticalScrollbarVisibility = RichInputField.ScrollbarVisibility.Permanent;
            inputField.verticalScrollbar.direction = Scrollbar.Direction.TopToBottom;
            // The listener is registered after the initial text is assigned. Loading the control's
            // own text therefore never calls OnTextValueChanged or OnTextChanged.
            inputField.OnValueChanged.AddListener( OnTextValueChanged );
            return inputField;
        }

        /// <summary>
        /// Clears this RichText's own font manager. It then registers one NativeFont per external
        /// font alias, each backed by an EditorFontLoader, and adds the same alias to the toolbar.
        /// </summary>
        private void InitFont( global::RichText.Core.RichText text )
        {
            text.FontManager.Clear();
            UICommon.Fonts.IFontManager fontMgr = global::Autofac.DependencyInjection.Container.Resolve<UICommon.Fonts.IFontManager>();
            var aliases = fontMgr.GetExternFontAliasList();
            for( int i = 0 ; i < aliases.Count ; i++ )
            {
                string font = aliases[i];
                var nativeFont = new global::RichText.Core.Solution.Native.NativeFont( font , new EditorFontLoader(font) );
                text.FontManager.Add( font , nativeFont );
                TextEditor.AddFont( font );
            }
        }

        /// <summary>
        /// The control is updated before subscribers run, so a handler reading RichTextControl.text
        /// already sees the new value.
        /// </summary>
        private void OnTextValueChanged( string text )
        {
            RichTextControl.text = text;
            if( OnTextChanged != null )
                OnTextChanged( text );
        }

        /// <summary>
        /// Describes the character just before the caret. A caret at 0 or below gives null, which
        /// Update treats as "leave the toolbar alone". For example, caret 5 reads character 4 by
        /// passing the range (4, 4) to every getter.
        /// </summary>
        private TextInfo GetCaretCharInfo( int index )
        {
            TextInfo ret = null;
            if( index <= 0 )
                return ret;
            ret = new TextInfo();
            var i = index - 1;
            // The end bound is set to the same index, so every getter sees a one-character range.
            index = i;
            ret.Font = InputField.GetFont( i , index );
            ret.FontSize = InputField.GetSize( i , index );
            ret.IsBold = InputField.GetBold( i , index );
            ret.IsItalic = InputField.GetItalic( i , index );
            ret.IsUnderline = InputField.GetUnderline( i , index );
            ret.IsStrike = InputField.GetStrike( i , index );
            ret.TextColor = InputField.GetColor( i , index );
            ret.TextBackgroundColor = InputField.GetBgColor( i , index );
            ret.IsSubMark = InputField.GetSub( i , index );
            ret.IsSupMark = InputField.GetSup( i , index );
            // CharSpacing, Alignment and LineSpacing are whole-text values, taken from the control
            // or the field rather than from the character.
            ret.CharSpacing = RichTextControl.CharSpacing;
            ret.IsHyperlink = !string.IsNullOrEmpty( InputField.GetHyperlink( i , index ) );
            ret.Alignment = InputField.Alignment;
            ret.LineSpacing = InputField.LineSpacing;
            return ret;
        }

        /// <summary>
        /// The listed flags end true only if every selected character has them; for example, bold
        /// on two of three characters leaves IsBold false. Font, size, colours, hyperlink and
        /// spacing come from the first character alone.
        /// </summary>
        private TextInfo GetSelectedInfo( int startIndex , int endIndex )
        {
            TextInfo ret = null;
            var infos = GetRangeCharInfos( startIndex , endIndex );
            if( infos.Count == 0 )
                return ret;
            // Starts from the first selected character and merges the rest into it.
            ret = infos[0];

            for( int i = 1 ; i < infos.Count ; i++ )
            {
                ret.IsBold &= infos[i].IsBold;
                ret.IsItalic &= infos[i].IsItalic;
                ret.IsStrike &= infos[i].IsStrike;
                ret.IsUnderline &= infos[i].IsUnderline;
                ret.IsSubMark &= infos[i].IsSubMark;
                ret.IsSupMark &= infos[i].IsSupMark;
                ret.IsJustify &= infos[i].IsJustify;
            }
            return ret;
        }

        /// <summary>
        /// Bounds may arrive in either order, since the anchor lies after the caret when selecting
        /// backwards. For example, anchor 7 and caret 3 are swapped to 3..7, and characters 3
        /// through 6 are read.
        /// </summary>
        private List<TextInfo> GetRangeCharInfos( int startIndex , int endIndex )
        {
            List<TextInfo> ret;
            if( startIndex > endIndex )
            {
                var t = endIndex;
                endIndex = startIndex;
                startIndex = t;
            }
            ret = new List<TextInfo>();
            // GetCaretCharInfo(i) reads character i - 1, so this covers characters start
            // through end - 1.
            for( int i = startIndex + 1 ; i <= endIndex ; i++ )
            {
                var info = GetCaretCharInfo( i );
                if( info != null )
                    ret.Add( info );
            }
            return ret;
        }
    }
}

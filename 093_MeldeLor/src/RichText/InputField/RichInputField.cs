/*
 * Implements an editable rich-text input field as a Unity Selectable. The raw string lives in
 * _text and is edited through a tag marker; UpdateLabel pushes a display copy (asterisks for
 * passwords) to a RichText component. On desktop, OnUpdateSelected drains IMGUI key events into
 * KeyPressed, which moves the caret or edits text. On touch-keyboard platforms, LateUpdate
 * re-reads and validates the keyboard's text each frame. An anchor and a focus index describe the
 * caret or selection and drive a caret or highlight mesh drawn on a lazily created child object.
 * Activation is deferred to the next LateUpdate, and a vertical scrollbar mirrors the text
 * component's content offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using RichText.Common;
using RichText.Core;
using RichText.Core.Generator;
using RichText.Core.Marker;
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
using RichText.InputField.Validation;
using RichText.UnityExtends;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace RichText.InputField
{
	/// <summary>
	/// The required ContentSizeFitter is what the ContentSizeFitter property fetches with
	/// GetComponent; ContentSizeFit reads its fit modes on every label update.
	/// </summary>
	[RequireComponent(typeof(ContentSizeFitter))]
	public class RichInputField : Selectable,
		IRichInputField,
		IUpdateSelectedHandler,
		IBeginDragHandler,
		IDragHandler,
		IEndDragHandler,
		IPointerClickHandler,
		ISubmitHandler,
		ICanvasElement,
		ILayoutElement,
		IBehaviour,
		ITagMarkerble
	{
		// ---- Properties ----
		private static readonly char[] KSeparators = { ' ', '.', ',', '\t', '\r', '\n' };
		/// <summary>
		/// Anchor end of the selection. Every write through CaretPositionInternal or
		/// SelectionAnchorPosition is clamped by ClampPos to the range 0..Length.
		/// </summary>
		private int _caretPosition;

		/// <summary>
		/// Focus end of the selection, the end that arrow keys, drags and shift-extension move;
		/// when it equals _caretPosition there is no selection.
		/// </summary>
		private int _caretSelectPosition;

		#region Expose to Editor

		/// <summary>
		/// Changing this through contentType runs EnforceContentType, which overwrites the input
		/// type, keyboard type, validation and sometimes the line type to match.
		/// </summary>
		[SerializeField] private ContentType _contentType = ContentType.Standard;

		[SerializeField] [FormerlySerializedAs("inputType")]
		private InputType _inputType = InputType.Standard;

		[SerializeField] private LineType _lineType = LineType.SingleLine;

		[SerializeField] [FormerlySerializedAs("validation")]
		private CharacterValidation _characterValidation = CharacterValidation.None;

		/// <summary>
		/// Validate indexes this array with (int)characterValidation, so its order must match the
		/// CharacterValidation enum member by member.
		/// </summary>
		private readonly IValidator[] _validators =
		{
			new NoneValidator(),
			new IntegerValidator(),
			new DecimalValidator(),
			new AlphanumericValidator(),
			new NameValidator(),
			new EmailAddressValidator()
		};

		/// <summary>
		/// When set, this delegate takes precedence over the built-in validators in Append, SetText
		/// and the touch-keyboard path of LateUpdate; a returned '\0' drops the character.
		/// </summary>
		[SerializeField] private OnValidateInput _onValidateInput;

		[SerializeField] private Color _caretColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);

		/// <summary>
		/// Frequency in blinks per second; 0 leaves the caret permanently shown (see
		/// SetCaretActive). With 0.85 the period is about 1.18 s, of which about 0.59 s is visible.
		/// </summary>
		[SerializeField] [Range(0f, 4f)] private float _caretBlinkRate = 0.85f;

		/// <summary>
		/// Added directly to the caret's left x in GenerateCaret, so it is in the text's local
		/// units.
		/// </summary>
		[SerializeField] [Range(1f, 5f)] private int _caretWidth = 1;

		[SerializeField] private bool _customCaretColor;

		[SerializeField] private Color _selectionColor = new Color(0.65882355f, 0.80784315f, 1f, 0.7529412f);

		#endregion

		/// <summary>
		/// Static scratch buffer shared by every instance; SetDrawRangeToContainCaretPosition
		/// refills it with GetLocalCorners before each read.
		/// </summary>
		private static readonly Vector3[] FourCornersArray = new Vector3[4];

		/// <summary>
		/// Transform of the child caret object created in UpdateGeometry; AssignPositioningIfNeeded
		/// keeps it matched to the text display's PuppetRoot.
		/// </summary>
		private RectTransform _caretRectTrans;

		/// <summary>
		/// UpdateGeometry re-applies the caret material while this counter is above zero, so the
		/// first two geometry updates each refresh it.
		/// </summary>
		private int _forceUpdateCaretMatCount = 2;

		/// <summary>
		/// Reused four-vertex quad for the caret, created on first use by CreateCursorVerts.
		/// </summary>
		private UIVertex[] _cursorVerts;

		/// <summary>
		/// Renderer of the child caret object; it stays null until UpdateGeometry first passes its
		/// guards, and OnFillVBO's mesh is only sent once it exists.
		/// </summary>
		private CanvasRenderer _cachedInputRenderer;

		/// <summary>
		/// Reused as the output buffer for Event.PopEvent in OnUpdateSelected.
		/// </summary>
		private readonly Event _processingEvent = new Event();

		#region Static

		[SerializeField] [FormerlySerializedAs("asteriskChar")]
		private char _asteriskChar = '*';

		[FormerlySerializedAs("keyboardType")] [SerializeField]
		private TouchScreenKeyboardType _keyboardType = TouchScreenKeyboardType.Default;

		[SerializeField] private SubmitEvent _onEndEdit = new SubmitEvent();

		[SerializeField] private OnChangeEvent _onValueChanged = new OnChangeEvent();

		[SerializeField] private string _text = string.Empty;

		/// <summary>
		/// Snapshot of Text taken on activation; DeactivateInputField restores it when editing was
		/// canceled with Escape or by the touch keyboard.
		/// </summary>
		private string _originalText = "";

		protected RichInputField()
		{
			EnforceTextHOverflow();
		}

		#endregion

		#region Base

		/// <summary>
		/// Clamped view of the anchor used by the editing code; the clamp depends on Length, so it
		/// is only bounded above once a text component is assigned.
		/// </summary>
		private int CaretPositionInternal
		{
			get => _caretPosition;
			set
			{
				_caretPosition = value;
				ClampPos(ref _caretPosition);
			}
		}

		private int CaretSelectPositionInternal
		{
			get => _caretSelectPosition;
			set
			{
				_caretSelectPosition = value;
				ClampPos(ref _caretSelectPosition);
			}
		}

		private bool HasSelection => CaretPositionInternal != CaretSelectPositionInternal;

		/// <summary>
		/// Reads the focus end; writing collapses both ends to the same clamped value, removing any
		/// selection.
		/// </summary>
		public int CaretPosition
		{
			get => _caretSelectPosition;
			set
			{
				SelectionAnchorPosition = value;
				SelectionFocusPosition = value;
			}
		}

		public int SelectionAnchorPosition
		{
			get => _caretPosition;
			set
			{
				_caretPosition = value;
				ClampPos(ref _caretPosition);
			}
		}

		public int SelectionFocusPosition
		{
			get => _caretSelectPosition;
			set
			{
				_caretSelectPosition = value;
				ClampPos(ref _caretSelectPosition);
			}
		}

		/// <summary>
		/// Measured on the text component's tag marker, which holds the displayed label; in
		/// password mode the mask has the same length as _text, so indices still line up.
		/// </summary>
		public int Length
		{
			get
			{
				if (_textComponent == null)
					return 0;
				return _textComponent.TagMarker.Length;
			}
		}

		/// <summary>
		/// Clamps below at 0 and above at Length. With Length 5, a pos of 9 becomes 5 and -2
		/// becomes 0; without a text component only the lower bound is applied.
		/// </summary>
		protected void ClampPos(ref int pos)
		{
			if (pos < 0)
			{
				pos = 0;
			}
			else
			{
				if (_textComponent == null) return;
				var iLength = Length;
				if (pos > iLength)
					pos = iLength;
			}
		}

		/// <summary>
		/// Puts the anchor at the end and the focus at 0, so the focus (the reported CaretPosition)
		/// sits at the start of the selection.
		/// </summary>
		protected void SelectAll()
		{
			CaretPositionInternal = Length;
			CaretSelectPositionInternal = 0;
		}

		/// <summary>
		/// With shift only the focus moves, extending the selection from the existing anchor;
		/// without it both ends collapse at the end of the text.
		/// </summary>
		public void MoveTextEnd(bool shift)
		{
			var position = Length;

			if (shift)
				CaretSelectPositionInternal = position;
			else
			{
				CaretPositionInternal = position;
				CaretSelectPositionInternal = CaretPositionInternal;
			}

			UpdateLabel();
		}

		public void MoveTextStart(bool shift)
		{
			var position = 0;

			if (shift)
			{
				CaretSelectPositionInternal = position;
			}
			else
			{
				CaretPositionInternal = position;
				CaretSelectPositionInternal = CaretPositionInternal;
			}

			UpdateLabel();
		}

		/// <summary>
		/// With a selection and no shift the caret collapses to the later end instead of stepping;
		/// otherwise the focus steps one index, and ClampPos stops it at Length. The label is
		/// refreshed by the caller, e.g. OnUpdateSelected after a consumed event.
		/// </summary>
		private void MoveRight(bool shift, bool ctrl)
		{
			int position;
			if (HasSelection && !shift)
			{
				CaretSelectPositionInternal = position = Mathf.Max(CaretPositionInternal, CaretSelectPositionInternal);
				CaretPositionInternal = position;
			}
			else
			{
				var nextCaretPosition = CaretSelectPositionInternal + 1;
				if (shift)
					CaretSelectPositionInternal = nextCaretPosition;
				else
				{
					CaretPositionInternal = position = nextCaretPosition;
					CaretSelectPositionInternal = position;
				}
			}
		}

		/// <summary>
		/// Mirror of MoveRight: collapses to the earlier end, or steps the focus back one index,
		/// clamped at 0.
		/// </summary>
		private void MoveLeft(bool shift, bool ctrl)
		{
			int position;

			if (HasSelection && !shift)
			{
				CaretSelectPositionInternal = position = Mathf.Min(CaretPositionInternal, CaretSelectPositionInternal);
				CaretPositionInternal = position;
			}
			else
			{
				var nextCaretPosition = CaretSelectPositionInternal - 1;
				if (shift)
					CaretSelectPositionInternal = nextCaretPosition;
				else
				{
					CaretPositionInternal = position = nextCaretPosition;
					CaretSelectPositionInternal = position;
				}
			}
		}

		private void MoveDown(bool shift)
		{
			MoveDown(shift, true);
		}

		/// <summary>
		/// Multi-line fields ask TextGeneratorUtility for the index on the next line using the
		/// input populator; single-line fields jump straight to the end of the text.
		/// </summary>
		private void MoveDown(bool shift, bool goToLastChar)
		{
			int position;
			if (HasSelection && !shift)
			{
				// If specified to move down but not select, go to the "bottom" of the selection (the position that is later in the text buffer).
				CaretSelectPositionInternal = position = Mathf.Max(CaretPositionInternal, CaretSelectPositionInternal);
				CaretPositionInternal = position;
			}

			var pos = MultiLine
				? TextGeneratorUtility.LineDownCharacterPosition(CachedInputTextPopulator, _text, CaretSelectPositionInternal, goToLastChar)
				: Length;

			if (shift)
				CaretSelectPositionInternal = pos;
			else
			{
				CaretSelectPositionInternal = position = pos;
				CaretPositionInternal = position;
			}
		}

		private void MoveUp(bool shift)
		{
			MoveUp(shift, true);
		}

		/// <summary>
		/// Multi-line fields ask for the matching index on the previous line; single-line fields
		/// jump to index 0.
		/// </summary>
		private void MoveUp(bool shift, bool goToFirstChar)
		{
			int position;
			if (HasSelection && !shift)
			{
				CaretSelectPositionInternal = position = Mathf.Min(CaretPositionInternal, CaretSelectPositionInternal);
				CaretPositionInternal = position;
			}

			var pos = MultiLine
				? TextGeneratorUtility.LineUpCharacterPosition(CachedInputTextPopulator, CaretSelectPositionInternal, goToFirstChar)
				: 0;

			if (shift)
				CaretSelectPositionInternal = pos;
			else
			{
				CaretPositionInternal = position = pos;
				CaretSelectPositionInternal = position;
			}
		}

		/// <summary>
		/// Returns an empty string when there is no selection. The ends are put in order before
		/// slicing, so anchor 7 with focus 3 reads Substring(3, 4).
		/// </summary>
		private string GetSelectedString()
		{
			if (!HasSelection)
				return "";

			var startPos = CaretPositionInternal;
			var endPos = CaretSelectPositionInternal;

			// Ensure pos is always less then selPos to make the code simpler
			if (startPos > endPos)
			{
				var temp = startPos;
				startPos = endPos;
				endPos = temp;
			}

			var tagMarker = _textComponent.TagMarker;
			return tagMarker.Substring(startPos, endPos - startPos);
		}

		#endregion


		public OnValidateInput onValidateInput
		{
			get => _onValidateInput;
			set => SetPropertyUtility.SetClass(ref _onValidateInput, value);
		}

		/// <summary>
		/// EnforceContentType runs only when the value actually changes.
		/// </summary>
		public ContentType contentType
		{
			get => _contentType;
			set
			{
				if (SetPropertyUtility.SetStruct(ref _contentType, value))
					EnforceContentType();
			}
		}


		/// <summary>
		/// A new line type switches contentType to Custom unless it is Standard or Autocorrected,
		/// because the other presets fix the line type; wrapping is then re-applied to match.
		/// </summary>
		public LineType lineType
		{
			get => _lineType;
			set
			{
				if (!SetPropertyUtility.SetStruct(ref _lineType, value)) return;
				SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected);
				EnforceTextHOverflow();
			}
		}

		/// <summary>
		/// Any explicit input type departs from the presets, so the content type becomes Custom.
		/// </summary>
		public InputType inputType
		{
			get => _inputType;
			set
			{
				if (SetPropertyUtility.SetStruct(ref _inputType, value))
					SetToCustom();
			}
		}

		public CharacterValidation characterValidation
		{
			get => _characterValidation;
			set
			{
				if (SetPropertyUtility.SetStruct(ref _characterValidation, value))
					SetToCustom();
			}
		}


		/// <summary>
		/// True for three of the four line types; only SingleLine returns false.
		/// </summary>
		public bool MultiLine => _lineType == LineType.MultiLineNewline || lineType == LineType.MultiLineSubmit || _lineType == LineType.MultiLineNewlineForAll;

		/// <summary>
		/// Writes the backing fields directly, not the properties, so the setters' SetToCustom
		/// calls are not triggered and the preset stays. Standard and Autocorrected keep the
		/// current line type; every other preset except Custom forces SingleLine, and Custom
		/// changes none of these fields.
		/// </summary>
		private void EnforceContentType()
		{
			switch (contentType)
			{
				case ContentType.Standard:
					_inputType = InputType.Standard;
					_keyboardType = TouchScreenKeyboardType.Default;
					_characterValidation = CharacterValidation.None;
					break;
				case ContentType.Autocorrected:
					_inputType = InputType.AutoCorrect;
					_keyboardType = TouchScreenKeyboardType.Default;
					_characterValidation = CharacterValidation.None;
					break;
				case ContentType.IntegerNumber:
					_lineType = LineType.SingleLine;
					_inputType = InputType.Standard;
					_keyboardType = TouchScreenKeyboardType.NumberPad;
					_characterValidation = CharacterValidation.Integer;
					break;
				case ContentType.DecimalNumber:
					_lineType = LineType.SingleLine;
					_inputType = InputType.Standard;
					_keyboardType = TouchScreenKeyboardType.NumbersAndPunctuation;
					_characterValidation = CharacterValidation.Decimal;
					break;
				case ContentType.Alphanumeric:
					_lineType = LineType.SingleLine;
					_inputType = InputType.Standard;
					_keyboardType = TouchScreenKeyboardType.ASCIICapable;
					_characterValidation = CharacterValidation.Alphanumeric;
					break;
				case ContentType.Name:
					_lineType = LineType.SingleLine;
					_inputType = InputType.Standard;
					_keyboardType = TouchScreenKeyboardType.NamePhonePad;
					_characterValidation = CharacterValidation.Name;
					break;
				case ContentType.EmailAddress:
					_lineType = LineType.SingleLine;
					_inputType = InputType.Standard;
					_keyboardType = TouchScreenKeyboardType.EmailAddress;
					_characterValidation = CharacterValidation.EmailAddress;
					break;
				case ContentType.Password:
					_lineType = LineType.SingleLine;
					_inputType = InputType.Password;
					_keyboardType = TouchScreenKeyboardType.Default;
					_characterValidation = CharacterValidation.None;
					break;
				case ContentType.Pin:
					_lineType = LineType.SingleLine;
					_inputType = InputType.Password;
					_keyboardType = TouchScreenKeyboardType.NumberPad;
					_characterValidation = CharacterValidation.Integer;
					break;
			}

			EnforceTextHOverflow();
		}

		/// <summary>
		/// Leaves the type alone when it is already Custom or one of the listed types; otherwise
		/// assigns Custom through the property, which re-runs EnforceContentType.
		/// </summary>
		private void SetToCustomIfContentTypeIsNot(params ContentType[] allowedContentTypes)
		{
			if (contentType == ContentType.Custom)
				return;

			foreach (var allowedContentType in allowedContentTypes)
				if (contentType == allowedContentType)
					return;

			contentType = ContentType.Custom;
		}


		private void SetToCustom()
		{
			if (contentType == ContentType.Custom)
				return;

			contentType = ContentType.Custom;
		}

		/// <summary>
		/// A disabled component passes every character through unchanged. The current anchor and
		/// focus are copied onto the selected validator before it is asked about the character.
		/// </summary>
		protected char Validate(string txt, int pos, char ch)
		{
			if (!enabled)
				return ch;

			var validator = _validators[(int) characterValidation];
			validator.CaretPosition = CaretPositionInternal;
			validator.CaretSelectPosition = CaretSelectPositionInternal;

			return validator.Validate(txt, pos, ch);
		}

		/// <summary>
		/// A null canvas returns the input unchanged. For camera canvases the screen ray is
		/// intersected with the text's plane and the hit is converted to local space; a non-overlay
		/// canvas without a world camera yields (0, 0).
		/// </summary>
		[Obsolete("This function is no longer used. Please use RectTransformUtility.ScreenPointToLocalPointInRectangle() instead.")]
		public Vector2 ScreenToLocal(Vector2 screen)
		{
			var inputCanvas = _textComponent.canvas;
			if (inputCanvas == null)
				return screen;

			// First we need to figure out from which camera point the mouse can be translated into world space.
			var pos = Vector3.zero;
			if (inputCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
			{
				pos = _textComponent.transform.InverseTransformPoint(screen);
			}
			else if (inputCanvas.worldCamera != null)
			{
				var ray = inputCanvas.worldCamera.ScreenPointToRay(screen);
				float distance;

				var plane = new Plane(_textComponent.transform.forward, _textComponent.transform.position);
				plane.Raycast(ray, out distance);

				pos = _textComponent.transform.InverseTransformPoint(ray.GetPoint(distance));
			}

			return new Vector2(pos.x, pos.y);
		}

		private int GetUnclampedCharacterLineFromPosition(Vector2 pos, TextPopulator populator)
		{
			if (!MultiLine)
				return 0;
			return TextGeneratorUtility.GetUnclampedCharacterLineFromPosition(populator, pos, _textComponent.PixelsPerUnit);
		}


		/// <summary>
		/// While focused, a changed rate calls SetCaretActive, which starts the blink loop if none
		/// is running.
		/// </summary>
		public float CaretBlinkRate
		{
			get => _caretBlinkRate;
			set
			{
				if (SetPropertyUtility.SetStruct(ref _caretBlinkRate, value))
					if (_allowInput)
						SetCaretActive();
			}
		}

		public int CaretWidth
		{
			get => _caretWidth;
			set
			{
				if (SetPropertyUtility.SetStruct(ref _caretWidth, value))
					MarkGeometryAsDirty();
			}
		}

		/// <summary>
		/// Falls back to the text component's colour unless CustomCaretColor is set.
		/// </summary>
		public Color CaretColor
		{
			get => CustomCaretColor ? _caretColor : TextComponent.color;
			set
			{
				if (SetPropertyUtility.SetColor(ref _caretColor, value))
					MarkGeometryAsDirty();
			}
		}

		public bool CustomCaretColor
		{
			get => _customCaretColor;
			set
			{
				if (_customCaretColor != value)
				{
					_customCaretColor = value;
					MarkGeometryAsDirty();
				}
			}
		}

		public Color SelectionColor
		{
			get => _selectionColor;
			set
			{
				if (SetPropertyUtility.SetColor(ref _selectionColor, value))
					MarkGeometryAsDirty();
			}
		}

		// -- EDIT --

		private IEnumerator CaretBlink()
		{
			CaretVisible = true;
			yield return null;

			while (IsFocused && _caretBlinkRate > 0)
			{
				// the blink rate is expressed as a frequency
				var blinkPeriod = 1f / _caretBlinkRate;

				// the caret should be ON if we are in the first half of the blink period
				var blinkState =
					(Time.unscaledTime - _blinkStartTime) % blinkPeriod < blinkPeriod / 2;
				if (CaretVisible != blinkState)
				{
					CaretVisible = blinkState;
					if (!HasSelection)
						MarkGeometryAsDirty();
				}

				yield return null;
			}

			_blinkCoroutine = null;
		}

		
		private Coroutine _blinkCoroutine;

		
		/// <summary>
		/// Reset whenever the caret should reappear, so the blink phase restarts in its visible
		/// half.
		/// </summary>
		private float _blinkStartTime;

		
		protected bool CaretVisible;

		
		/// <summary>
		/// Ignored while not focused; otherwise forces the caret on and restarts the blink phase.
		/// </summary>
		private void SetCaretVisible()
		{
			if (!_allowInput)
				return;

			CaretVisible = true;
			_blinkStartTime = Time.unscaledTime;
			SetCaretActive();
		}

		/// <summary>
		/// Only one blink coroutine runs at a time; with a zero rate the caret is just left
		/// visible.
		/// </summary>
		private void SetCaretActive()
		{
			if (!_allowInput)
				return;

			if (_caretBlinkRate > 0.0)
			{
				if (_blinkCoroutine == null)
					_blinkCoroutine = StartCoroutine(CaretBlink());
			}
			else
			{
				CaretVisible = true;
			}
		}

		/// <summary>
		/// Draws the caret and highlight with the text component's material and a plain white
		/// texture, so the vertex colours alone give their colour.
		/// </summary>
		private void UpdateCaretMaterial()
		{
			if (_textComponent != null && _textComponent.Display != null && _cachedInputRenderer != null)
			{
				var baseMaterial = _textComponent.GetMaterial(Graphic.defaultGraphicMaterial);
				_cachedInputRenderer.SetMaterial(baseMaterial, Texture2D.whiteTexture);
			}
		}

		#region Editor

		/// <summary>
		/// Only the LatePreRender stage rebuilds the caret mesh; MarkGeometryAsDirty is what queues
		/// this call.
		/// </summary>
		public virtual void Rebuild(CanvasUpdate update)
		{
			var canvasUpdate = update;
			if (canvasUpdate != CanvasUpdate.LatePreRender)
				return;
			UpdateGeometry();
		}

		/// <summary>
		/// Runs only in play mode and only when ShouldHideMobileInput is true. On the first call
		/// that passes, it builds a child object under the text display: DontSave keeps it out of
		/// saved scenes, last-sibling order draws it over the text, and ignoreLayout keeps layout
		/// groups from moving it.
		/// </summary>
		private void UpdateGeometry()
		{
			if (!Application.isPlaying)
				return;
			if (!ShouldHideMobileInput)
				return;
			if (!_textComponent.IsDisplayBorn)
				return;
			if (_cachedInputRenderer == null && _textComponent != null)
			{
				var caretObject = new GameObject(transform.name + " Input Caret", typeof(RectTransform), typeof(CanvasRenderer))
				{
					hideFlags = HideFlags.DontSave
				};
				caretObject.transform.SetParent(_textComponent.Display.transform);
				caretObject.transform.SetAsLastSibling();
				caretObject.layer = gameObject.layer;
				_caretRectTrans = caretObject.GetComponent<RectTransform>();
				_cachedInputRenderer = caretObject.GetComponent<CanvasRenderer>();
				UpdateCaretMaterial();
				var layoutElement = caretObject.AddComponent<LayoutElement>();
				layoutElement.ignoreLayout = true;
				AssignPositioningIfNeeded();
			}

			// Counts down from _forceUpdateCaretMatCount, refreshing the material on each of the
			// first updates.
			if (_forceUpdateCaretMatCount > 0)
			{
				_forceUpdateCaretMatCount--;
				UpdateCaretMaterial();
			}

			if (_cachedInputRenderer == null)
				return;

			// Add a cached mesh
			OnFillVBO(InputMesh);
			_cachedInputRenderer.SetMesh(InputMesh);
		}

		/// <summary>
		/// An unfocused field fills an empty mesh, which clears any caret or highlight. A focused
		/// one gets either a caret or a selection highlight, never both.
		/// </summary>
		private void OnFillVBO(Mesh vbo)
		{
			using (var helper = new VertexHelper())
			{
				if (!IsFocused)
				{
					helper.FillMesh(vbo);
					return;
				}

				var roundingOffset = TextComponent.PixelAdjustPoint(Vector2.zero);
				if (!HasSelection)
					GenerateCaret(helper, roundingOffset);
				else
					GenerateHightlight(helper, roundingOffset);

				helper.FillMesh(vbo);
			}
		}

		/// <summary>
		/// Skipped during the blink's hidden half. The x comes from the character at the caret
		/// (relative to DrawStart), or past the right edge of the last character when the caret is
		/// at the end. Pixel values are divided by PixelsPerUnit into local units and clamped to
		/// the rect's right edge. The quad spans the caret's line from its top down by the line
		/// height.
		/// </summary>
		private void GenerateCaret(VertexHelper vbo, Vector2 roundingOffset)
		{
			if (!CaretVisible)
				return;

			if (_cursorVerts == null)
			{
				CreateCursorVerts();
			}

			var width = _caretWidth;

			var charIndex = Mathf.Max(0, CaretPositionInternal - DrawStart);

			var populator = _textComponent.CachedTextPopulator;
			if (populator == null)
				return;

			// get the last text character position [~ line beginning position]
			var startPos = Vector2.zero;

			if (charIndex < populator.Characters.Count)
			{
				var character = populator.Characters[charIndex];
				startPos.x = character.cursorPos.x;
			}
			else
			{
				var character = populator.Characters[populator.Characters.Count - 1];
				startPos.x = character.cursorPos.x + character.charWidth;
			}


			startPos.x /= TextComponent.PixelsPerUnit;

			if (startPos.x > _textComponent.rectTransform.rect.xMax)
				startPos.x = _textComponent.rectTransform.rect.xMax;

			var characterLine = TextGeneratorUtility.DetermineCharacterLine(populator, charIndex);

			startPos.y = populator.Lines[characterLine].topY / TextComponent.PixelsPerUnit;
			var height = populator.Lines[characterLine].height / TextComponent.PixelsPerUnit;

			for (var i = 0; i < _cursorVerts.Length; i++)
				_cursorVerts[i].color = CaretColor;

			// Corners go bottom-left, bottom-right, top-right, top-left, the order AddUIVertexQuad
			// expects for two triangles.
			_cursorVerts[0].position = new Vector3(startPos.x, startPos.y - height, 0.0f);
			_cursorVerts[1].position = new Vector3(startPos.x + width, startPos.y - height, 0.0f);
			_cursorVerts[2].position = new Vector3(startPos.x + width, startPos.y, 0.0f);
			_cursorVerts[3].position = new Vector3(startPos.x, startPos.y, 0.0f);

			if (roundingOffset != Vector2.zero)
			{
				for (var i = 0; i < _cursorVerts.Length; i++)
				{
					var v = _cursorVerts[i];
					v.position.x += roundingOffset.x;
					v.position.y += roundingOffset.y;
					_cursorVerts[i] = v;
				}
			}

			vbo.AddUIVertexQuad(_cursorVerts);

			// Secondary displays use their own rendering height; the y is then flipped against
			// that height before being handed to the IME as the composition cursor position.
			var screenHeight = Screen.height;

			var displayIndex = _textComponent.canvas.targetDisplay;
			if (displayIndex > 0 && displayIndex < Display.displays.Length)
				screenHeight = Display.displays[displayIndex].renderingHeight;

			startPos.y = screenHeight - startPos.y;
			CompositionCursorPos = startPos;
		}

		private void GenerateHightlight(VertexHelper vbo, Vector2 roundingOffset)
		{
			var startChar = Mathf.Max(0, CaretPositionInternal);
			var endChar = Mathf.Max(0, CaretSelectPositionInternal);

			// Ensure pos is always less then selPos to make the code simpler
			if (startChar > endChar)
			{
				var temp = startChar;
				startChar = endChar;
				endChar = temp;
			}

			endChar -= 1;

			var populator = _textComponent.CachedTextPopulator;
			if (populator.LineCount <= 0)
				return;
			var currentLineIndex = TextGeneratorUtility.DetermineCharacterLine(populator, startChar);
			var currentLineEndPos = populator.GetLineEndPosition(currentLineIndex);

			var vert = UIVertex.simpleVert;
			vert.uv0 = Vector2.zero;
			vert.color = SelectionColor;

			for (var i = startChar; i <= endChar; ++i)
			{
				// Stops at the populator's character count, so a selection reaching past the
				// generated characters is cut off there.
				if (i >= populator.CharacterCount)
					break;

				if (i == currentLineEndPos || i == endChar)
				{
					var startChar1 = populator.Characters[startChar];
					var endChar1 = populator.Characters[i];
					var startPos = new Vector2(startChar1.cursorPos.x / _textComponent.PixelsPerUnit, populator.Lines[currentLineIndex].topY / _textComponent.PixelsPerUnit);
					var endPos = new Vector2((endChar1.cursorPos.x + endChar1.charWidth) / _textComponent.PixelsPerUnit,
						startPos.y - populator.Lines[currentLineIndex].height / _textComponent.PixelsPerUnit);

					// A segment whose right edge falls outside the rect horizontally is stretched
					// to the rect's right edge.
					if (endPos.x > _textComponent.rectTransform.rect.xMax || endPos.x < _textComponent.rectTransform.rect.xMin)
						endPos.x = _textComponent.rectTransform.rect.xMax;

					var startIndex = vbo.currentVertCount;

					vert.position = new Vector3(startPos.x, endPos.y, 0.0f) + (Vector3) roundingOffset;
					vbo.AddVert(vert);
					vert.position = new Vector3(endPos.x, endPos.y, 0.0f) + (Vector3) roundingOffset;
					vbo.AddVert(vert);
					vert.position = new Vector3(endPos.x, startPos.y, 0.0f) + (Vector3) roundingOffset;
					vbo.AddVert(vert);
					vert.position = new Vector3(startPos.x, startPos.y, 0.0f) + (Vector3) roundingOffset;
					vbo.AddVert(vert);

					vbo.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
					vbo.AddTriangle(startIndex + 2, startIndex + 3, startIndex);

					startChar = i + 1;
					currentLineIndex += 1;
					currentLineEndPos = populator.GetLineEndPosition(currentLineIndex);
				}
			}
		}

		/// <summary>
		/// Copies the PuppetRoot's local transform and RectTransform layout onto the caret object,
		/// so caret vertices built in the text's coordinates land in the same place. It returns
		/// early when every value already matches, which keeps the per-frame call from LateUpdate
		/// cheap.
		/// </summary>
		private void AssignPositioningIfNeeded()
		{
			if (_caretRectTrans == null)
				return;
			if (_textComponent == null ||
				_textComponent.Display == null ||
				_textComponent.Display.PuppetRoot == null)
				return;
			var inputRectTransform = _textComponent.Display.PuppetRoot;
			if (_caretRectTrans.localPosition == inputRectTransform.localPosition &&
				_caretRectTrans.localRotation == inputRectTransform.localRotation &&
				_caretRectTrans.localScale == inputRectTransform.localScale &&
				_caretRectTrans.anchorMin == inputRectTransform.anchorMin &&
				_caretRectTrans.anchorMax == inputRectTransform.anchorMax &&
				_caretRectTrans.anchoredPosition == inputRectTransform.anchoredPosition &&
				_caretRectTrans.sizeDelta == inputRectTransform.sizeDelta &&
				_caretRectTrans.pivot == inputRectTransform.pivot)
				return;
			_caretRectTrans.localPosition = inputRectTransform.localPosition;
			_caretRectTrans.localRotation = inputRectTransform.localRotation;
			_caretRectTrans.localScale = inputRectTransform.localScale;
			_caretRectTrans.anchorMin = inputRectTransform.anchorMin;
			_caretRectTrans.anchorMax = inputRectTransform.anchorMax;
			_caretRectTrans.anchoredPosition = inputRectTransform.anchoredPosition;
			_caretRectTrans.sizeDelta = inputRectTransform.sizeDelta;
			_caretRectTrans.pivot = inputRectTransform.pivot;
		}

		/// <summary>
		/// All four vertices start from UIVertex.simpleVert with zero UVs; GenerateCaret sets their
		/// colours and positions on every draw.
		/// </summary>
		private void CreateCursorVerts()
		{
			_cursorVerts = new UIVertex[4];
			for (var i = 0; i < _cursorVerts.Length; i++)
			{
				_cursorVerts[i] = UIVertex.simpleVert;
				_cursorVerts[i].uv0 = Vector2.zero;
			}
		}

		#endregion

		// ---- Properties ----

		public void ProcessEvent(Event e)
		{
			KeyPressed(e);
		}

		/// <summary>
		/// Does nothing unless focused. It drains every queued event: key-downs go to KeyPressed,
		/// and a Finish result deactivates the field and stops draining. A SelectAll command is
		/// honoured as well. The label is refreshed once after the loop rather than per key, and
		/// the event data is marked used in all focused cases.
		/// </summary>
		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			if (!IsFocused)
				return;

			var consumedEvent = false;
			while (Event.PopEvent(_processingEvent))
			{
				if (_processingEvent.rawType == EventType.KeyDown)
				{
					consumedEvent = true;
					var shouldContinue = KeyPressed(_processingEvent);
					if (shouldContinue == EditState.Finish)
					{
						DeactivateInputField();
						break;
					}
				}

				switch (_processingEvent.type)
				{
					case EventType.ValidateCommand:
					case EventType.ExecuteCommand:
						switch (_processingEvent.commandName)
						{
							case "SelectAll":
								SelectAll();
								consumedEvent = true;
								break;
						}

						break;
				}
			}

			if (consumedEvent)
				UpdateLabel();

			eventData.Use();
		}

		/// <summary>
		/// Ctrl means Command on macOS and Control elsewhere. Editing and navigation keys return
		/// before the insertion code, so they never also insert a character. A, C, V and X act as
		/// shortcuts only with ctrl alone; with other modifiers they fall through and are typed as
		/// letters.
		/// </summary>
		protected EditState KeyPressed(Event evt)
		{
			// 处理快捷键 & 光标移动
			var currentEventModifiers = evt.modifiers;
			var ctrl = SystemInfo.operatingSystemFamily == OperatingSystemFamily.MacOSX ? (currentEventModifiers & EventModifiers.Command) != 0 : (currentEventModifiers & EventModifiers.Control) != 0;
			var shift = (currentEventModifiers & EventModifiers.Shift) != 0;
			var alt = (currentEventModifiers & EventModifiers.Alt) != 0;
			var ctrlOnly = ctrl && !alt && !shift;

			switch (evt.keyCode)
			{
				case KeyCode.Backspace:
				{
					Backspace();
					return EditState.Continue;
				}
				case KeyCode.Delete:
				{
					ForwardSpace();
					return EditState.Continue;
				}
				case KeyCode.Home:
				{
					MoveTextStart(shift);
					return EditState.Continue;
				}
				case KeyCode.End:
				{
					MoveTextEnd(shift);
					return EditState.Continue;
				}
				case KeyCode.A:
				{
					if (ctrlOnly)
					{
						SelectAll();
						return EditState.Continue;
					}

					break;
				}
				case KeyCode.C:
				{
					if (ctrlOnly)
					{
						// In password mode an empty string is copied instead of the selection.
						Clipboard = inputType == InputType.Password ? "" : GetSelectedString();
						return EditState.Continue;
					}

					break;
				}
				case KeyCode.V:
				{
					if (ctrlOnly)
					{
						Append(Clipboard);
						return EditState.Continue;
					}

					break;
				}
				case KeyCode.X:
				{
					if (ctrlOnly)
					{
						Clipboard = inputType == InputType.Password ? "" : GetSelectedString();
						// Cut removes the selection after copying it, then notifies listeners,
						// because Delete itself sends no event.
						Delete();
						SendOnValueChangedAndUpdateLabel();
						return EditState.Continue;
					}

					break;
				}
				case KeyCode.LeftArrow:
				{
					MoveLeft(shift, ctrl);
					return EditState.Continue;
				}
				case KeyCode.RightArrow:
				{
					MoveRight(shift, ctrl);
					return EditState.Continue;
				}
				case KeyCode.UpArrow:
				{
					MoveUp(shift);
					return EditState.Continue;
				}
				case KeyCode.DownArrow:
				{
					MoveDown(shift);
					return EditState.Continue;
				}
				case KeyCode.Return:
				case KeyCode.KeypadEnter:
				{
					// Return ends editing unless the line type is MultiLineNewline (or
					// MultiLineNewlineForAll), where it falls through and inserts a newline.
					if (lineType != LineType.MultiLineNewline && lineType != LineType.MultiLineNewlineForAll)
					{
						return EditState.Finish;
					}

					break;
				}
				case KeyCode.Escape:
				{
					// Marks the edit as canceled so DeactivateInputField restores _originalText
					// before raising the end-edit event.
					_wasCanceled = true;
					return EditState.Finish;
				}
			}

			// Handle text insertion.
			var c = evt.character;
			// Don't allow return chars or tabs in single-line mode.
			if (MultiLine == false && (c == '\t' || c == '\r' || c == '\n'))
				return EditState.Continue;

			//  Convert carriage return and end-of-text characters to newline.
			if (c == '\r' || c == 3)
				c = '\n';
			// A key with no character arrives as '\0'; it passes IsValidChar, but Append(char)
			// drops it because it equals 0.
			if (IsValidChar(c))
			{
				Append(c);
			}

			// With an IME composition in progress, the label is refreshed even though no character
			// was inserted.
			if (c == 0)
			{
				if (CompositionString.Length > 0)
				{
					UpdateLabel();
				}
			}

			return EditState.Continue;
		}

		/// <summary>
		/// Does nothing without a selection and sends no change event. With text "abcdefg", anchor
		/// 2 and focus 5, the result is "ab" + "fg" = "abfg"; the marker receives the new text and
		/// the caret collapses to the lower end, 2.
		/// </summary>
		private void Delete()
		{
			if (_readOnly)
				return;

			if (_textComponent == null)
				return;

			if (CaretPositionInternal == CaretSelectPositionInternal)
				return;
			// The field's own marker edits _text; the text component's holds the label, masked for passwords.
			var tagMarker = TagMarker;
			if (CaretPositionInternal < CaretSelectPositionInternal)
			{
				_text = tagMarker.Substring(0, CaretPositionInternal) + tagMarker.Substring(CaretSelectPositionInternal, Length - CaretSelectPositionInternal);
				tagMarker.Text = _text;
				CaretSelectPositionInternal = CaretPositionInternal;
			}
			else
			{
				_text = tagMarker.Substring(0, CaretSelectPositionInternal) + tagMarker.Substring(CaretPositionInternal, Length - CaretPositionInternal);
				tagMarker.Text = _text;
				CaretPositionInternal = CaretSelectPositionInternal;
			}
		}

		/// <summary>
		/// Deletes the selection if there is one; otherwise removes the character after the caret,
		/// which stays in place. Past the end of Text nothing happens.
		/// </summary>
		private void ForwardSpace()
		{
			if (_readOnly)
				return;

			if (_textComponent == null)
				return;

			if (HasSelection)
			{
				Delete();
				SendOnValueChangedAndUpdateLabel();
			}
			else
			{
				if (CaretPositionInternal < Text.Length)
				{
					var tagMarker = TagMarker;
					_text = tagMarker.Remove(CaretPositionInternal, 1);
					tagMarker.Text = _text;
					SendOnValueChangedAndUpdateLabel();
				}
			}
		}

		/// <summary>
		/// Deletes the selection if there is one; otherwise removes the character before the caret
		/// and moves both ends back one. The component text written here is replaced by
		/// UpdateLabel's masked copy through SendOnValueChangedAndUpdateLabel.
		/// </summary>
		private void Backspace()
		{
			if (_readOnly)
				return;

			if (_textComponent == null)
				return;

			if (HasSelection)
			{
				Delete();
				SendOnValueChangedAndUpdateLabel();
			}
			else
			{
				if (CaretPositionInternal > 0)
				{
					_text = TagMarker.Remove(CaretPositionInternal - 1, 1);
					_textComponent.Text = _text;
					CaretSelectPositionInternal = CaretPositionInternal = CaretPositionInternal - 1;
					SendOnValueChangedAndUpdateLabel();
				}
			}
		}

		/// <summary>
		/// Replaces any selection first, so the limit is checked on the text after deletion. With a
		/// limit of 5 and "abcde" selected, typing deletes it and then inserts; with no selection
		/// the key is dropped. Both caret ends move past the inserted text, and listeners are
		/// notified.
		/// </summary>
		private void Insert(char c)
		{
			if (_readOnly)
				return;

			if (_textComponent == null)
				return;

			var replace = c.ToString();
			Delete();

			// Can't go past the character limit
			if (CharacterLimit > 0 && !(Text.Length < CharacterLimit))
				return;

			// Get the length of the _text before insert.
			var beforeLengh = Length;

			_text = TagMarker.Insert(_caretPosition, replace);
			_textComponent.Text = _text;
			// Get the length of the _text after insert.
			var afterLengh = Length;

			// Check to see if the text has been modified. This is needed because the can potentially add more than 1 character at a time
			if (afterLengh - beforeLengh == replace.Length)
			{
				CaretPositionInternal = CaretSelectPositionInternal = CaretPositionInternal + replace.Length;
			}
			else
			{
				CaretPositionInternal = CaretSelectPositionInternal = CaretPositionInternal + replace.Length;
			}

			SendOnValueChanged();
		}

		/// <summary>
		/// Only 127 is rejected; every other character, control characters included, returns true.
		/// </summary>
		private static bool IsValidChar(char c)
		{
			// Delete key on mac
			if (c == 127)
				return false;
			// Accept newline and tab
			if (c == '\t' || c == '\n')
				return true;
			return true;
		}

		/// <summary>
		/// Used for clipboard paste. Characters below space are dropped except tab, carriage return
		/// and newline, and each remaining character goes through the full single-character path,
		/// including validation and the limit. It does nothing while a touch keyboard handles
		/// input.
		/// </summary>
		protected virtual void Append(string input)
		{
			if (_readOnly) return;
			if (!InPlaceEditing())
				return;

			for (int i = 0, imax = input.Length; i < imax; ++i)
			{
				var c = input[i];
				if (c >= ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\n')
				{
					Append(c);
				}
			}
		}

		/// <summary>
		/// Validation sees the text and the lower end of the selection as the insert position. A
		/// custom delegate wins over the built-in validators, and a result of '\0' discards the
		/// character before Insert is reached.
		/// </summary>
		protected virtual void Append(char input)
		{
			if (_readOnly)
				return;

			if (!InPlaceEditing())
				return;

			var caretPos = Math.Min(SelectionFocusPosition, SelectionAnchorPosition);
			// Validate the input with the custom validator if there is one, otherwise with the built-in character validation
			if (onValidateInput != null)
				input = onValidateInput(Text, caretPos, input);
			else if (characterValidation != CharacterValidation.None)
				input = Validate(Text, caretPos, input);

			if (input == 0)
				return;

			Insert(input);
		}

		/// <summary>
		/// False when no event system or input module exists.
		/// </summary>
		public bool TouchSupported => Input != null && Input.touchSupported;

		public IMECompositionMode ImeCompositionMode
		{
			set
			{
				if (Input != null)
					Input.imeCompositionMode = value;
			}
		}

		public string CompositionString
		{
			get
			{
				// Falls back to the static UnityEngine.Input when no input module is available;
				// the full name is needed because the Input property here hides that class.
				return Input != null ? Input.compositionString : UnityEngine.Input.compositionString;
			}
		}

		public Vector2 CompositionCursorPos
		{
			set
			{
				if (Input != null)
					Input.compositionCursorPos = value;
			}
		}

		/// <summary>
		/// The current input module's BaseInput, or null when there is no event system or module.
		/// </summary>
		private static BaseInput Input
		{
			get
			{
				if (EventSystem.current && EventSystem.current.currentInputModule)
					return EventSystem.current.currentInputModule.input;

				return null;
			}
		}

		public TextAnchor Alignment
		{
			get => TextComponent.Alignment;
			set { TextComponent.Alignment = value; }
		}

		public float LineSpacing
		{
			get => TextComponent.LineSpacing;
			set { TextComponent.LineSpacing = value; }
		}

		/// <summary>
		/// Reads from the field's own TagMarker, which is null until OnEnable or the TextComponent
		/// setter creates it.
		/// </summary>
		public T GetMarker<T>() where T : IMarker, new()
		{
			return TagMarker.GetMarker<T>();
		}

		/// <summary>
		/// The styling methods below each fetch the marker of one tag type and forward the start
		/// and end character indices to it; Get methods read the style over the range, Set applies
		/// it and Un removes it.
		/// </summary>
		public Color GetBgColor(int startCharIdx, int endCharIdx) { return GetMarker<BgColorMarker>().GetColor(startCharIdx, endCharIdx); }
		public void SetBgColor(int startCharIdx, int endCharIdx, Color col) { GetMarker<BgColorMarker>().SetColor(startCharIdx, endCharIdx, col); }
		public void UnBgColor(int startCharIdx, int endCharIdx) { GetMarker<BgColorMarker>().UnColor(startCharIdx, endCharIdx); }
		public bool GetBold(int startCharIdx, int endCharIdx) { return GetMarker<BoldMarker>().GetBold(startCharIdx, endCharIdx); }
		public void SetBold(int startCharIdx, int endCharIdx) { GetMarker<BoldMarker>().SetBold(startCharIdx, endCharIdx); }
		public void UnBold(int startCharIdx, int endCharIdx) { GetMarker<BoldMarker>().UnBold(startCharIdx, endCharIdx); }
		public Color GetColor(int startCharIdx, int endCharIdx) { return GetMarker<FontColorMarker>().GetColor(startCharIdx, endCharIdx); }
		public void SetColor(int startCharIdx, int endCharIdx, Color col) { GetMarker<FontColorMarker>().SetColor(startCharIdx, endCharIdx, col); }
		public void UnColor(int startCharIdx, int endCharIdx) { GetMarker<FontColorMarker>().UnColor(startCharIdx, endCharIdx); }
		public string GetFont(int startCharIdx, int endCharIdx) { return GetMarker<FontMarker>().GetFont(startCharIdx, endCharIdx); }

		public void SetFont(int startCharIdx, int endCharIdx, string font) { GetMarker<FontMarker>().SetFont(startCharIdx, endCharIdx, font); }

		public void UnFont(int startCharIdx, int endCharIdx) { GetMarker<FontMarker>().UnFont(startCharIdx, endCharIdx); }

		public int GetSize(int startCharIdx, int endCharIdx) { return GetMarker<FontSizeMarker>().GetSize(startCharIdx, endCharIdx); }
		public void SetSize(int startCharIdx, int endCharIdx, int size) { GetMarker<FontSizeMarker>().SetSize(startCharIdx, endCharIdx, size); }

		public void UnSize(int startCharIdx, int endCharIdx) { GetMarker<FontSizeMarker>().UnSize(startCharIdx, endCharIdx); }

		public string GetHyperlink(int startCharIdx, int endCharIdx) { return GetMarker<HyperlinkMarker>().GetUrl(startCharIdx, endCharIdx); }

		public void SetHyperlink(int startCharIdx, int endCharIdx, string url) { GetMarker<HyperlinkMarker>().SetHyperlink(startCharIdx, endCharIdx, url); }
		public void UnHyperlink(int startCharIdx, int endCharIdx) { GetMarker<HyperlinkMarker>().UnHyperlink(startCharIdx, endCharIdx); }
		public bool GetItalic(int startCharIdx, int endCharIdx) { return GetMarker<ItalicMarker>().GetItalic(startCharIdx, endCharIdx); }
		public void SetItalic(int startCharIdx, int endCharIdx) { GetMarker<ItalicMarker>().SetItalic(startCharIdx, endCharIdx); }
		public void UnItalic(int startCharIdx, int endCharIdx) { GetMarker<ItalicMarker>().UnItalic(startCharIdx, endCharIdx); }
		public bool GetPinyin(int startCharIdx, int endCharIdx) { return GetMarker<PinyinMarker>().GetPinyin(startCharIdx, endCharIdx); }

		public void SetPinyin(int startCharIdx, int endCharIdx)
		{
			GetMarker<PinyinMarker>().SetPinyin(startCharIdx, endCharIdx);
			throw new NotImplementedException();
		}

		public void UnPinyin(int startCharIdx, int endCharIdx)
		{
			GetMarker<PinyinMarker>().UnPinyin(startCharIdx, endCharIdx);
			throw new NotImplementedException();
		}

		public bool GetStrike(int startCharIdx, int endCharIdx) { return GetMarker<StrikeMarker>().GetStrike(startCharIdx, endCharIdx); }
		public void SetStrike(int startCharIdx, int endCharIdx) { GetMarker<StrikeMarker>().SetStrike(startCharIdx, endCharIdx); }
		public void UnStrike(int startCharIdx, int endCharIdx) { GetMarker<StrikeMarker>().UnStrike(startCharIdx, endCharIdx); }
		public bool GetSub(int startCharIdx, int endCharIdx) { return GetMarker<SubMarker>().GetSub(startCharIdx, endCharIdx); }
		public void SetSub(int startCharIdx, int endCharIdx) { GetMarker<SubMarker>().SetSub(startCharIdx, endCharIdx); }
		public void UnSub(int startCharIdx, int endCharIdx) { GetMarker<SubMarker>().UnSub(startCharIdx, endCharIdx); }
		public bool GetSup(int startCharIdx, int endCharIdx) { return GetMarker<SupMarker>().GetSup(startCharIdx, endCharIdx); }
		public void SetSup(int startCharIdx, int endCharIdx) { GetMarker<SupMarker>().SetSup(startCharIdx, endCharIdx); }
		public void UnSup(int startCharIdx, int endCharIdx) { GetMarker<SupMarker>().UnSup(startCharIdx, endCharIdx); }

		public bool GetUnderline(int startCharIdx, int endCharIdx) { return GetMarker<UnderlineMarker>().GetUnderline(startCharIdx, endCharIdx); }

		public void SetUnderline(int startCharIdx, int endCharIdx) { GetMarker<UnderlineMarker>().SetUnderline(startCharIdx, endCharIdx); }
		public void UnUnderline(int startCharIdx, int endCharIdx) { GetMarker<UnderlineMarker>().UnUnderline(startCharIdx, endCharIdx); }

		public RichText.Core.Tags.OutlineTag.Outline GetOutline(int startCharIdx, int endCharIdx) { return GetMarker<OutlineMarker>().Get(startCharIdx, endCharIdx); }

		public void SetOutline(int startCharIdx, int endCharIdx, RichText.Core.Tags.OutlineTag.Outline outline) { GetMarker<OutlineMarker>().SetOutline(startCharIdx, endCharIdx, outline); }

		public void UnOutline(int startCharIdx, int endCharIdx) { GetMarker<OutlineMarker>().UnOutline(startCharIdx, endCharIdx); }

		/// <summary>
		/// Inserts placeholder data at a character index through the placeholder marker.
		/// </summary>
		public void AddVirtualChar(int index, string charData) { GetMarker<PlaceholderMarker>().AddPlaceholder(index, charData); }

		/// <summary>
		/// SetNormalizedPosition returns without change while this is false, and the scrollbar is
		/// hidden regardless of its visibility mode.
		/// </summary>
		public bool vertical
		{
			get => _vertical;
			set => _vertical = value;
		}

		
		[SerializeField] private bool _vertical;

		/// <summary>
		/// Changing the visibility mode queues a layout rebuild.
		/// </summary>
		public ScrollbarVisibility verticalScrollbarVisibility
		{
			get => _verticalScrollbarVisibility;
			set
			{
				_verticalScrollbarVisibility = value;
				SetDirtyCaching();
			}
		}

		
		[SerializeField] private ScrollbarVisibility _verticalScrollbarVisibility;

		/// <summary>
		/// Moves the value-changed listener from the old scrollbar to the new one, so dragging only
		/// the current scrollbar scrolls the text.
		/// </summary>
		public Scrollbar verticalScrollbar
		{
			get => _verticalScrollbar;
			set
			{
				if (_verticalScrollbar) _verticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
				_verticalScrollbar = value;
				if (_verticalScrollbar) _verticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
				SetDirtyCaching();
			}
		}

		
		[SerializeField] private Scrollbar _verticalScrollbar;

		/// <summary>
		/// Returns 1 or 0 when the content fits in the view, depending on whether the offset is
		/// positive. Otherwise it is the offset over the hidden length: content 300, view 100 and
		/// offset 50 give 50 / 200 = 0.25.
		/// </summary>
		public float verticalNormalizedPosition
		{
			get
			{
				UpdateBounds();
				if (_contentSize.y <= _viewSize.y)
					return _contentOffset.y > 0 ? 0 : 1;
				return Mathf.Clamp01(_contentOffset.y / (_contentSize.y - _viewSize.y));
			}
			set => SetNormalizedPosition(value, 1);
		}

		/// <summary>
		/// Always true outside play mode; in play mode it needs the content to exceed the view by
		/// more than 0.01.
		/// </summary>
		private bool vScrollingNeeded
		{
			get
			{
				if (Application.isPlaying)
					return _contentSize.y > (_viewSize.y + 0.01f);
				return true;
			}
		}

		// on enable.
		private void OnScrollbarModuleEnable()
		{
			if (_verticalScrollbar) _verticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);

			CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
		}

		// on disable.
		private void OnScrollbarModuleDisable()
		{
			CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);

			if (_verticalScrollbar) _verticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
		}

		private void SetVerticalNormalizedPosition(float value)
		{
			SetNormalizedPosition(value, 1);
		}

		/// <summary>
		/// Moves the content by value times the hidden length on the given axis: value 0.25 with
		/// 200 hidden gives a y offset of 50. Changes of 0.01 or less are ignored, which keeps the
		/// scrollbar's own callback from re-applying the same position.
		/// </summary>
		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (!vertical)
				return;

			UpdateBounds();
			var hiddenLength = _contentSize[axis] - _viewSize[axis];
			if (_textComponent != null)
			{
				var position = _textComponent.ContentOffset;
				position.y = value * hiddenLength;
				if (Mathf.Abs(_textComponent.ContentOffset.y - position.y) > 0.01f)
				{
					_textComponent.ContentOffset = position;
					UpdateBounds();
				}
			}
		}

		/// <summary>
		/// Offset, content size and view size are all refreshed together by UpdateBounds, in the
		/// text's local units.
		/// </summary>
		private Vector2 _contentOffset;

		private Vector2 _contentSize;

		private Vector2 _viewSize;

		// *** Scrollbar Part.
		// ---- prev datas ----

		private Vector2 _prevContentSize;
		private Vector2 _prevContentOffset;
		private Vector2 _prevViewSize;

		/// <summary>
		/// Runs every frame from LateUpdate. Bounds are re-read, the scrollbar's size and value are
		/// written only when offset, content size or view size differ from the snapshot, and
		/// visibility is re-evaluated every frame.
		/// </summary>
		private void OnScrollbarLateUpdate()
		{
			if (_textComponent == null)
				return;
			UpdateBounds();
			var offset = CalculateOffset(Vector2.zero);
			if (_contentOffset != _prevContentOffset ||
				_contentSize != _prevContentSize ||
				_viewSize != _prevViewSize)
			{
				UpdateScrollbars(offset);
				UpdatePrevData();
			}

			UpdateScrollbarVisibility();
		}

		private void UpdateScrollbarVisibility()
		{
			UpdateOneScrollbarVisibility(vScrollingNeeded, _vertical, _verticalScrollbarVisibility, _verticalScrollbar);
		}

		/// <summary>
		/// The axis flag wins first: a disabled axis hides the scrollbar. Permanent keeps it shown;
		/// any other mode shows it only when scrolling is needed. SetActive is called only when the
		/// state really changes.
		/// </summary>
		private static void UpdateOneScrollbarVisibility(bool xScrollingNeeded, bool xAxisEnabled, ScrollbarVisibility scrollbarVisibility, Scrollbar scrollbar)
		{
			if (scrollbar)
			{
				if (!xAxisEnabled)
				{
					if (scrollbar.gameObject.activeSelf != xAxisEnabled)
						scrollbar.gameObject.SetActive(xAxisEnabled);
				}

				// permanent.
				else if (scrollbarVisibility == ScrollbarVisibility.Permanent)
				{
					if (scrollbar.gameObject.activeSelf != xAxisEnabled)
						scrollbar.gameObject.SetActive(xAxisEnabled);
				}
				else
				{
					if (scrollbar.gameObject.activeSelf != xScrollingNeeded)
						scrollbar.gameObject.SetActive(xScrollingNeeded);
				}
			}
		}


		/// <summary>
		/// Returns Vector2.zero for any delta, so UpdateScrollbars sizes the handle from the view
		/// and content sizes alone.
		/// </summary>
		private Vector2 CalculateOffset(Vector2 delta)
		{
			var offset = Vector2.zero;

			return offset;
		}

		/// <summary>
		/// Content extents come from the text component's populator in pixels and are divided by
		/// PixelsPerUnit to match the view rect's units.
		/// </summary>
		protected void UpdateBounds()
		{
			if (_textComponent == null)
				return;

			var viewRect = TextComponent.rectTransform.rect;
			var contentBounds = _textComponent.CachedTextPopulator.RectExtents;

			_viewSize = viewRect.size;
			_contentOffset = _textComponent.ContentOffset;
			_contentSize = contentBounds.size / _textComponent.PixelsPerUnit;
		}

		/// <summary>
		/// Handle size is the visible share of the content: a view of 100 over content of 400 gives
		/// 0.25; empty content gives a full-size handle.
		/// </summary>
		private void UpdateScrollbars(Vector2 offset)
		{
			if (_verticalScrollbar)
			{
				if (_contentSize.y > 0)
					_verticalScrollbar.size = Mathf.Clamp01((_viewSize.y - Mathf.Abs(offset.y)) / _contentSize.y);
				else
					_verticalScrollbar.size = 1;

				_verticalScrollbar.value = verticalNormalizedPosition;
			}
		}

		//prev datas.
		protected void UpdatePrevData()
		{
			_prevContentOffset = _contentOffset;
			_prevContentSize = _contentSize;
			_prevViewSize = _viewSize;
		}

		/// <summary>
		/// Skipped while the component is inactive; otherwise queues both this element and its
		/// RectTransform for layout rebuild.
		/// </summary>
		protected void SetDirtyCaching()
		{
			if (!IsActive())
				return;
			CanvasUpdateRegistry.RegisterCanvasElementForLayoutRebuild(this);
			LayoutRebuilder.MarkLayoutForRebuild(GetComponent<RectTransform>());
		}

		private RectTransform _rectTransform;

		public RectTransform rectTransform => _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());

		/// <summary>
		/// Writes go through FixOffset, so the stored offset is clamped.
		/// </summary>
		private Vector2 ContentOffset
		{
			get => _textComponent != null ? _textComponent.ContentOffset : Vector2.zero;
			set
			{
				if (_textComponent == null) return;
				FixOffset(value);
			}
		}

		private ContentSizeFitter _contentSizeFitter;

		public ContentSizeFitter ContentSizeFitter
		{
			get
			{
				if (_contentSizeFitter == null)
					_contentSizeFitter = GetComponent<ContentSizeFitter>();
				return _contentSizeFitter;
			}
		}

		/// <summary>
		/// Limits x to 0 or below and y to 0 or above, so the content only shifts left or up: (5,
		/// -3) becomes (0, 0).
		/// </summary>
		private void FixOffset(Vector2 value)
		{
			if (_textComponent == null) return;
			var position = value;
			position.x = Mathf.Min(0, position.x);
			position.y = Mathf.Max(0, position.y);
			_textComponent.ContentOffset = position;
		}

		Transform ICanvasElement.transform => transform;

		bool IBehaviour.enabled
		{
			get => base.enabled;
			set => base.enabled = value;
		}

		#region OnEditor

		/// <summary>
		/// On the listed mobile platforms this returns the stored setting; every other platform
		/// returns true, so the caret mesh in UpdateGeometry is drawn there. The setter writes the
		/// same field as HideMobileInput.
		/// </summary>
		public bool ShouldHideMobileInput
		{
			get
			{
				switch (Application.platform)
				{
					case RuntimePlatform.Android:
					case RuntimePlatform.IPhonePlayer:
					case RuntimePlatform.TizenPlayer:
					case RuntimePlatform.tvOS:
						return _hideMobileInput;
				}

				return true;
			}
			set => SetPropertyUtility.SetStruct(ref _hideMobileInput, value);
		}

		public bool HideMobileInput
		{
			get => _hideMobileInput;
			set => SetPropertyUtility.SetStruct(ref _hideMobileInput, value);
		}

		/// <summary>
		/// On tvOS, selection alone does not activate editing.
		/// </summary>
		private bool ShouldActivateOnSelect => Application.platform != RuntimePlatform.tvOS;

		/// <summary>
		/// The equality check runs before null and character cleanup, so only a value identical to
		/// the current text returns early. Nulls are removed, and single-line fields also lose
		/// newlines and tabs; SetText then applies validation and the character limit.
		/// </summary>
		public string Text
		{
			get => _text;
			set
			{
				if (Text == value)
					return;
				
				if (value == null)
					value = "";

				value = value.Replace("\0", string.Empty); // remove stray nulls
				if (_lineType == LineType.SingleLine)
					value = value.Replace("\n", "").Replace("\t", ""); // remove newline and tab characters

				SetText(value);
				// If we are not running then skip to send onValueChange and update text.
				if (!Application.isPlaying)
				{
					SendOnValueChangedAndUpdateLabel();
					return;
				}

				// An open touch keyboard is given the new text so it stays in step with the field.
				if ( Keyboard!=null)
					Keyboard.text = _text;

				// The caret fields are clamped to the new length directly: a caret at 8 with new
				// text "abc" moves both ends to 3.
				if (_caretPosition > _text.Length)
					_caretPosition = _caretSelectPosition = _text.Length;
				else if (_caretSelectPosition > _text.Length)
					_caretSelectPosition = _text.Length;

				SendOnValueChangedAndUpdateLabel();
			}
		}

		public bool IsFocused => _allowInput;

		/// <summary>
		/// Callbacks are removed from the previous component and its offset reset before the swap.
		/// When the reference changes, a fresh tag center and marker are built for the new
		/// component, the current text is pushed to it, and dirty-vertices and dirty-material
		/// callbacks are registered so label and caret follow its changes.
		/// </summary>
		public RichText.Core.RichText TextComponent
		{
			get => _textComponent;
			set
			{
				if (_textComponent != null)
				{
					_textComponent.ContentOffset = Vector2.zero; // Do not RefreshContentOffset, either.


					_textComponent.UnregisterDirtyVerticesCallback(MarkGeometryAsDirty);
					_textComponent.UnregisterDirtyVerticesCallback(UpdateLabel);
					_textComponent.UnregisterDirtyMaterialCallback(UpdateCaretMaterial);
				}

				if (SetPropertyUtility.SetClass(ref _textComponent, value))
				{
					EnforceTextHOverflow();
					if (_textComponent != null)
					{
						var factory = new NativeFactory();
						var tagCenter = factory.CreateTagCenter(_textComponent.FontManager);
						TagMarker = factory.CreateTagMarker(tagCenter, this);
						_textComponent.Text = _text;
						_textComponent.RegisterDirtyVerticesCallback(MarkGeometryAsDirty);
						_textComponent.RegisterDirtyVerticesCallback(UpdateLabel);
						_textComponent.RegisterDirtyMaterialCallback(UpdateCaretMaterial);
					}
				}
			}
		}

		/// <summary>
		/// The field's own marker, built by NativeFactory in OnEnable and the TextComponent setter;
		/// edits to _text go through it.
		/// </summary>
		public ITagMarker TagMarker { get; private set; }

		public Graphic Placeholder
		{
			get => _placeholder;
			set { SetPropertyUtility.SetClass(ref _placeholder, value); }
		}

		public SubmitEvent OnEndEdit
		{
			get => _onEndEdit;
			set { SetPropertyUtility.SetClass(ref _onEndEdit, value); }
		}

		public OnChangeEvent OnValueChanged
		{
			get => _onValueChanged;
			set { SetPropertyUtility.SetClass(ref _onValueChanged, value); }
		}

		/// <summary>
		/// Negative values are stored as 0, and 0 means no limit in SetText, Insert and the
		/// touch-keyboard path.
		/// </summary>
		public int CharacterLimit
		{
			get => _characterLimit;
			set
			{
				if (SetPropertyUtility.SetStruct(ref _characterLimit, Math.Max(0, value)))
					UpdateLabel();
			}
		}

		/// <summary>
		/// Any explicit keyboard type switches the content type to Custom.
		/// </summary>
		public TouchScreenKeyboardType KeyboardType
		{
			get => _keyboardType;
			set
			{
				if (SetPropertyUtility.SetStruct(ref _keyboardType, value))
					SetToCustom();
			}
		}

		public bool ReadOnly
		{
			get => _readOnly;
			set => _readOnly = value;
		}

		/// <summary>
		/// Backed by the system copy buffer, so copy and paste work with other applications.
		/// </summary>
		private static string Clipboard
		{
			get => GUIUtility.systemCopyBuffer;
			set => GUIUtility.systemCopyBuffer = value;
		}

		/// <summary>
		/// Used by UpdateLabel to build the password mask, one character per character of _text.
		/// </summary>
		public char AsteriskChar
		{
			get => _asteriskChar;
			set
			{
				if (SetPropertyUtility.SetStruct(ref _asteriskChar, value))
					UpdateLabel();
			}
		}

		public bool WasCanceled => _wasCanceled;

		// ---- Properties ----


		protected void OnValidate()
		{
			// This method hides, rather than overrides, a base OnValidate. The nearest non-public
			// instance OnValidate above this class is found and run on this object.
			InvokeEditorOnValidate(this);

			// Re-applies the content type preset, wrapping and a non-negative character limit
			// whenever values change in the inspector.
			EnforceContentType();
			EnforceTextHOverflow();

			_characterLimit = Math.Max(0, _characterLimit);

			// This can be invoked before OnEnabled is called. So we shouldn't be accessing other objects, before OnEnable is called.
			if (!IsActive())
				return;

			UpdateLabel();
			if (_allowInput)
				SetCaretActive();
		}

		/// <summary>
		/// Starts at Selectable and walks up the base types. Expression.GetActionType builds a
		/// delegate type from the method's parameters, the delegate is bound to this instance, and
		/// DynamicInvoke passes no arguments, which matches a parameterless OnValidate. Only the
		/// first match runs.
		/// </summary>
		private void InvokeEditorOnValidate(object behaviour)
		{
			var classType = typeof(RichInputField);
			var baseType = classType.BaseType;
			while (baseType != null)
			{
				var methodInfo = baseType.GetMethod("OnValidate",
					BindingFlags.NonPublic | BindingFlags.Instance);
				if (methodInfo != null)
				{
					var param = new List<Type>(methodInfo.GetParameters().Select(p => p.ParameterType));
					var delegateClass = Expression.GetActionType(param.ToArray());
					var delegateInstance = Delegate.CreateDelegate(delegateClass, this, methodInfo);
					delegateInstance.DynamicInvoke();
					break;
				}

				baseType = baseType.BaseType;
			}
		}

		/// <summary>
		/// Ensures _text is non-null, then, if a text component is assigned, rebuilds the tag
		/// marker, pushes the text, resets the offset, registers callbacks and refreshes the label.
		/// The marker is recreated on every enable.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			
			if (_text == null)
				_text = string.Empty;

			UpdateCaretMaterial();// 初始化

			if (_textComponent != null)
			{
				var factory = new NativeFactory();
				var tagCenter = factory.CreateTagCenter(_textComponent.FontManager);
				TagMarker = factory.CreateTagMarker(tagCenter, this);
				_textComponent.Text = _text;
				_textComponent.ContentOffset = Vector2.zero; // Do not RefreshContentOffset, either.
				_textComponent.RegisterDirtyVerticesCallback(MarkGeometryAsDirty);
				_textComponent.RegisterDirtyVerticesCallback(UpdateLabel);
				_textComponent.RegisterDirtyMaterialCallback(UpdateCaretMaterial);
				UpdateLabel();
			}
			OnScrollbarModuleEnable();
		}

		/// <summary>
		/// Deactivation runs first, so a focused field still raises its end-edit event. Callbacks
		/// and rebuild registration are removed, the caret renderer is cleared, and the mesh is
		/// destroyed; InputMesh creates a new one on demand.
		/// </summary>
		protected override void OnDisable()
		{
			_blinkCoroutine = null;
			DeactivateInputField();
			if (_textComponent != null)
			{
				_textComponent.UnregisterDirtyVerticesCallback(MarkGeometryAsDirty);
				_textComponent.UnregisterDirtyVerticesCallback(UpdateLabel);
				_textComponent.UnregisterDirtyMaterialCallback(UpdateCaretMaterial);
			}

			CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
			if (_cachedInputRenderer != null)
				_cachedInputRenderer.Clear();
			if (_mesh != null)
				DestroyImmediate(_mesh);
			_mesh = null;
			OnScrollbarModuleDisable();
			base.OnDisable();
		}


		/// <summary>
		/// Desktop activation selects the whole text.
		/// </summary>
		protected void OnFocus()
		{
			SelectAll();
		}

		/// <summary>
		/// True where no touch-screen keyboard exists; typing is then handled here, while touch
		/// platforms sync from the keyboard in LateUpdate.
		/// </summary>
		private bool  InPlaceEditing()
		{
			return  !TouchScreenKeyboard.isSupported;
		}

		/// <summary>
		/// Copies the keyboard's selection start and end onto anchor and focus; on any change the
		/// blink restarts visible and the label is refreshed.
		/// </summary>
		private void UpdateCaretFromKeyboard()
		{
			var selectionRange = Keyboard.selection;
			var selectionStart = selectionRange.start;
			var selectionEnd = selectionRange.end;
			var changed = false;

			if (CaretPositionInternal != selectionStart)
			{
				changed = true;
				CaretPositionInternal = selectionStart;
			}

			if (CaretSelectPositionInternal != selectionEnd)
			{
				CaretSelectPositionInternal = selectionEnd;
				changed = true;
			}

			if (changed)
			{
				_blinkStartTime = Time.unscaledTime;
				UpdateLabel();
			}
		}

		/// <summary>
		/// Runs every frame: scrollbars first, then any deferred activation, then caret-object
		/// alignment, then touch-keyboard syncing.
		/// </summary>
		protected virtual void LateUpdate()
		{
			// 滞后更新属性框
			OnScrollbarLateUpdate();

			// 激活消息转换为输入框激活状态
			if (_shouldActivateNextUpdate)
			{
				// Activation requested by ActivateInputField or OnSubmit happens here, one frame
				// later; the frame that activates skips the keyboard sync below.
				if (!IsFocused)
				{
					ActivateInputFieldInternal();
					_shouldActivateNextUpdate = false;
					return;
				}
				else
				{
					_shouldActivateNextUpdate = false;
				}
			}

			AssignPositioningIfNeeded();


			// 平台输入框输入支持
			if (InPlaceEditing() || !IsFocused)
				return;

			// A missing or finished keyboard ends editing. Its text is copied back unless
			// read-only, and its cancel state is recorded before deselection.
			if (Keyboard == null || Keyboard.done)
			{
				if (Keyboard != null)
				{
					if (!_readOnly)
						Text = Keyboard.text;
					if (Keyboard.wasCanceled)
						_wasCanceled = true;
				}

				OnDeselect(null);
				return;
			}

			var str = Keyboard.text;

			if (_text != str)
			{
				if (_readOnly)
				{
					Keyboard.text = _text;
				}
				else
				{
					// The field text is rebuilt from the keyboard string one character at a time,
					// with carriage returns and end-of-text mapped to newlines and each character
					// validated against the text built so far.
					_text = "";
					for (var i = 0; i < str.Length; ++i)
					{
						var c = str[i];
						if (c == '\r' || c == 3)
							c = '\n';

						if (onValidateInput != null)
							c = onValidateInput(_text, _text.Length, c);
						else if (characterValidation != CharacterValidation.None)
							c = Validate(_text, _text.Length, c);
						// In MultiLineSubmit, a newline ends editing: the keyboard is reset to the
						// text built before it and the field deselects.
						if (lineType == LineType.MultiLineSubmit && c == '\n')
						{
							Keyboard.text = _text;
							OnDeselect(null);
							return;
						}

						if (c != 0)
							_text += c;
					}

					// A limit of 4 with keyboard text "hello" leaves "hell", which is then written
					// back to the keyboard below.
					if (CharacterLimit > 0 && _text.Length > CharacterLimit)
						_text = _text.Substring(0, CharacterLimit);

					if (Keyboard.canGetSelection)
					{
						UpdateCaretFromKeyboard();
					}
					else
					{
						CaretPositionInternal = CaretSelectPositionInternal = _text.Length;
					}

					// Input field automatically truncates extra input but Keyboard doesn't.
					if (_text != str) Keyboard.text = _text;

					SendOnValueChangedAndUpdateLabel();
				}
			}
			else if (Keyboard.canGetSelection)
			{
				UpdateCaretFromKeyboard();
			}

			if (Keyboard.done)
			{
				if (Keyboard.wasCanceled)
					_wasCanceled = true;

				OnDeselect(null);
			}
		}

		/// <summary>
		/// Uses the text component's populator with a position local to the text's RectTransform.
		/// </summary>
		protected int GetCharacterIndexFromPosition(Vector2 pos)
		{
			return _textComponent.CachedTextPopulator.GetCharacterIndexFromPosition(pos);
		}

		/// <summary>
		/// Drag and pointer handling need an active, interactable field, the left button, a text
		/// component and no open touch keyboard.
		/// </summary>
		private bool MayDrag(PointerEventData eventData)
		{
			return IsActive() &&
			       IsInteractable() &&
			       eventData.button == PointerEventData.InputButton.Left &&
			       _textComponent != null &&
			       Keyboard == null;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
				return;

			_updateDrag = true;
		}

		/// <summary>
		/// Moves only the focus to the character under the pointer, so the anchor set on pointer
		/// down stays and a selection forms. Leaving the text rect starts one auto-scroll
		/// coroutine.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
				return;

			Vector2 localMousePos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(TextComponent.rectTransform, eventData.position, eventData.pressEventCamera,
				out localMousePos);
			CaretSelectPositionInternal = GetCharacterIndexFromPosition(localMousePos);
			MarkGeometryAsDirty();

			_dragPositionOutOfBounds = !RectTransformUtility.RectangleContainsScreenPoint(
				TextComponent.rectTransform, eventData.position, eventData.pressEventCamera);


			if (_dragPositionOutOfBounds && _dragCoroutine == null)
				_dragCoroutine = StartCoroutine(MouseDragOutsideRect(eventData));

			eventData.Use();
		}

		/// <summary>
		/// Repeats while the drag continues outside the rect. Multi-line fields extend by whole
		/// lines up or down, single-line fields by one character left or right. Each step waits in
		/// real time, so time scale does not affect it.
		/// </summary>
		private IEnumerator MouseDragOutsideRect(PointerEventData eventData)
		{
			while (_updateDrag && _dragPositionOutOfBounds)
			{
				Vector2 localMousePos;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(
					TextComponent.rectTransform, eventData.position, eventData.pressEventCamera, out localMousePos);

				var rect = TextComponent.rectTransform.rect;

				if (MultiLine)
				{
					if (localMousePos.y > rect.yMax)
						MoveUp(true, true);
					else if (localMousePos.y < rect.yMin)
						MoveDown(true, true);
				}
				else
				{
					if (localMousePos.x < rect.xMin)
						MoveLeft(true, false);
					else if (localMousePos.x > rect.xMax)
						MoveRight(true, false);
				}

				UpdateLabel();
				var delay = MultiLine ? KVScrollSpeed : KHScrollSpeed;
				yield return new WaitForSecondsRealtime(delay);
			}

			_dragCoroutine = null;
		}

		/// <summary>
		/// Clearing _updateDrag ends the auto-scroll loop on its next check.
		/// </summary>
		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (!MayDrag(eventData))
				return;

			_updateDrag = false;
		}

		/// <summary>
		/// A hook returning true takes over the press entirely.
		/// </summary>
		public override void OnPointerDown(PointerEventData eventData)
		{
			// 存在针对点击事件重写的HOOK子类,则执行这一段实现,退出默认OnPointerDown方法
			if (HookPointerDownFunc != null && HookPointerDownFunc())
				return;

			if (!MayDrag(eventData))
				return;

			EventSystem.current.SetSelectedGameObject(gameObject, eventData);

			// Focus is captured before the base call, so the first press only activates and a
			// later press positions the caret.
			var hadFocus = _allowInput;
			base.OnPointerDown(eventData);

			// On touch platforms with no active keyboard, the press goes to OnSelect and
			// activation instead of placing the caret.
			if (!InPlaceEditing())
			{
				if (Keyboard == null || !Keyboard.active)
				{
					OnSelect(eventData);
					return;
				}
			}

			if (hadFocus)
			{
				Vector2 localMousePos;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(TextComponent.rectTransform, eventData.position, eventData.pressEventCamera,
					out localMousePos);
				// Collapses both ends at the pressed character, removing any selection.
				CaretSelectPositionInternal = CaretPositionInternal = GetCharacterIndexFromPosition(localMousePos);
			}

			UpdateLabel();
			eventData.Use();
		}

		/// <summary>
		/// Listeners receive the new Text before the label is redrawn.
		/// </summary>
		private void SendOnValueChangedAndUpdateLabel()
		{
			SendOnValueChanged();
			UpdateLabel();
		}

		private void SendOnValueChanged()
		{
			UISystemProfilerApi.AddMarker("RichInputField.value", this);
			OnValueChanged?.Invoke(Text);
		}

		protected void SendOnSubmit()
		{
			UISystemProfilerApi.AddMarker("RichInputField.onSubmit", this);
			OnEndEdit?.Invoke(_text);
		}

		/// <summary>
		/// UpdateLabel is also registered as the text component's dirty-vertices callback; the flag
		/// stops a nested call while this one updates the component.
		/// </summary>
		protected void UpdateLabel()
		{
			if (_textComponent != null && !_preventFontCallback)
			{
				_preventFontCallback = true;

				var tagMarker = _textComponent.TagMarker;
				var replacement = _text;
				// Password fields show AsteriskChar repeated to the text's length, so character
				// indices in the label match _text.
				var modifiedText = inputType != InputType.Password ? replacement : new string(AsteriskChar, replacement.Length);

				var empty = string.IsNullOrEmpty(replacement);
				if (_placeholder != null)
					_placeholder.enabled = empty;

				FixOffset(ContentOffset);

				// If not currently editing the text, set the visible range to the whole _text.
				if (!_allowInput)
				{
					DrawStart = 0;
					DrawEnd = _text.Length;
				}

				// For non-empty text, the masked label is laid out in the input populator to
				// scroll the caret into view, and the caret is made visible.
				if (!empty)
				{
					// Determine what will actually fit into the given line.
					var setting = _textComponent.GetGenerationSettings(false);
					CachedInputTextPopulator.Populate(modifiedText, ref setting);

					SetDrawRangeToContainCaretPosition(CaretSelectPositionInternal);

					// Fade-in the carat on text _text modification.
					SetCaretVisible();
				}

				_textComponent.Text = modifiedText;

				MarkGeometryAsDirty();
				ContentSizeFit();
				_preventFontCallback = false;
			}
		}

		/// <summary>
		/// With a fitter active on either axis the field resizes to its text instead of scrolling,
		/// so the offset is reset to zero and layout is marked dirty.
		/// </summary>
		private void ContentSizeFit()
		{
			if (!ContentSizeFitter.enabled)
				return;

			if (ContentSizeFitter.horizontalFit == ContentSizeFitter.FitMode.Unconstrained && ContentSizeFitter.verticalFit == ContentSizeFitter.FitMode.Unconstrained)
				return;

			ContentOffset = Vector2.zero;
			SetDirtyCaching();
		}

		/// <summary>
		/// Only while focused and only after the input populator has lines. The rect's corners are
		/// converted to pixels and the caret's character is tested against them. With a right edge
		/// of 200 and a character ending at 230, moveOffset.x is -30. Multi-line fields also test
		/// the caret's line top and bottom against the rect. The sum goes through ContentOffset, so
		/// FixOffset clamps it.
		/// </summary>
		private void SetDrawRangeToContainCaretPosition(int caretPos)
		{
			if (!_allowInput)
				return;

			if (!(CachedInputTextPopulator.LineCount > 0))
				return;

			TextComponent.rectTransform.GetLocalCorners(FourCornersArray);
			var extendsLeft = FourCornersArray[0].x * TextComponent.PixelsPerUnit;
			var extendsRight = FourCornersArray[3].x * TextComponent.PixelsPerUnit;

			var extendsBelow = FourCornersArray[0].y * TextComponent.PixelsPerUnit;
			var extendsAbove = FourCornersArray[1].y * TextComponent.PixelsPerUnit;


			var chars = CachedInputTextPopulator.Characters;

			// A caret at the end of the text is measured at the last character.
			if (caretPos >= chars.Count)
				caretPos = chars.Count - 1;

			var moveOffset = Vector2.zero;
			var uichar = chars[caretPos];
			var caretPosX = uichar.cursorPos.x;
			var caretRightX = uichar.cursorPos.x + uichar.charWidth + TextComponent.CharSpacing;
			if (caretPosX < extendsLeft)
				moveOffset.x = extendsLeft - caretPosX;
			if (caretRightX > extendsRight)
				moveOffset.x = extendsRight - caretRightX;

			if (MultiLine)
			{
				var lines = CachedInputTextPopulator.Lines;

				var currentLine = TextGeneratorUtility.DetermineCharacterLine(CachedInputTextPopulator, caretPos);
				var caretPosY = uichar.cursorPos.y;
				var caretBelowY = uichar.cursorPos.y - lines[currentLine].height;

				if (caretPosY > extendsAbove)
					moveOffset.y = extendsAbove - caretPosY;
				if (caretBelowY < extendsBelow)
					moveOffset.y = extendsBelow - caretBelowY;
			}

			ContentOffset += moveOffset;
		}
		

		#endregion


		public void ForceLabelUpdate()
		{
			UpdateLabel();
		}

		/// <summary>
		/// In play mode, queues this element for a graphic rebuild, which reaches UpdateGeometry
		/// through Rebuild at LatePreRender.
		/// </summary>
		private void MarkGeometryAsDirty()
		{
			if (!Application.isPlaying)
				return;

			CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
		}

		public virtual void LayoutComplete()
		{
		}

		public virtual void GraphicUpdateComplete()
		{
		}

		/// <summary>
		/// With validation active, the text is rebuilt character by character from the input. The
		/// limit counts input characters considered, not output: with a limit of 3 and a validator
		/// that rejects the second of four characters, two characters remain. Both caret ends are
		/// set to the input length, which the Text setter clamps afterwards. Without validation the
		/// string is just cut to the limit.
		/// </summary>
		private void SetText(string newText)
		{
			if (onValidateInput != null || characterValidation != CharacterValidation.None)
			{
				_text = "";
				var tmp = onValidateInput ?? Validate;
				_caretPosition = _caretSelectPosition = newText.Length;
				var charsToCopy = CharacterLimit > 0 ? Math.Min(CharacterLimit, newText.Length) : newText.Length;
				for (var i = 0; i < charsToCopy; ++i)
				{
					var c = tmp(_text, _text.Length, newText[i]);
					if (c != 0)
						_text += c;
				}
			}
			else
			{
				_text = CharacterLimit > 0 && newText.Length > CharacterLimit ? newText.Substring(0, CharacterLimit) : newText;
			}
		}


		/// <summary>
		/// Does nothing without a text component or while inactive or non-interactable. When
		/// already focused, a hidden touch keyboard is reopened with the current text. The flag is
		/// set in every other case, and LateUpdate performs the activation.
		/// </summary>
		public void ActivateInputField()
		{
			if (_textComponent == null || !IsActive() || !IsInteractable())
				return;

			if (IsFocused)
			{
				if (Keyboard != null && !Keyboard.active)
				{
					Keyboard.active = true;
					Keyboard.text = _text;
				}
			}

			// 委托时需要在下次更新接受此消息
			_shouldActivateNextUpdate = true;
		}

		/// <summary>
		/// True between begin and end of a valid drag; the auto-scroll loop runs only while it is
		/// set.
		/// </summary>
		private bool _updateDrag;
		private bool _dragPositionOutOfBounds;

		// Delay in seconds between scroll steps while dragging outside the text.
		private const float KHScrollSpeed = 0.05f;
		private const float KVScrollSpeed = 0.1f;
		protected int DrawStart;
		protected int DrawEnd;

		private Coroutine _dragCoroutine;
		private bool _wasCanceled;

		/// <summary>
		/// Set when a Pressed transition is seen and cleared on deactivation; DoStateTransition
		/// reads it.
		/// </summary>
		private bool _hasDoneFocusTransition;

		/// <summary>
		/// Selects this object in the event system first. Touch platforms open a native keyboard
		/// (password mode opens it secure and without autocorrect) and move the caret to the end;
		/// other platforms switch IME composition on and select all. Focus is set, the original
		/// text recorded for cancel and the caret shown.
		/// </summary>
		private void ActivateInputFieldInternal()
		{
			if (EventSystem.current == null) return;
			if (EventSystem.current.currentSelectedGameObject != gameObject)
				EventSystem.current.SetSelectedGameObject(gameObject);

			// 仅移动端平台支持设备输入框
			if (TouchScreenKeyboard.isSupported)
			{
				if (TouchSupported)
				{
					TouchScreenKeyboard.hideInput = ShouldHideMobileInput;
				}

				Keyboard = inputType == InputType.Password
					? TouchScreenKeyboard.Open(_text, KeyboardType, false, MultiLine, true)
					: TouchScreenKeyboard.Open(_text, KeyboardType, inputType == InputType.AutoCorrect, MultiLine);

				MoveTextEnd(false);
			}
			else
			{
				ImeCompositionMode = IMECompositionMode.On;
				OnFocus();
			}


			_allowInput = true;
			_originalText = Text;
			_wasCanceled = false;
			SetCaretVisible();
			UpdateLabel();
		}

		/// <summary>
		/// tvOS skips activation on selection.
		/// </summary>
		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			if (ShouldActivateOnSelect)
				ActivateInputField();
		}

		/// <summary>
		/// Only the left button activates; activation still takes effect on the next LateUpdate.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			ActivateInputField();
		}


		/// <summary>
		/// Order matters: a canceled edit restores the original text while the keyboard still
		/// exists, so it receives that text too. The final selection is saved in the LastSelection
		/// properties before both ends reset to 0. The end-edit event fires after a cancel as well,
		/// carrying the restored text. These steps run only with a text component and an
		/// interactable field.
		/// </summary>
		public void DeactivateInputField()
		{
			// Not activated do nothing.
			if (!_allowInput)
				return;

			_hasDoneFocusTransition = false;
			_allowInput = false;

			if (_placeholder != null)
				_placeholder.enabled = string.IsNullOrEmpty(_text);

			// Release selection
			if (_textComponent != null && IsInteractable())
			{
				if (_wasCanceled)
					Text = _originalText;

				if (Keyboard != null)
				{
					Keyboard.active = false;
					Keyboard = null;
				}

				LastSelectionAnchorPosition = _caretPosition;
				LastSelectionFocusPosition = _caretSelectPosition;

				_caretPosition = _caretSelectPosition = 0;
				SendOnSubmit();
				ImeCompositionMode = IMECompositionMode.Auto;
			}


			MarkGeometryAsDirty();

			FixOffset(ContentOffset);
		}

		/// <summary>
		/// Anchor and focus as they were when editing last ended, since both are zeroed on
		/// deactivation.
		/// </summary>
		public int LastSelectionAnchorPosition { get; private set; }

		public int LastSelectionFocusPosition { get; private set; }

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		/// <summary>
		/// Submitting an unfocused field requests activation for the next LateUpdate.
		/// </summary>
		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;

			if (!IsFocused)
				_shouldActivateNextUpdate = true;
		}

		/// <summary>
		/// Multi-line text wraps, while single-line text overflows horizontally and relies on
		/// SetDrawRangeToContainCaretPosition to scroll; clipping is enabled in both cases.
		/// </summary>
		private void EnforceTextHOverflow()
		{
			if (_textComponent != null)
			{
				if (MultiLine)
				{
					_textComponent.HorizontalOverflow = HorizontalWrapMode.Wrap;
				}
				else
				{
					_textComponent.HorizontalOverflow = HorizontalWrapMode.Overflow;
				}

				_textComponent.Clip = true;
			}
		}

		/// <summary>
		/// After the first Pressed transition while editing, every later state is shown as
		/// Highlighted until deactivation clears the flag.
		/// </summary>
		protected override void DoStateTransition(SelectionState state, bool instant)
		{
			if (_hasDoneFocusTransition)
				state = SelectionState.Highlighted;
			else if (state == SelectionState.Pressed)
				_hasDoneFocusTransition = true;

			base.DoStateTransition(state, instant);
		}

		public virtual void CalculateLayoutInputHorizontal()
		{
		}

		public virtual void CalculateLayoutInputVertical()
		{
		}

		public virtual float minWidth => 0;

		/// <summary>
		/// Measures the text with the layout populator and adds the padding between this rect and
		/// the text rect: a 220-wide field around a 200-wide text with 150 of text reports 170.
		/// </summary>
		public virtual float preferredWidth
		{
			get
			{
				if (TextComponent == null)
					return 0;
				var setting = TextComponent.GetGenerationSettings(false);
				var width = TextComponent.CachedTextPopulatorForLayout.GetPreferredWidth(_text, ref setting) / TextComponent.PixelsPerUnit;
				var offset = rectTransform.rect.width - TextComponent.rectTransform.rect.width;
				return width + offset;
			}
		}

		public virtual float flexibleWidth => -1;

		public virtual float minHeight => 0;

		/// <summary>
		/// Same scheme as preferredWidth, applied to heights.
		/// </summary>
		public virtual float preferredHeight
		{
			get
			{
				if (TextComponent == null)
					return 0;
				var setting = TextComponent.GetGenerationSettings(false);
				var height = TextComponent.CachedTextPopulatorForLayout.GetPreferredHeight(_text, ref setting) / TextComponent.PixelsPerUnit;
				var offset = rectTransform.rect.height - TextComponent.rectTransform.rect.height;
				return height + offset;
			}
		}

		public virtual float flexibleHeight => -1;

		/// <summary>
		/// Priority 1 makes these sizes win over layout elements on the same object that report
		/// priority 0.
		/// </summary>
		public virtual int layoutPriority => 1;

		/// <summary>
		/// The open touch-screen keyboard, or null when none is open.
		/// </summary>
		protected UnityEngine.TouchScreenKeyboard Keyboard;

		/// <summary>
		/// Created on first use and destroyed in OnDisable.
		/// </summary>
		protected Mesh InputMesh => _mesh ?? (_mesh = new Mesh());

		/// <summary>
		/// A populator separate from the text component's own; it lays out the masked label for
		/// scrolling and line navigation, while caret drawing reads the component's
		/// CachedTextPopulator.
		/// </summary>
		protected TextPopulator CachedInputTextPopulator => _inputTextCache ?? (_inputTextCache = TextComponent.CreateTextPopulator());

		[SerializeField] protected RichText.Core.RichText _textComponent;

		[SerializeField] protected Graphic _placeholder;

		[SerializeField] [FormerlySerializedAs("hideMobileInput")]
		private bool _hideMobileInput;

		[SerializeField] [FormerlySerializedAs("characterLimit")]
		private int _characterLimit;

		[SerializeField] private bool _readOnly;

		private TextPopulator _inputTextCache;
		private bool _preventFontCallback;
		private Mesh _mesh;
		private bool _allowInput;
		private bool _shouldActivateNextUpdate;

		/// <summary>
		/// Consulted first in OnPointerDown; returning true skips the default press handling.
		/// </summary>
		public Func<bool> HookPointerDownFunc;

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		/// <summary>
		/// The numeric values index _validators.
		/// </summary>
		public enum CharacterValidation
		{
			None,
			Integer,
			Decimal,
			Alphanumeric,
			Name,
			EmailAddress
		}

		public enum ContentType
		{
			Standard,
			Autocorrected,
			IntegerNumber,
			DecimalNumber,
			Alphanumeric,
			Name,
			EmailAddress,
			Password,
			Pin,
			Custom
		}

		/// <summary>
		/// Returned by KeyPressed; Finish makes OnUpdateSelected deactivate the field.
		/// </summary>
		protected enum EditState
		{
			Continue,
			Finish
		}

		public enum InputType
		{
			Standard,
			AutoCorrect,
			Password
		}

		public enum LineType
		{
			SingleLine,
			MultiLineSubmit,
			MultiLineNewline,
			// A multi-line field in which Return always inserts a newline (111's editor panel).
			MultiLineNewlineForAll
		}

		/// <summary>
		/// Returns the character to insert at charIndex, or '\0' to reject it.
		/// </summary>
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		/// <summary>
		/// Permanent shows the scrollbar whenever the axis is enabled; AutoHide shows it only when
		/// content exceeds the view.
		/// </summary>
		public enum ScrollbarVisibility
		{
			Permanent,
			AutoHide
		}
	}
}

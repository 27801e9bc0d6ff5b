/*
 * Checks UnityInputField: typed text drives its events and Content, replaced or null events,
 * settings that reach the underlying InputField without changing its active state, and a default
 * skin resolved from the container. Create makes the control by name and runs one frame before
 * returning it.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common._3dpControl;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UnityInputFieldTests
{
    [Collection("Designer")]
    public class UnityInputFieldTests
    {
        private const string DefaultPack = "fddf7172-8d96-46d2-b8e2-ad73508407d1";

        public UnityInputFieldTests()
        {
            PlayerLoopRunner.ClearScene();
            var parts = new[] { typeof(global::UnityInputField.UnityInputField), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            DependencyInjection.Build(null);
        }

        private static global::UnityInputField.UnityInputField Create()
        {
            var control = (global::UnityInputField.UnityInputField)Control.Create("UnityInputField");
            // One frame runs so whatever the control does on its first frame has happened before a
            // test uses it.
            PlayerLoopRunner.RunFrame();
            return control;
        }

        [Fact]
        public void TypedTextIsTheContentAndRaisesTheControlsEvents()
        {
            var control = Create();
            var changes = new List<string>();
            string submitted = null;
            control.OnValueChangeEvent.AddListener(changes.Add);
            control.OnSubmitEndEvent.AddListener(v => submitted = v);

            Assert.True(InputField.SimulateTyping(control.GetComponent<InputField>(), "hi"));

            // The change event fires once per character with the text so far; submit fires once
            // with the whole text.
            Assert.Equal(new[] { "h", "hi" }, changes);
            Assert.Equal("hi", submitted);
            Assert.Equal("hi", control.Content);
            Assert.Equal(new[] { "Placeholder", "Text" }, new[] { control.Placeholder.name, control.Text.name });
            // The image is on the control's own object, not on a child.
            Assert.Same(control.gameObject, control.Image.gameObject);
            Assert.Contains("text", control.Text.HiddenInspectorProperties);
        }

        [Fact]
        public void ReplacedEventsStillHearTheFieldAndNullOnesAreSkipped()
        {
            var control = Create();
            var field = control.GetComponent<InputField>();
            string submitted = null, changed = null;
            // Events swapped in after creation still receive the field's changes and submits.
            control.OnSubmitEndEvent = new InputField.SubmitEvent();
            control.OnSubmitEndEvent.AddListener(v => submitted = v);
            control.OnValueChangeEvent = new InputField.OnChangeEvent();
            control.OnValueChangeEvent.AddListener(v => changed = v);
            InputField.SimulateTyping(field, "a");
            Assert.Equal(new[] { "a", "a" }, new[] { submitted, changed });

            // With both events null, typing still works and Content still updates.
            control.OnSubmitEndEvent = null;
            control.OnValueChangeEvent = null;
            Assert.True(InputField.SimulateTyping(field, "b"));
            Assert.Equal("b", control.Content);
        }

        [Fact]
        public void SettingsReachTheFieldWhichKeepsItsActiveState()
        {
            var control = Create();
            var field = control.GetComponent<InputField>();
            // Setting LineType on an inactive control passes the value on and leaves the control
            // inactive.
            control.gameObject.SetActive(false);
            control.LineType = InputField.LineType.MultiLineNewline;
            Assert.False(control.gameObject.activeSelf);
            Assert.Equal(InputField.LineType.MultiLineNewline, field.lineType);

            control.gameObject.SetActive(true);
            control.ContentType = InputField.ContentType.IntegerNumber;
            Assert.True(control.gameObject.activeSelf);
            // IntegerNumber drops the letter, so "1a2" becomes "12".
            InputField.SimulateTyping(field, "1a2");
            Assert.Equal("12", control.Content);

            control.CaretColor = Color.red;
            // Setting CaretColor also switches on the field's custom caret color.
            Assert.True(field.customCaretColor);
            Assert.Equal(Color.red, field.caretColor);
        }

        [Fact]
        public void DefaultSkinNamesTheBoxSpritesOfItsPack()
        {
            var control = (global::UnityInputField.UnityInputField)Control.Create("UnityInputField");
            object suite;
            // The default skin suite is registered keyed by the control's type and served as
            // SkinSuiteBase.
            Assert.True(DependencyInjection.Container.TryResolveKeyed(control.GetType(), typeof(SkinSuiteBase), out suite));
            ((SkinSuiteBase)suite).ApplyNewSkin(control.gameObject);

            var block = control.ControlSelectable.AssetSpriteBlock;
            // Normal goes to the control's image; the pressed sprite uses the "selected" sprite
            // name; each identifier is the pack, a slash and the sprite name.
            Assert.Equal(
                new[] { "文本框_面板_normal", "文本框_面板_highlighted", "文本框_面板_selected", "文本框_面板_disabled" }.Select(a => DefaultPack + "/" + a),
                new[] { control.Image.ImageSource, block.AssetHighlightSprite, block.AssetPressedSprite, block.AssetDisableSprite }.Select(s => s.Identifier));
        }
    }
}

/*
 * Tests of the rich text control, each starting from a cleared scene and a freshly built container
 * and a control created by its registered name. One frame runs before the text is set. They check
 * that range styling calls rewrite the tagged text while the plain text stays the same, and that
 * style, hyperlink and URL-trigger reads match what was set. They also check that the editor
 * inspector's toolbar styles whatever the input field has selected. The "Designer" collection
 * makes xUnit run these tests one after another with the other tests of that collection, never in
 * parallel.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using RichTextControl.NewEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Rich = RichTextControl.RichTextControl;

namespace Tests.RichTextControlTests
{
    [Collection("Designer")]
    public class RichTextControlTests
    {
        /// <summary>
        /// The constructor runs before every test, so each test gets its own ClearScene and
        /// Build(null) call.
        /// </summary>
        public RichTextControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(Rich);
            DependencyInjection.Build(null);
        }

        /// <summary>
        /// One frame runs between creating the control and assigning its text, so any per-frame
        /// setup runs before the text is set.
        /// </summary>
        private static Rich Create(string text)
        {
            var control = (Rich)Control.Create("RichTextControl");
            PlayerLoopRunner.RunFrame();
            control.text = text;
            return control;
        }

        [Fact]
        public void RangesGetStylesAndTheTextShowsThemAsTags()
        {
            var control = Create("Hello world");
            // Both ends of a range are included. SetBold(0, 4) covers the five characters of
            // "Hello", and SetSize(6, 10, 20) covers "world" at indexes 6 to 10.
            control.SetBold(0, 4);
            control.SetSize(6, 10, 20);
            Assert.Equal("<b>Hello</b> <size value=20>world</size>", control.text);
            Assert.Equal("Hello world", control.PlainText);
            // The reads come after a further frame, so the styles must still be there once a frame
            // has run.
            PlayerLoopRunner.RunFrame();
            Assert.True(control.GetBold(1, 3));
            Assert.Equal(20, control.GetSize(6, 10));
        }

        [Fact]
        public void UnStylingPartOfARangeKeepsTheRest()
        {
            var control = Create("<i>abcdef</i>");
            // Removing italic from indexes 2 and 3 ("cd") splits the one italic tag into two, one
            // on each side.
            control.UnItalic(2, 3);
            Assert.Equal("<i>ab</i>cd<i>ef</i>", control.text);
            Assert.False(control.GetItalic(2, 3));
            Assert.True(control.GetItalic(0, 1));
            // Underline set and then cleared over the same range leaves GetUnderline false.
            control.SetUnderline(0, 5);
            control.UnUnderline(0, 5);
            Assert.False(control.GetUnderline(0, 5));
        }

        [Fact]
        public void AHyperlinkIsSetReadAndRemovedAndTheUrlTriggerFollowsItsFlag()
        {
            var control = Create("see here");
            // Indexes 4 to 7 are "here".
            control.SetHyperlink(4, 7, "http://example.org");
            Assert.Equal("http://example.org", control.GetHyperlink(4, 7));
            control.UnHyperlink(4, 7);
            // After removal, a null or an empty link both pass.
            Assert.True(string.IsNullOrEmpty(control.GetHyperlink(4, 7)));

            // Turning the flag on twice must still leave exactly one RichTextUrlTrigger component
            // on the control.
            control.UrlTrigger = true;
            control.UrlTrigger = true;
            Assert.Single(control.GetComponents<global::RichTextControl.RichTextUrlTrigger>());
            control.UrlTrigger = false;
            Assert.False(control.UrlTrigger);
        }

        [Fact]
        public void TheEditorPanelsToolbarStylesTheSelectedCharactersOfTheControl()
        {
            var control = Create("Hello world");
            // The inspector gets a window holding an InputField with Text, Placeholder and
            // Scrollbar children, built here by hand.
            var window = new GameObject("Window", typeof(RectTransform));
            var field = UICreator.CreateUIObject("InputField", UICreator.CreateUIObject("Horizontal", UICreator.CreateUIObject("Text", window)));
            UICreator.CreateUIObject("Text", field);
            UICreator.CreateUIObject("Placeholder", field).AddComponent<Text>();
            UICreator.CreateUIObject("Scrollbar", field).AddComponent<Scrollbar>();
            var panel = new RichTextEditorInspector(control, window);
            panel.SetUp();
            PlayerLoopRunner.RunFrame();
            Assert.Equal("Hello world", panel.InputField.Text);

            // The input field's selection ends before the focus position, unlike the control's
            // inclusive ranges. Anchor 0 to focus 5 therefore bolds indexes 0 to 4, "Hello".
            panel.InputField.SelectionAnchorPosition = 0;
            panel.InputField.SelectionFocusPosition = 5;
            window.transform.Find("TextEditor/Top/Group/Bold/Button").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("<b>Hello</b> world", control.text);

            // The anchor lies after the focus, which makes a backward selection of "world". Update
            // picks it up before the dropdown changes, and option 7 yields size 20 in the
            // resulting tags.
            panel.InputField.SelectionAnchorPosition = 11;
            panel.InputField.SelectionFocusPosition = 6;
            panel.Update();
            window.transform.Find("TextEditor/Top/FontSize").GetComponent<Dropdown>().value = 7;
            Assert.Equal("<b>Hello</b> <size value=20>world</size>", control.text);
            Assert.False(window.transform.Find("TextEditor/Buttom/SupMark").gameObject.activeSelf);

            // The toolbar shows the styles of the selected characters: here the one bold "o".
            panel.InputField.SelectionAnchorPosition = 4;
            // Update has to run after each selection change so that the toolbar's check marks
            // follow the new selection.
            panel.InputField.SelectionFocusPosition = 5;
            panel.Update();
            Assert.True(window.transform.Find("TextEditor/Top/Group/Bold/Button/Check").gameObject.activeSelf);
        }
    }
}

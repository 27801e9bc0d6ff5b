/*
 * Tests the popover control in two ways. In process, it is built with Control.Create after
 * DependencyInjection.Build; Run resolves a runtime context keyed "PopoverControl", binds it to
 * the control and runs it, so one OK click can be checked under both play and edit contexts. Out
 * of process, DesignerShell starts UnityPlayer.exe under mono, pipes commands ending in quit, and
 * returns stdout with stderr appended. Shown then cuts that output between two markers and looks
 * for a line that holds a scene path alone.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests.PopoverControlTests
{
    /// <summary>
    /// xunit runs the test classes of one collection one after another, never in parallel, so these
    /// share the scene with the others marked "Designer".
    /// </summary>
    [Collection("Designer")]
    public class PopoverControlTests
    {
        public PopoverControlTests()
        {
            // The scene is cleared before building the container, so no control from an earlier
            // test is left in it.
            PlayerLoopRunner.ClearScene();
            // The part and the parts it mounts by key, loaded for the container.
            var parts = new[] { typeof(global::PopoverControl.PopoverControl), typeof(global::UnityButton.UnityButton), typeof(global::UnityImage.UnityImage), typeof(global::UnityText.UnityText) };
            // DependencyInjection.Container must be built before Run resolves contexts from it.
            DependencyInjection.Build(null);
        }

        /// <summary>
        /// Modal is the style whose OK button the run-mode and edit-mode tests click.
        /// </summary>
        private static global::PopoverControl.PopoverControl CreateModal()
        {
            var control = (global::PopoverControl.PopoverControl)Control.Create("PopoverControl");
            control.PopoverStyle = PopoverStyle.Modal;
            return control;
        }

        /// <summary>
        /// T is resolved by the key "PopoverControl", so a context must be registered under that
        /// key. Target and gameObject are both set before Run, which works on them.
        /// </summary>
        private static void Run<T>(global::PopoverControl.PopoverControl control) where T : IRuntimeContext
        {
            var context = DependencyInjection.Container.ResolveKeyed<T>("PopoverControl");
            context.Target = control;
            context.gameObject = control.gameObject;
            context.Run();
        }

        [Fact]
        public void PopoverMountsItsPartsAndShowsItsStyleAndText()
        {
            var control = (global::PopoverControl.PopoverControl)Control.Create("PopoverControl");
            var popover = control.Popover;
            Assert.NotNull(popover.OkButton.GetComponent<global::UnityButton.UnityButton>());
            Assert.NotNull(popover.ContextText.GetComponent<global::UnityText.UnityText>());
            Assert.NotNull(popover.BackgroundImage.GetComponent<global::UnityImage.UnityImage>());
            var styles = new List<PopoverStyle>();
            // The listener is added before any change, so the list records every style event;
            // ContextText is set first and must add none.
            control.OnPopoverStyleChanged.AddListener(styles.Add);
            control.ContextText = "保存成功";
            control.PopoverStyle = PopoverStyle.Modal;

            // One assignment of the style fires exactly one event carrying Modal.
            Assert.Equal(PopoverStyle.Modal, Assert.Single(styles));
            Assert.Equal("保存成功", popover.ContextText.text);
            // In the Modal style the OK button is shown.
            Assert.True(popover.OkButton.gameObject.activeSelf);
        }

        [Fact]
        public void InRunModeOkHidesAModalTipAndInEditModeItStaysShown()
        {
            var played = CreateModal();
            // Under the play context a click on OK deactivates the whole control, not just the
            // popover.
            Run<IPlayRuntimeContext>(played);
            EventSystem.SimulateClick(played.Popover.OkButton.gameObject);
            Assert.False(played.gameObject.activeSelf);

            var edited = CreateModal();
            // Deactivated before the edit context runs, so the check below shows that running it
            // makes the control visible again.
            edited.gameObject.SetActive(false);
            Run<IEditRuntimeContext>(edited);
            EventSystem.SimulateClick(edited.Popover.OkButton.gameObject);
            // One frame lets any deferred change land before the check, so a hide queued by the
            // click would be caught.
            PlayerLoopRunner.RunFrame();
            // The null check uses Unity's overloaded comparison, so a destroyed control fails the
            // assert instead of throwing.
            Assert.True(edited != null && edited.gameObject.activeSelf);
        }

        [Fact]
        public void SkinDressesBackgroundArrowAndIconFromThePack()
        {
            var control = (global::PopoverControl.PopoverControl)Control.Create("PopoverControl");
            var skin = new global::PopoverControl.PopoverSkinSuite();
            skin.ApplyNewSkin(control.gameObject);
            var popover = control.Popover;
            // Background, arrow and icon are compared in order, so a skin asset going onto the
            // wrong image fails even though all three are present.
            Assert.Equal(new[] { skin.PopoverSkinDefine.Background, skin.PopoverSkinDefine.Arrow, skin.PopoverSkinDefine.Icon }, new[]
            {
                popover.BackgroundImage.GetComponent<global::UnityImage.UnityImage>().ImageSource.Asset,
                popover.ArrowImage.GetComponent<global::UnityImage.UnityImage>().ImageSource.Asset,
                popover.IconImage.GetComponent<global::UnityImage.UnityImage>().ImageSource.Asset
            });
        }
    }

    /// <summary>
    /// The designer shell, `UnityPlayer.exe --start Examples.ExampleDesigner ARGS`, in a process of its own: the commands
    /// go to its input, then quit; what it printed comes back.
    /// </summary>
    internal static class DesignerShell
    {
        internal static string Run(string args, params string[] commands)
        {
            // The player is started from the word-search tests' output folder, with the designer
            // entry point and the given args appended.
            var player = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Tests.WordSearch.WordGameTests.OutFolder(), "UnityPlayer.exe") + "\" --start Examples.ExampleDesigner " + args)
            {
                // Redirecting needs UseShellExecute off; stdin is redirected so that commands can
                // be written, and both outputs so that they can be read back.
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            });
            var errors = new StringBuilder();
            // stderr is read asynchronously so that neither pipe fills up and stalls the process
            // while ReadToEnd waits on stdout. The handler runs on another thread, hence the lock.
            player.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
            player.BeginErrorReadLine();
            // All commands go in one write followed by quit, and closing stdin then marks the end
            // of input.
            player.StandardInput.WriteLine(string.Join("\n", commands) + "\nquit");
            player.StandardInput.Close();
            string output = player.StandardOutput.ReadToEnd();
            // Waits at most 60000 ms (one minute); a player that has not exited fails the test.
            Assert.True(player.WaitForExit(60000));
            // The lock makes sure no error line is still being appended while the result is built.
            lock (errors) return output + errors;
        }

        /// <summary>Whether a screen printed after the text (and before the next, if one is given) shows the object at the path.</summary>
        internal static bool Shown(string output, string after, string before, string path)
        {
            // `to` is searched from just past `from`. For example, with "run mode..." and "edit
            // mode" only the screen printed between them is examined. A null `before` means the
            // rest of the output; a missing marker gives -1 and fails the assert.
            int from = output.IndexOf(after), to = before == null ? output.Length : output.IndexOf(before, from + 1);
            Assert.True(from >= 0 && to > from, "no \"" + after + "\" then \"" + before + "\" in:\n" + output);
            // With Multiline, ^ and \s*$ match a whole line, so "Canvas/PopoverControl" matches
            // only a line that holds that path alone, not "Canvas/PopoverControl/PopoverTip".
            return Regex.IsMatch(output.Substring(from, to - from), "^" + Regex.Escape(path) + "\\s*$", RegexOptions.Multiline);
        }
    }

    public class PopoverInTheDesignerTests
    {
        [Fact]
        public void BackInEditModeAModalTipIsShownAgainAndOkNoLongerHidesIt()
        {
            const string ok = "click Canvas/PopoverControl/PopoverTip/Container/OkButton";
            // The designer starts with a popover set to Modal. After 5 frames, OK is clicked and a
            // screen printed; F5 then switches mode, OK is clicked again and a second screen
            // printed.
            var output = DesignerShell.Run("PopoverControl \"PopoverControl.set_PopoverStyle(Modal)\"", "frames 5", ok, "screen", "key F5", ok, "screen");

            // In the run-mode section the control is gone from the printed screen once OK was
            // clicked.
            Assert.False(DesignerShell.Shown(output, "run mode: 1 context(s) run", "edit mode", "Canvas/PopoverControl"));
            // After F5, in edit mode, the same click leaves the control listed on the last screen.
            Assert.True(DesignerShell.Shown(output, "edit mode: 1 context(s) run", null, "Canvas/PopoverControl"));
        }
    }
}

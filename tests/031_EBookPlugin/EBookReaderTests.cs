/*
 * Starts the reader's window module on a cleared scene and checks what it shows after two frames:
 * the tagged book canvas with its Content child, the login dialog and the public-resources panel.
 * The guest test points the login host config at a local server. It clicks the guest entry, waits
 * for the login to close, and then reads the sign-in result from the shared application bundle.
 * The constructor resets the scene, bundle, mobile flag and UI folder so both tests start alike,
 * and Dispose clears the scene the tests leave.
 */
using System;
using System.IO;
using System.Linq;
using EBookWindow;
using LoginModulePlugin;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.View;
using UnityEngine;
using Xunit;

namespace Tests.EBookReaderTests
{
    /// <summary>031's reader as `--load EBookPlugin` starts it: EBookWindowModule enters LoadingState.</summary>
    public class EBookReaderTests : IDisposable
    {
        public EBookReaderTests()
        {
            PlayerLoopRunner.ClearScene();
            // A fresh bundle for each test, so the IsLoginSuc and user name values read at the end
            // can only come from this run's sign-in.
            Context.ApplicationContext.Instance.SetBundle(new Context.Bundle());
            global::utils.EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
        }

        public void Dispose()
        {
            PlayerLoopRunner.ClearScene();
        }

        [Fact]
        public void StartShowsTheLoginOverTheStoreOnTheBookCanvas()
        {
            new EBookWindowModule().Initialize(null);
            // Two frames let the module's start-up run before the scene and the UI manager are
            // searched.
            PlayerLoopRunner.RunFrames(2);

            var canvas = GameObject.FindGameObjectWithTag("BookCanvas");
            Assert.NotNull(canvas);
            Assert.NotNull(canvas.transform.Find("Content"));
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>());
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgPublicResourcesPanel>());
        }

        /// <summary>Job 1's guest: the reader's login (031's LoginHelper over 082's window and 081's panel) offers the
        /// guest among the sign-in methods; its click signs the guest in at the user centre and closes the window.</summary>
        [Fact]
        public void GuestOfTheReadersLoginSignsInAndClosesTheWindow()
        {
            string hostConfig = Path.Combine(Application.streamingAssetsPath, "LoginModule", "HostConfig.json");
            string shipped = File.ReadAllText(hostConfig);
            using (var server = new LocalServerProcess())
            {
                // Only the shipped localhost base is swapped for the server's URL, and the finally
                // below writes the shipped text back even when an assertion fails.
                File.WriteAllText(hostConfig, shipped.Replace("http://localhost:8081/", server.Url));
                try
                {
                    new EBookWindowModule().Initialize(null);
                    PlayerLoopRunner.RunFrames(2);
                    var login = FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>();
                    // Single throws unless exactly one child is named Temp_GuestLogin, so a
                    // duplicate or absent entry fails here.
                    Transform guest = login.GetComponentsInChildren<Transform>().Single(t => t.name == "Temp_GuestLogin");
                    Assert.Equal("ThirdLoginGroup", guest.parent.name);
                    UnityEngine.EventSystems.EventSystem.SimulateClick(guest.gameObject);
                    // The window counts as closed once the UI manager no longer returns a login
                    // dialog.
                    Assert.True(ObservableWait.Frames(() => FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>() == null));

                    var bundle = Context.ApplicationContext.Instance.GetBundle();
                    Assert.Equal(true, bundle.GetValue("IsLoginSuc"));
                    Assert.Equal("<GUEST_ACCOUNT_ID>", bundle.GetValue("UserInfo.UserName"));
                }
                finally { File.WriteAllText(hostConfig, shipped); }
            }
        }
    }
}

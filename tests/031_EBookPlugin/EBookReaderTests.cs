using System;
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
            PlayerLoopRunner.RunFrames(2);

            var canvas = GameObject.FindGameObjectWithTag("BookCanvas");
            Assert.NotNull(canvas);
            Assert.NotNull(canvas.transform.Find("Content"));
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgLoginContainer>());
            Assert.NotNull(FrameworkUIManager.GetInstance().GetPDType<DlgPublicResourcesPanel>());
        }
    }
}

/*
 * Checks that a control subclass, added to a radio template whose image child and toggle are
 * already mounted, picks those parts up and switches its style. The constructor empties the scene
 * and builds a new container before each test, with a shell runtime registered as the IRuntime.
 * Setting the style to image should show the image and hide the toggle's label.
 */
using Autofac;
using Common;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;
using Xunit;

namespace Tests.CustomToggleControlTests
{
    [Collection("Designer")]
    public class CustomToggleControlTests
    {
        public CustomToggleControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::CustomToggleControl.CustomToggleControl);
            DependencyInjection.Build(b => b.RegisterInstance(new Tests.ImageControlTests.ShellRuntime()).As<IRuntime>());
        }

        [Fact]
        public void ASubclassGetsItsTogglePartsOnAwakeAndSwitchesStyle()
        {
            // As 053's radio factory does: the "Image" child and the toggle are mounted before the control is added.
            var template = new RadioCreator().Create();
            var image = template.transform.Find("Image").gameObject.Mount("ImageControl");
            var toggle = template.Mount("UnityToggle");
            // The component is added only after both mounts, so the toggle and image are already
            // on the template when the control wakes; the Same asserts below depend on that order.
            var control = template.AddComponentAndInitialize<SubclassControl>();

            Assert.Same(toggle, control.UnityToggle);
            Assert.Same(image, control.Image);
            Assert.Same(template.GetComponent<Radio>(), control.Toggle);
            control.Style = CustomToggle.Style.Image;
            Assert.True(control.Image.gameObject.activeSelf);
            Assert.False(control.UnityToggle.Label.gameObject.activeSelf);
        }

        /// <summary>A subclass, as 053's RadioControl is.</summary>
        private class SubclassControl : global::CustomToggleControl.CustomToggleControl
        {
        }
    }
}

/*
 * Exercises the radio group control inside a dependency-injection container built for each test.
 * The constructor clears the scene, registers a runtime and the shared scene manager, creates the
 * group under a fresh canvas, and records every selection the group reports in _selected. Radios
 * come from NewRadio, which advances a frame first so the group has already started. Clicks go
 * through the event system and are followed by a frame, so the toggle change has reached the group
 * before anything is asserted.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using RadioGroupControl;
using Tests.ContainerControlTests;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Radio = global::RadioControl.RadioControl;

namespace Tests.RadioGroupControlTests
{
    [Collection("Designer")]
    public class RadioGroupControlTests
    {
        private readonly ShellSceneManager _scene = new ShellSceneManager();
        private readonly global::RadioGroupControl.RadioGroupControl _group;
        /// <summary>
        /// Holds each radio passed to RadioSelectChangeEvent, in order; a null entry means the
        /// group reported that no radio is active.
        /// </summary>
        private readonly List<Radio> _selected = new List<Radio>();

        public RadioGroupControlTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::RadioGroupControl.RadioGroupControl);
            DependencyInjection.Build(b =>
            {
                b.RegisterInstance(new Tests.ImageControlTests.ShellRuntime()).As<IRuntime>();
                b.RegisterInstance(_scene).As<ISceneManager>();
            });
            _group = (global::RadioGroupControl.RadioGroupControl)Control.Create("RadioGroupControl");
            // With worldPositionStays false the group sits under a RectTransform canvas, and the
            // rejected-control check later looks for controls beside the group under this same
            // parent.
            _group.transform.SetParent(new GameObject("Canvas", typeof(RectTransform)).transform, false);
            _group.RadioSelectChangeEvent.AddListener(_selected.Add);
        }

        /// <summary>A radio made after the group started (as the designer drops one in).</summary>
        private Radio NewRadio()
        {
            // Running a frame before creating the radio means the radio is made after the group's
            // startup.
            PlayerLoopRunner.RunFrame();
            var radio = (Radio)Control.Create("RadioControl");
            // Registering with the scene manager gives the radio the GUID that the group's Child
            // list reports.
            _scene.Add(radio.gameObject);
            return radio;
        }

        private void Click(Radio radio)
        {
            EventSystem.SimulateClick(radio.gameObject);
            // The frame lets the click's toggle change reach the group before the caller asserts.
            PlayerLoopRunner.RunFrame();
        }

        [Fact]
        public void GroupBackgroundIsAnImageSkinnedAsAContainer()
        {
            Assert.Same(_group.GetComponent<global::ImageControl.ImageControl>(), _group.UnityImage);
            new RadioGroupSkinSuite().ApplyNewSkin(_group.gameObject);
            Assert.Equal("db9ab19e-9419-49e7-87de-eac8473db018/" + ContainerSkinDefine.AssetName, _group.UnityImage.ImageSource.Identifier);
        }

        [Fact]
        public void RadiosPutInTheGroupMakeOneChoiceReportedOncePerClick()
        {
            var first = NewRadio();
            var second = NewRadio();
            Assert.True(_group.AddChild(first));
            Assert.True(_group.AddChild(second));
            // Child keeps insertion order, so the GUIDs come back first, then second.
            Assert.Equal(new[] { _scene.GetGuid(first.gameObject), _scene.GetGuid(second.gameObject) }, _group.Child.Select(c => c.Guid));

            Click(first);
            Click(second);
            Assert.False(first.UnityToggle.IsOn);
            Assert.Same(second, _group.ActiveRadio);
            // Each click is reported exactly once, so two clicks give exactly two entries.
            Assert.Equal(new[] { first, second }, _selected);

            // Another control is not taken: it goes beside the group.
            var image = Control.Create("ImageControl");
            Assert.False(_group.AddChild(image));
            Assert.Same(_group.transform.parent, image.gameObject.transform.parent);
        }

        [Fact]
        public void ARadioTakenOutOfTheGroupChoosesAlone()
        {
            var first = NewRadio();
            var second = NewRadio();
            _group.AddChild(first);
            _group.AddChild(second);
            Click(first);

            _group.RemoveChild(first);
            Assert.Equal(new[] { _scene.GetGuid(second.gameObject) }, _group.Child.Select(c => c.Guid));
            Click(second);
            Assert.True(first.UnityToggle.IsOn);
            Assert.True(second.UnityToggle.IsOn);
        }

        [Fact]
        public void WithSwitchOffAllowedTheChoiceCanBeUndone()
        {
            var radio = NewRadio();
            _group.AddChild(radio);
            Click(radio);
            // While AllowSwitchOff is false, a second click on the only active radio leaves it on.
            Click(radio);
            Assert.True(radio.UnityToggle.IsOn);
            _group.AllowSwitchOff = true;
            // Once AllowSwitchOff is true, the same click turns the radio off, and the group
            // reports null as the new choice.
            Click(radio);
            Assert.Null(_group.ActiveRadio);
            Assert.Null(_selected.Last());
        }
    }
}

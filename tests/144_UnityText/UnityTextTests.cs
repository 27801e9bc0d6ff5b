/*
 * Creates a UnityText control through the factory, shows it in an InspectorPanel, and checks that
 * values typed into each row reach the Text component. The constructor clears the scene and
 * rebuilds the dependency container.
 */
using Common._3dpControl;
using Tests.InspectorTests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UnityTextTests
{
    [Collection("Designer")]
    public class UnityTextTests
    {
        public UnityTextTests()
        {
            PlayerLoopRunner.ClearScene();
            var part = typeof(global::UnityText.UnityText);
            Autofac.DependencyInjection.Build(null);
        }

        [Fact]
        public void InspectorRowsEditTheTextControl()
        {
            var control = (global::UnityText.UnityText)Control.Create("UnityText");
            var text = control.GetComponent<Text>();
            var panel = new InspectorPanel();
            panel.Show(control);

            Assert.Contains("文本", panel.Labels);
            panel.Type("text", "Hello");
            panel.Type("font", "宋体");
            // The typed 3 is not applied as entered: the font size becomes 8, and the row then
            // reads back "8".
            panel.Type("fontSize", "3");
            panel.Type("lineSpacing", "16");
            Assert.Equal("Hello", text.text);
            Assert.Equal("宋体", text.font.name);
            Assert.Equal(8, text.fontSize);
            // A line spacing of 16 with font size 8 becomes 16 / 8 + 1 = 3.
            Assert.Equal(16f / 8 + 1, text.lineSpacing);
            Assert.Equal("8", panel.Row("fontSize").GetComponentInChildren<InputField>().text);
        }
    }
}

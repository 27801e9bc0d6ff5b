/*
 * Drives an inspector panel end to end. InspectorPanel builds and sizes a panel, shows one object
 * and then advances frames so rows exist, and tests find rows by property name and type into their
 * input fields. Target, Nested and Edited are the inspected objects, and EditedEditor replaces the
 * default rows of Edited. The last test works the layout groups directly, tracing how minimum
 * widths, stretch weights, fixed sizes, margins and spacing become rectangles. Every test clears
 * the scene first and belongs to the Designer collection, so the tests never run side by side.
 */
using System.Collections.Generic;
using System.Linq;
using Inspector;
using Inspector.Layout;
using Inspector.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using LayoutGroup = Inspector.Layout.LayoutGroup;
using LayoutUtility = Inspector.Layout.LayoutUtility;
using RectOffset = Inspector.Layout.RectOffset;

namespace Tests.InspectorTests
{
    /// <summary>An inspector panel as a host builds it, with helpers to find its rows.</summary>
    public sealed class InspectorPanel
    {
        /// <summary>
        /// Created per instance, so every panel is a fresh inspector object in the scene; Inspector
        /// reads its component on each access.
        /// </summary>
        public readonly GameObject Root = Factory.CreateInspector();
        public IUIInspector Inspector => Root.GetComponent<IUIInspector>();

        public InspectorPanel()
        {
            var rect = (RectTransform)Root.transform;
            rect.sizeDelta = new Vector2(350, 600);
            // One frame runs after sizing, so the panel starts from its new size before anything
            // is shown.
            PlayerLoopRunner.RunFrame();
        }

        public void Show(object target)
        {
            Inspector.Show(new[] { target });
            // Rows are built over later frames, so three frames pass before callers look them up.
            PlayerLoopRunner.RunFrames(3);
        }

        /// <summary>The row widget of a property, by the property's name.</summary>
        public GameObject Row(string name) =>
            Root.GetComponentsInChildren<Transform>().Where(t => t.name == name).Select(t => t.gameObject).FirstOrDefault();

        /// <summary>
        /// The trimmed text of every Text whose object is named Label; these are the captions the
        /// tests check for custom and default names.
        /// </summary>
        public List<string> Labels =>
            Root.GetComponentsInChildren<Text>().Where(t => t.gameObject.name == "Label").Select(t => t.text.Trim()).ToList();

        public void Type(string row, string text)
        {
            // The result of SimulateTyping is asserted, so a field that rejects the text fails
            // here; the two frames that follow let the value reach the target.
            Assert.True(InputField.SimulateTyping(Row(row).GetComponentInChildren<InputField>(), text));
            PlayerLoopRunner.RunFrames(2);
        }
    }

    public enum Shape { Round, Square }

    [System.Serializable]
    public class Nested
    {
        public int Visible = 1;
        public int Hidden = 2;
    }

    public class Target : IInspectorPropertyHider
    {
        /// <summary>
        /// The attribute replaces only the caption; the row keeps the name Count, so Row("Count")
        /// still finds it.
        /// </summary>
        [InspectorLabel("数量")] public int Count = 3;
        public float Ratio { get; set; } = 0.5f;
        public string Title = "t";
        public bool On;
        public Shape Shape;
        public Color Tint = Color.white;
        /// <summary>
        /// The attribute keeps this field off the panel, so no row named Secret is built.
        /// </summary>
        [HideIn_Inspector] public int Secret;
        public Nested Inner = new Nested();
        /// <summary>
        /// Paths start at the target and are split by a slash, so Inner/Hidden hides only Hidden
        /// inside Inner while Inner's Visible still gets a row.
        /// </summary>
        public IEnumerable<string> HiddenInspectorProperties => new[] { "Inner/Hidden" };
    }

    public class Edited
    {
        public int A = 1;
        public int B = 2;
    }

    [CustomEditor(typeof(Edited))]
    public class EditedEditor : global::Inspector.UI.Editor
    {
        public override void OnInspectorGUI()
        {
            // Only A is drawn, with its own caption, so B gets no row at all.
            InspectorLayout.IntField(inspectorObject.FindProperty("A"), "Custom A");
        }
    }

    [Collection("Designer")]
    public class InspectorTests
    {
        public InspectorTests()
        {
            PlayerLoopRunner.ClearScene();
        }

        [Fact]
        public void InspectorShowsRowsOfAnObjectAndEditsItBothWays()
        {
            var panel = new InspectorPanel();
            var target = new Target();
            panel.Show(target);

            Assert.Equal("3", panel.Row("Count").GetComponentInChildren<InputField>().text);
            Assert.Equal("Square", panel.Row("Shape").GetComponentInChildren<Dropdown>().options[1].text);
            Assert.True(panel.Row("Tint").GetComponentInChildren<InputField>().text == "#FFFFFFFF");

            panel.Type("Count", "42");
            panel.Type("Ratio", "1.25");
            panel.Type("Title", "hello");
            // The dropdown and toggle are set directly rather than typed; option 1 is Square,
            // following the order of Shape.
            panel.Row("Shape").GetComponentInChildren<Dropdown>().value = 1;
            panel.Row("On").GetComponentInChildren<Toggle>().isOn = true;
            panel.Type("Tint", "#FF000080");
            panel.Type("Visible", "7");
            // #FF000080 reads as red with alpha 0x80, hence 128 / 255; typing into Visible edits
            // the nested Inner object through its own row.
            Assert.Equal(new object[] { 42, 1.25f, "hello", Shape.Square, true, new Color(1, 0, 0, 128 / 255f), 7 },
                new object[] { target.Count, target.Ratio, target.Title, target.Shape, target.On, target.Tint, target.Inner.Visible });

            // A change made in code reaches the row after two frames, without calling Show again.
            target.Count = 5;
            PlayerLoopRunner.RunFrames(2);
            Assert.Equal("5", panel.Row("Count").GetComponentInChildren<InputField>().text);

            // Clear removes every row, so Row finds nothing and returns null.
            panel.Inspector.Clear();
            PlayerLoopRunner.RunFrames(2);
            Assert.Null(panel.Row("Count"));
        }

        [Fact]
        public void AttributesAndHiddenPathsLabelAndHideRows()
        {
            var panel = new InspectorPanel();
            panel.Show(new Target());

            Assert.Contains("数量", panel.Labels);
            Assert.DoesNotContain("Count", panel.Labels);
            Assert.Contains("Ratio", panel.Labels);
            Assert.Null(panel.Row("Secret"));
            Assert.NotNull(panel.Row("Visible"));
            Assert.Null(panel.Row("Hidden"));
        }

        [Fact]
        public void CustomEditorPaintsTheRowsInsteadOfTheDefaultOnes()
        {
            var panel = new InspectorPanel();
            var target = new Edited();
            panel.Show(target);

            Assert.Contains("Custom A", panel.Labels);
            Assert.Null(panel.Row("B"));
            panel.Type("A", "9");
            Assert.Equal(9, target.A);
        }

        [Fact]
        public void LayoutOptionsFixStretchAndSpaceEntries()
        {
            var row = new LayoutGroup(false) { Spacing = 10, Margin = new RectOffset(5, 5, 2, 2) };
            var label = new LayoutEntry { DefaultMinWidth = 60, DefaultStretchWidth = 0 };
            var narrow = new LayoutEntry();
            var wide = new LayoutEntry();
            var fixedEntry = new LayoutEntry();
            // Each entry is reset before joining the row; going by the minimum width below, narrow
            // and wide then have no minimum width.
            foreach (var e in new[] { label, narrow, wide, fixedEntry }) { e.Reset(); row.AddLayout(e); }
            LayoutUtility.ApplyOptions(wide, new[] { new LayoutOption(LayoutOption.Type.StretchWidth, 3) });
            LayoutUtility.ApplyOptions(fixedEntry, new[] { new LayoutOption(LayoutOption.Type.FixedWidth, 40), new LayoutOption(LayoutOption.Type.FixedHeight, 1) });

            row.CalcWidth();
            // Margins 5 + 5, label's 60, the fixed 40 and three gaps of 10 give 140; narrow and
            // wide add nothing.
            Assert.Equal(5 + 60 + 40 + 3 * 10 + 5, row.MinWidth);
            row.SetHorizontal(0, 350);
            // 350 - margins 10 - gaps 30 - minimums 100 = 210 spare: 1 part to narrow, 3 to wide.
            Assert.Equal(new[] { 5f, 75f, 137.5f, 305f }, new[] { label, narrow, wide, fixedEntry }.Select(e => e.Rect.x));
            // Widths 60, 52.5, 157.5 and 40 with gaps of 10 place the entries at 5, 75, 137.5 and
            // 305; the last one ends at 345, leaving the right margin of 5.
            Assert.Equal(new[] { 60f, 52.5f, 157.5f, 40f }, new[] { label, narrow, wide, fixedEntry }.Select(e => e.Rect.width));

            var column = new LayoutGroup(true) { Spacing = 1 };
            column.AddLayout(row);
            var separator = new LayoutEntry();
            column.AddLayout(separator);
            LayoutUtility.ApplyOptions(separator, new[] { new LayoutOption(LayoutOption.Type.FixedHeight, 1) });
            column.CalcHeight();
            // The row needs 20 plus its margins 2 + 2, which is 24, then one gap of 1 and the
            // separator's fixed 1, for 26.
            Assert.Equal(20 + 4 + 1 + 1, column.MinHeight);
            column.SetVertical(0, column.MinHeight);
            // The row starts at 0 and ends at 24, and fixedEntry keeps its fixed height of 1
            // although the row is 24 tall.
            Assert.Equal(new[] { 24f, 1f }, new[] { row.Rect.y + row.Rect.height, separator.Rect.height });
            Assert.Equal(1f, fixedEntry.Rect.height);
        }
    }
}

/*
 * Checks the maps that fill controls, colours, vectors and asset references from parsed JSON
 * nodes, and the SimpleJSON reader and writer they rely on. Each test clears the scene and
 * rebuilds the container with a runtime and a scene manager taken from other test classes, because
 * creating controls and resolving maps both go through that container. A map is found by keying
 * the container on the concrete control type, and it overwrites only the keys present in the node.
 */
using System;
using Autofac;
using Common;
using Common._3dpControl;
using JsonMap;
using NAssetsDatabase;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Tests.JsonMapTests
{
    [Collection("Designer")]
    public class JsonMapTests
    {
        public JsonMapTests()
        {
            PlayerLoopRunner.ClearScene();
            // Build replaces the whole container, so registrations from an earlier test don't
            // carry over.
            DependencyInjection.Build(b =>
            {
                b.RegisterInstance(new Tests.ImageControlTests.ShellRuntime()).As<IRuntime>();
                b.RegisterInstance(new Tests.ContainerControlTests.ShellSceneManager()).As<ISceneManager>();
            });
        }

        [Fact]
        public void ControlIsFilledByTheMapRegisteredForItsTypeAndAbsentKeysKeepValues()
        {
            var input = (NumberInputControl.NumberInputControl)Control.Create("NumberInputControl");
            input.LayerIndex = 4;
            input.MaxValue = 50;
            input.CurrentValue = 3;
            // The key is the concrete control type, so each kind of control resolves its own map
            // class.
            var map = DependencyInjection.Container.ResolveKeyed<IMap>(typeof(NumberInputControl.NumberInputControl));
            Assert.IsType<NumberInputControlMap>(map);

            // The node has Name, CurrentValue and Alpha but no LayerIndex or MaxValue, so those
            // two keep 4 and 50.
            map.PopulateObject(input, JSON.Parse("{\"Name\":\"Count\",\"CurrentValue\":7,\"Alpha\":0.5}"));
            Assert.Equal("Count", input.Name);
            Assert.Equal(7f, input.CurrentValue);
            Assert.Equal(0.5f, input.Alpha);
            Assert.Equal(4, input.LayerIndex);
            Assert.Equal(50f, input.MaxValue);

            // A node that is not an object leaves the control as it is.
            map.PopulateObject(input, JSON.Parse("[1,2]"));
            Assert.Equal(7f, input.CurrentValue);

            var text = (UnityText.UnityText)Control.Create("UnityText");
            text.fontSize = 31;
            // The same rule holds for UnityText: only text is given, so fontSize stays 31.
            DependencyInjection.Container.ResolveKeyed<IMap>(typeof(UnityText.UnityText)).PopulateObject(text, JSON.Parse("{\"text\":\"Hi\"}"));
            Assert.Equal("Hi", text.text);
            Assert.Equal(31, text.fontSize);
        }

        [Fact]
        public void ColourVectorAndAssetValuesAreRestored()
        {
            // Value maps build a new value when given null, and a missing "a" leaves alpha at 0
            // rather than 1.
            var c = (Color)new ColorMap().PopulateObject(null, JSON.Parse("{\"r\":1,\"g\":0.5,\"b\":0.25}"));
            Assert.Equal(new Color(1, 0.5f, 0.25f, 0), c);
            Assert.Equal(new Color32(10, 20, 30, 255), (Color32)new Color32Map().PopulateObject(null, JSON.Parse("{\"r\":10,\"g\":20,\"b\":30,\"a\":255}")));
            Assert.Equal(new Vector2(1, 2), (Vector2)new Vector2Map().PopulateObject(null, JSON.Parse("{\"x\":1,\"y\":2}")));
            Assert.Equal(new Vector3(1, 2, 3), (Vector3)new Vector3Map().PopulateObject(null, JSON.Parse("{\"x\":1,\"y\":2,\"z\":3}")));
            Assert.Equal(new Quaternion(0, 0.7071f, 0, 0.7071f), (Quaternion)new QuaternionMap().PopulateObject(null, JSON.Parse("{\"x\":0,\"y\":0.7071,\"z\":0,\"w\":0.7071}")));

            var sprite = new AssetSprite { PackIdentifier = "old", Asset = "a.png" };
            // Only PackIdentifier and Category change: the number 1 is read as a Category value,
            // and Asset keeps a.png.
            new AssetSpriteMap().PopulateObject(sprite, JSON.Parse("{\"PackIdentifier\":\"6b87b9f1\",\"Category\":1}"));
            Assert.Equal("6b87b9f1", sprite.PackIdentifier);
            Assert.Equal("a.png", sprite.Asset);
            Assert.Equal((Category)1, sprite.Category);
        }

        [Fact]
        public void SimpleJsonParsesAndWritesJson()
        {
            var node = JSON.Parse(" {\"a\": [1, 2.5, -3e2], \"s\": \"x\\\"y\\n\\u00e9\", \"b\": true, \"n\": null, \"o\": {}} ");
            Assert.Equal(JSONNodeType.Object, node.Tag);
            Assert.Equal(3, node["a"].Count);
            // -3e2 reads back as -300 through AsInt.
            Assert.Equal(-300, node["a"][2].AsInt);
            Assert.Equal(2.5f, node["a"][1].AsFloat);
            // The escapes decode to a quote, a newline and é.
            Assert.Equal("x\"y\né", node["s"].Value);
            Assert.True(node["b"].AsBool);
            Assert.Equal(JSONNodeType.NullValue, node["n"].Tag);
            Assert.True(node.HasKey("o"));
            // A missing key reads as an empty value, whatever is asked of it.
            Assert.False(node.HasKey("missing"));
            // A missing key gives an empty node that can be indexed again, and it reads as an
            // empty string or as 0.
            Assert.Equal("", node["missing"]["deeper"].Value);
            Assert.Equal(0, node["missing"].AsInt);

            // The output is compact and writes numbers in plain form; é is written as is, while
            // the quote and the newline stay escaped.
            Assert.Equal("{\"a\":[1,2.5,-300],\"s\":\"x\\\"y\\né\",\"b\":true,\"n\":null,\"o\":{}}", node.ToString());
            // ToString(2) indents the text, and parsing that back gives the same compact text.
            Assert.Equal(node.ToString(), JSON.Parse(node.ToString(2)).ToString());
            // A trailing comma or a missing separator throws FormatException instead of yielding a
            // partial node.
            Assert.Throws<FormatException>(() => JSON.Parse("{\"a\":1,}"));
            Assert.Throws<FormatException>(() => JSON.Parse("[1 2]"));
        }
    }
}

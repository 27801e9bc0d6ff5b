/*
 * Sends a SerializableDictionary holding string, Vector3 and int values through XmlSerializer and
 * back, checking each value and its type. It then checks that an empty dictionary writes a
 * self-closing element and reads back with no entries.
 */
using System.IO;
using System.Xml.Serialization;
using SceneMgr;
using UnityEngine;
using Xunit;

namespace Tests.SceneMgrTests
{
    public class SerializableDictionaryTests
    {
        [Fact]
        public void DictionaryWritesAndReadsItsEntriesAsXml()
        {
            var map = new SerializableDictionary<string, object> { { "name", "Cup" }, { "place", new Vector3(1, 2, 3) }, { "count", 4 } };
            var serializer = new XmlSerializer(typeof(SerializableDictionary<string, object>));
            var text = new StringWriter();
            serializer.Serialize(text, map);

            var back = (SerializableDictionary<string, object>)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal("Cup", back["name"]);
            Assert.Equal(new Vector3(1, 2, 3), back["place"]);
            // The boxed 4 must come back as an int, not as text, or Equal fails.
            Assert.Equal(4, back["count"]);
            var none = new StringWriter();
            serializer.Serialize(none, new SerializableDictionary<string, object>());
            Assert.Contains("/>", none.ToString());
            Assert.Empty((SerializableDictionary<string, object>)serializer.Deserialize(new StringReader(none.ToString())));
        }
    }
}

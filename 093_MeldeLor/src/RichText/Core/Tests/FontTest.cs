/*
 * Editor probe for a Font: "Add" requests Content at Size into the font texture and logs the
 * texture's dimensions, and "Clear" replaces the font's character info with an empty array.
 */
using UnityEngine;

namespace RichText.Core.Tests
{
	internal class FontTest:MonoBehaviour
	{
        public Font Font;
        public Material Material;
	    public string Content="A";
        public int Size = 256;

        void Awake()
        {
            Material= Font.material;
        }

        [ContextMenu("Add")]
        void TestA()
        {
            Font.RequestCharactersInTexture(Content,Size);
            Debug.Log("Texture Size:"+ Material.mainTexture.width+","+ Material.mainTexture.height);

        }
        [ContextMenu("Clear")]
        void TestB()
        {
            Font.characterInfo = new CharacterInfo[0];
        }
	}
}

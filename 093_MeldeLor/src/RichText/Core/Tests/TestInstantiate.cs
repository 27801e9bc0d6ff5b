/*
 * Context menu "Clone" instantiates the RichText object to test duplicating it.
 */
using UnityEngine;

namespace RichText.Core.Tests
{
	public class TestInstantiate:MonoBehaviour
	{

        public GameObject RichText;

        [ContextMenu("Clone")]
        void Clone()
        {
            Instantiate(RichText);
        }
	}
}

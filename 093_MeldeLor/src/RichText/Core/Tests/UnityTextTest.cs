/*
 * Scratch behaviour holding a Text reference; "Debug" reads its cachedTextGenerator and Update
 * compares two ints through EqualityComparer<int>.Default each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RichText.Core.Tests
{
    public class UnityTextTest:MonoBehaviour
	{
	    public Text Text;

	    [ContextMenu("Debug")]
	    public void DebugTextProperties()
	    {
	        var textGenerator = Text.cachedTextGenerator;
	    }

	    void Update()
	    {
	        var pppo= EqualityComparer<int>.Default.Equals(1, 2);
	    }
	}
}

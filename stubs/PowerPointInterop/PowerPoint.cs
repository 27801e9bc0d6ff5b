// Stand-in for the Office interop types that 039_pptToPic names (Microsoft.Office.Interop.PowerPoint
// and Microsoft.Office.Core): PowerPoint is a host program reached through COM, which Mono does not
// have, so only the shapes of the called members are here; the COM object never comes into being.
using System.Collections;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public interface Application
    {
        Presentations Presentations { get; }
        void Quit();
    }

    public interface Presentations
    {
        Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
    }

    public interface Presentation
    {
        Slides Slides { get; }
        void Close();
    }

    public interface Slides : IEnumerable
    {
    }

    public interface Slide
    {
        void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight);
    }
}

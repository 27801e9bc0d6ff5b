/*
 * Lazily creates one Editor on the first read of Instance and returns that same object afterwards.
 */
namespace UIEditor
{
    public class EditorSingleton
    {
        static private IEditor _editor;

        static public IEditor Instance
        {
            get
            {
                if (_editor == null)
                    _editor = new Editor();
                return _editor;
            }
        }
    }
}

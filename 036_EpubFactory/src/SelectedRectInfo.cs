namespace EpubFactory
{
    /// <summary>
    /// What a click on a page element hit: a playable element, a 3D model to open (its source as
    /// Param) or a link (its URL as Param). The reader routes the click by Type.
    /// </summary>
    public class SelectedRectInfo
    {
        public enum SelectedRectType
        {
            None,
            Play,
            OpenModel,
            ClickUrl,
            Image,
            // The 3D-model element reports MODEL; the reader opens models on OpenModel: one value.
            MODEL = OpenModel,
        }

        public SelectedRectType Type = SelectedRectType.None;
        public object Param;
    }
}

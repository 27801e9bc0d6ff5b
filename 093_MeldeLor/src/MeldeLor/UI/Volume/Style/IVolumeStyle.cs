namespace MeldeLor.UI.Volume.Style
{
    /// <summary>
    /// A layout of the volume control's icon and bar.
    /// </summary>
    public interface IVolumeStyle
    {
        void Show();
    }
}

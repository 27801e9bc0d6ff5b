/*
 * Child object names that the volume styles, VolumeControl and VolumeLocalSkin look up with
 * Transform.Find.
 */
namespace MeldeLor.UI
{
    public class VolumeDefine
    {
        public const string VolumeName = "Volume";

        public const string IconName = "Icon";

        public const string ProgressBarName = "Progressbar";

    }
}

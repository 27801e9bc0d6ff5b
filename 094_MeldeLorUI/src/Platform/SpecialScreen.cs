namespace MeldeLor.UI.Platform
{
    /// <summary>
    /// Phones whose screen has a notch or rounded corners at its short edges (iPhone X and later: "iPhone10,3",
    /// "iPhone10,6", "iPhone11,*" and up), where a full-screen player keeps a margin at the sides.
    /// </summary>
    public class SpecialScreen : IScreen
    {
        private const string Prefix = "iPhone";

        public bool IsMatch(string deviceModel)
        {
            if (string.IsNullOrEmpty(deviceModel) || !deviceModel.StartsWith(Prefix))
            {
                return false;
            }

            var numbers = deviceModel.Substring(Prefix.Length).Split(',');
            int major, minor;
            if (numbers.Length != 2 || !int.TryParse(numbers[0], out major) || !int.TryParse(numbers[1], out minor))
            {
                return false;
            }

            return major > 10 || (major == 10 && (minor == 3 || minor == 6));
        }
    }
}

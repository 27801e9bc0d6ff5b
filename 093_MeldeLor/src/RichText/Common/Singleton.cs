namespace RichText.Common
{
    /// <summary>One shared instance of T a process (111's rich text control keeps the text font manager so).</summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get { return _instance ?? (_instance = new T()); }
        }
    }
}

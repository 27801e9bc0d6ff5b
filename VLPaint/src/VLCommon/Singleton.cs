namespace VLPaint.VLCommon
{
    /// <summary>The one instance of T, made when first asked for.</summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}

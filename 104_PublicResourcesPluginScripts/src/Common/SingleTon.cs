namespace PublicResourcesPlugin.Scripts.Common
{
    /// <summary>
    /// One lazily made instance of T for the process, reached through Instance (the store's data, login, image,
    /// network and classify helpers derive from it).
    /// </summary>
    public class SingleTon<T> where T : class, new()
    {
        private static T instance;
        private static readonly object locker = new object();

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new T();
                        }
                    }
                }
                return instance;
            }
        }
    }
}

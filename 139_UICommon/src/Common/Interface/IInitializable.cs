namespace Common.Interface
{
    /// <summary>Something set up once, when it is added, before it is used.</summary>
    public interface IInitializable
    {
        void Initialize();
    }
}

namespace RichText.Core
{
    /// <summary>
    /// A tag's value holder (see Tag&lt;T&gt;).
    /// </summary>
    public interface ITag
    {
    }
}

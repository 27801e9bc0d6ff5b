namespace RichText.Core.Pinyin
{
    /// <summary>
    /// Gives the pinyin shown above a character inside a pinyin tag.
    /// </summary>
    public interface IPinyin
    {
        string GetPinyin(int ch);
    }
}

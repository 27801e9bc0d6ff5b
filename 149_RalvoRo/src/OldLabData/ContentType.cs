/*
 * Values are set explicitly from zero, so a default ContentType is None.
 */
namespace OldLabData
{
    public enum ContentType {None = 0, Text = 1, Image = 2, Movie=3}
}

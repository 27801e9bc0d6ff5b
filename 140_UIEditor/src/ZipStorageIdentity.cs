/*
 * Carries a settable Identity string as an IStorageIdentity.
 */
namespace UIEditor
{
    public class ZipStorageIdentity:IStorageIdentity
    {
        public string Identity { get; set; }
    }
}

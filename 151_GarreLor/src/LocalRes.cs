/*
 * Plain record of a local resource: its id, path and name, set together by the three-argument
 * constructor or one by one.
 */
namespace GarreLor
{
    public class LocalRes
    {
        public LocalRes() { }

        public LocalRes(string resId, string path, string name)
        {
            ResId = resId;
            Path = path;
            Name = name;
        }

        public string ResId { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
    }
}

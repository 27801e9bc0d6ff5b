/*
 * Plain holder pairing an id with a path, with an empty constructor and one that fills both.
 */
namespace RalvoRo.VLabDataManager
{
    public class LineNodeData
    {
        public string id;
        public string path;
        public LineNodeData()
        {
        }

        public LineNodeData(string id, string path)
        {
            this.id = id;
            this.path = path;
        }
    }
}

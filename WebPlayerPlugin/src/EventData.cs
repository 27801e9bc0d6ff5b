namespace WebPlayerPlugin
{
    /// <summary>A click reported by a web page: the id of the object the page asks to show.</summary>
    public class EventData
    {
        public string id;
    }
}

/// <summary>
/// Holds a type name and a value, both kept as strings.
/// </summary>
public class EventParam {
    public string type;
    public string value;
}

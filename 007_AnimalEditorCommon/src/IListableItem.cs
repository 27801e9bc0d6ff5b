/// <summary>
/// Contract for items that expose a settable element name for listing.
/// </summary>
public interface IListableItem
{ 
    string ElementName { get;  set;} 
}

/*
 * Base for parts attached to a MechanicObject: SetOwner links the owner, and subclasses override
 * the empty init, per-step update and destroy hooks.
 */
namespace RenlaVia
{
public class MechanicComponent
{
    MechanicObject _owner=null;
    internal void SetOwner(MechanicObject owner)
    {
        _owner = owner;
    }
    internal MechanicObject Owner
    {
        get
        {
            return _owner;
        }
    }
    internal virtual void OnInit()
    {

    }

    internal virtual void Update(float dt)
    {

    }

    internal virtual void OnDestroy()
    {

    }
}
}

namespace AnimalEditor.Common
{
    /// <summary>
    /// Holds either a state entry or a spine animation, so Guid and StateName can be the same
    /// string.
    /// </summary>
    public class AnimalStateInfo
    {
        //AnimalStateEntry's Guid or AnimalSpine.Animation's name
        public string Guid;
        //AnimalStateEntry's StateName or AnimalSpine.Animation's name
        public string StateName;
    }

}

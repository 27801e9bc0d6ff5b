namespace BluePrint
{
    /// <summary>
    /// A class whose public [BluePrint] methods are blueprint nodes: BluePrintManagerPool.Init finds every
    /// concrete IBluePrintCom through AssemblyMgr and registers its methods by their MethodId.
    /// </summary>
    public interface IBluePrintCom
    {
    }

    /// <summary>Marks node classes whose methods are event entries (key, mouse, message...).</summary>
    public interface IBluePrintEvent
    {
    }

    /// <summary>Marks node classes of arithmetic and geometry nodes.</summary>
    public interface IBluePrintMath
    {
    }

    /// <summary>Marks node classes of conversion nodes.</summary>
    public interface IBluePrintConvert
    {
    }

    /// <summary>The data an IPermanentCom (one instance per type and manager) keeps between node calls.</summary>
    public interface IPermanentProperty
    {
    }

    /// <summary>The link a manager's graph talks through (BPManager.BlueAgent); nothing in the tree sets or calls it.</summary>
    public interface IBlueAgent
    {
    }
}

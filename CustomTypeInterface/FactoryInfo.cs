namespace CustomTypeInterface
{
    /// <summary>
    /// A registered custom-type factory: the scene-node type name it serves, the factory and the inner
    /// tree of what it built.
    /// </summary>
    public class FactoryInfo
    {
        public string Type { get; set; }

        public ICustomTypeFactory CustomTypeFactory { get; set; }

        public IHierarchy HierarchyRoot { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", Type, CustomTypeFactory == null ? "null" : CustomTypeFactory.GetType().FullName);
        }
    }
}

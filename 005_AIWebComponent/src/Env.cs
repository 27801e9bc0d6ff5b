namespace AIWebComponent
{
    /// <summary>The AI services' environment, which picks their hosts (AIWebParam).</summary>
    public enum Env
    {
        dev,
        debug,
        preProd,
        prod,
    }

    /// <summary>The service an answer comes from, told by its "service" field (AIWebUtility.GetResponseType).</summary>
    public enum ServiceType
    {
        None,
        /// <summary>"NDAI": an answer the intent server goes on with.</summary>
        DRARAREN,
        Chat,
        KP,
        CustomizeQA,
    }
}

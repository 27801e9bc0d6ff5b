namespace PririNia.RestClient.Service
{
    /// <summary>
    /// Named by the aliases of CategoryApiServer and RestApiServer (using ApiService = ...), which use it for nothing;
    /// the class itself is not in the tree, so this holds its name and no members.
    /// </summary>
    public static class ApiService { }
}

/*
 * Callback type invoked with the ABLoaderData result once a load finishes.
 */
#region 委托
namespace ABFactory
{
    public delegate void DelegateLoadFinished(ABLoaderData baseResLoaderFinish);

    #endregion
}

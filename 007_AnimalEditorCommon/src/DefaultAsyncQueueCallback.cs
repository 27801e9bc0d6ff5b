/*
 * Defines a delegate that receives an action to call with an AsyncResult.
 */
namespace AnimalEditor.Common
{
    public delegate void AsyncQueueCallback(System.Action<AsyncResult> callback);
}

/*
 * Declares a delegate type that receives a completion callback taking an AsyncResult.
 */
using System;


namespace PostProcessing.Common
{
    public delegate void AsyncQueueCallback(Action<AsyncResult> callback);

}

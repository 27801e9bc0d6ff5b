/*
 * Internal contract for yield instructions that hold an error and can be forced to rethrow it or
 * not.
 */
using System;
using UnityEngine;

namespace UniRx
{
    internal interface ICustomYieldInstructionErrorHandler
    {
        bool HasError { get; }
        Exception Error { get; }
        bool IsReThrowOnError { get; }
        void ForceDisableRethrowOnError();
        void ForceEnableRethrowOnError();
    }
}

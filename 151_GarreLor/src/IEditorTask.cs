/*
 * Single-method contract for a task that is run by calling DoTask.
 */
using UnityEngine;
namespace GarreLor
{
    public interface IEditorTask
    {
        void DoTask();
    }
}

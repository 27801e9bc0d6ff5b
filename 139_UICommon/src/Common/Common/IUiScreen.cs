/*
 * Exposes the GameObject that serves as the UI root node.
 */
using UnityEngine;

namespace Common.Common
{
    /// <summary>
    /// UI根节点
    /// </summary>
    public interface IUiScreen
    {
        GameObject UiRoot { get; }
    }
}

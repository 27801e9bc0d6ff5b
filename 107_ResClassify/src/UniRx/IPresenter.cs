/*
 * Contract for presenters arranged under parents. Each registers its parent, exposes its
 * GameObject, and takes part in staged initialization, and ForceInitialize passes an argument in.
 */
using UnityEngine;
using UnityEngine.Events;
using UniRx.Triggers;

namespace UniRx
{
    /// <summary>
    /// PresenterのParentを実装したインターフェイス
    /// </summary>
    public interface IPresenter
    {
        IPresenter Parent { get; }
        GameObject gameObject { get; }
        void RegisterParent(IPresenter parent);
        void InitializeCore();
        void StartCapturePhase();
        void Awake();
        void ForceInitialize(object argument);
    }
}

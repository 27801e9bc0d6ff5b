namespace UIWidgets
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Observable interface.
    /// </summary>
    public interface IObservable
    {
        /// <summary>
        /// Occurs when target component changed.
        /// </summary>
        event OnChange OnChange;
    }

    /// <summary>
    /// On change event.
    /// </summary>
    public delegate void OnChange();

    /// <summary>
    /// Interface for observable object.
    /// </summary>
    /// <typeparam name="T">Type.</typeparam>
    public interface IObservableList<T> : IList<T>, IObservable, ICollectionChanged, ICollectionItemChanged, IDisposable
    {
        /// <summary>
        /// Begins an update. Collection.Notify will not be called until EndUpdate called.
        /// </summary>
        void BeginUpdate();

        /// <summary>
        /// Ends the update. Collection.Notify will be called.
        /// </summary>
        void EndUpdate();
    }
}

/*
 * Event arguments for the media player's events, one sealed type per event. Most are empty, so a
 * handler learns which event fired from the type alone. Only the buffering and length-change
 * arguments carry a value; it is given to the constructor and cannot be changed afterwards,
 * because the setters are private.
 */
using System;

namespace Vlc.DotNet.Core
{
    // The media player's event arguments; libvlc's values are kept where the handlers read them.
    public sealed class VlcMediaPlayerBackwardEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerBufferingEventArgs : EventArgs
    {
        /// <summary>
        /// Stored exactly as it is passed to the constructor; no range is checked here.
        /// </summary>
        public float NewCache { get; private set; }
        public VlcMediaPlayerBufferingEventArgs(float newCache) { NewCache = newCache; }
    }
    public sealed class VlcMediaPlayerEncounteredErrorEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerEndReachedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerForwardEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerLengthChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Kept as the long that was passed in, with no check, so zero or a negative value reaches
        /// the handler unchanged.
        /// </summary>
        public long NewLength { get; private set; }
        public VlcMediaPlayerLengthChangedEventArgs(long newLength) { NewLength = newLength; }
    }
    public sealed class VlcMediaPlayerMediaChangedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerOpeningEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerPausableChangedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerPausedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerPlayingEventArgs : EventArgs
    {
    }
    /// <summary>
    /// Carries no position, unlike the buffering and length arguments; a handler is told only that
    /// the position changed.
    /// </summary>
    public sealed class VlcMediaPlayerPositionChangedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerScrambledChangedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerSeekableChangedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerSnapshotTakenEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerStoppedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerTimeChangedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerTitleChangedEventArgs : EventArgs
    {
    }
    public sealed class VlcMediaPlayerVideoOutChangedEventArgs : EventArgs
    {
    }
}

/*
 * Holds one shared, read-only PropertyChangedEventArgs per notified property, so raising a change
 * can reuse the same instance instead of allocating new event data each time.
 */
using System.ComponentModel;

partial class MediaBackend<TRenderer>
{
    protected static class CachedEventArgs
    {
        /// <summary>
        /// Subscribers receive these strings unchanged, so each must match the property name
        /// bindings expect; for example, BufferingArgs reports "IsBuffering", not "Buffering".
        /// </summary>
        public static readonly PropertyChangedEventArgs PositionArgs = new("Position");
        public static readonly PropertyChangedEventArgs DurationArgs = new("Duration");
        public static readonly PropertyChangedEventArgs BufferingArgs = new("IsBuffering");
        public static readonly PropertyChangedEventArgs SeekableArgs = new("IsSeekable");
        public static readonly PropertyChangedEventArgs BufferProgressArgs = new("BufferProgress");
        public static readonly PropertyChangedEventArgs StatisticsArgs = new("Statistics");
        public static readonly PropertyChangedEventArgs HasVideoArgs = new("HasVideo");
        public static readonly PropertyChangedEventArgs VolumeArgs = new("Volume");
        public static readonly PropertyChangedEventArgs MutedArgs = new("IsMuted");
        public static readonly PropertyChangedEventArgs LoopingArgs = new("IsLoopingEnabled");
        public static readonly PropertyChangedEventArgs SourceArgs = new ("Source");
    }
}

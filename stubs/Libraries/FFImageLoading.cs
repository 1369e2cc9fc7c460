// Stand-in for FFImageLoading (Xamarin.FFImageLoading.Forms and .Transformations): CachedImage is a plain
// Xamarin.Forms Image that keeps the loading options it is given; caching, retries and transformations are
// kept, not applied.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading
{
    // Marks the namespace, which the apps import without using a type from it.
    internal static class NamespaceMarker { }
}

namespace FFImageLoading.Forms.Platform
{
    // Marks the namespace, which the apps import without using a type from it.
    internal static class NamespaceMarker { }
}

namespace FFImageLoading.Work
{
    public interface ITransformation { }

    public enum LoadingPriority { Highest }
}

namespace FFImageLoading.Transformations
{
    public class RoundedTransformation : FFImageLoading.Work.ITransformation
    {
        public RoundedTransformation(double radius) { }
    }
}

namespace FFImageLoading.Forms
{
    // Source, SourceProperty and Aspect are Image's own.
    public class CachedImage : Image
    {
        public TimeSpan CacheDuration { get; set; }
        public int RetryCount { get; set; }
        public int RetryDelay { get; set; }
        public int LoadingDelay { get; set; }
        public FFImageLoading.Work.LoadingPriority LoadingPriority { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public bool InvalidateLayoutAfterLoaded { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public List<FFImageLoading.Work.ITransformation> Transformations { get; set; }
    }
}

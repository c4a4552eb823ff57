// Stand-in for the image loading package's cached image view: an Image with the loader's
// options (cache, downsampling, transformations, fade-in).
using System.Collections.Generic;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An <see cref="Image"/> (bindable Source and Aspect) with the loader's options.
    /// </summary>
    public class CachedImage : Image
    {
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(
            nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), default(List<ITransformation>),
            defaultValueCreator: bindable => new List<ITransformation>());

        public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(
            nameof(CacheType), typeof(CacheType?), typeof(CachedImage), default(CacheType?));

        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(
            nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public static readonly BindableProperty FadeAnimationEnabledProperty = BindableProperty.Create(
            nameof(FadeAnimationEnabled), typeof(bool), typeof(CachedImage), true);

        public static readonly BindableProperty InvalidateLayoutAfterLoadedProperty = BindableProperty.Create(
            nameof(InvalidateLayoutAfterLoaded), typeof(bool), typeof(CachedImage), false);

        /// <summary>
        /// Applied in order to the loaded image.
        /// </summary>
        public List<ITransformation> Transformations
        {
            get => (List<ITransformation>)GetValue(TransformationsProperty);
            set => SetValue(TransformationsProperty, value);
        }

        /// <summary>
        /// Which caches keep the image; null uses the loader's default.
        /// </summary>
        public CacheType? CacheType
        {
            get => (CacheType?)GetValue(CacheTypeProperty);
            set => SetValue(CacheTypeProperty, value);
        }

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        public bool FadeAnimationEnabled
        {
            get => (bool)GetValue(FadeAnimationEnabledProperty);
            set => SetValue(FadeAnimationEnabledProperty, value);
        }

        public bool InvalidateLayoutAfterLoaded
        {
            get => (bool)GetValue(InvalidateLayoutAfterLoadedProperty);
            set => SetValue(InvalidateLayoutAfterLoadedProperty, value);
        }
    }
}

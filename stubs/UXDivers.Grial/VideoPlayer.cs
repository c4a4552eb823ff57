// Stand-in for the UI kit's video player, as far as the app's styles and skins set and bind it.
// There is no video decoding here: the commands change the player's state, which the skin shows.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    /// <summary>
    /// A video player drawn with <see cref="SkinTemplate"/>, or with <see cref="ErrorTemplate"/>
    /// while <see cref="Message"/> holds an error.
    /// </summary>
    public class VideoPlayer : TemplatedView
    {
        public static readonly BindableProperty SkinTemplateProperty = Create<ControlTemplate>(nameof(SkinTemplate), null, OnTemplateInputChanged);
        public static readonly BindableProperty ErrorTemplateProperty = Create<ControlTemplate>(nameof(ErrorTemplate), null, OnTemplateInputChanged);
        public static readonly BindableProperty MessageProperty = Create<string>(nameof(Message), null, OnTemplateInputChanged);
        public static readonly BindableProperty LoadingSpinnerColorProperty = Create(nameof(LoadingSpinnerColor), Color.Default);
        public static readonly BindableProperty AutoPlayProperty = Create(nameof(AutoPlay), false);
        public static readonly BindableProperty IsMutedProperty = Create(nameof(IsMuted), false);
        public static readonly BindableProperty RepeatProperty = Create(nameof(Repeat), false);
        public static readonly BindableProperty AspectProperty = Create(nameof(Aspect), Aspect.AspectFit);
        public static readonly BindableProperty IsPlayingProperty = Create(nameof(IsPlaying), false);
        public static readonly BindableProperty IsFullScreenProperty = Create(nameof(IsFullScreen), false);
        public static readonly BindableProperty PositionProperty = Create(nameof(Position), TimeSpan.Zero);
        public static readonly BindableProperty DurationProperty = Create(nameof(Duration), TimeSpan.Zero);
        public static readonly BindableProperty VideoProgressProperty = BindableProperty.Create(
            nameof(VideoProgress), typeof(double), typeof(VideoPlayer), 0.0, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((VideoPlayer)bindable).SeekTo((double)newValue));

        public VideoPlayer()
        {
            PlayCommand = new Command(() => IsPlaying = true);
            PauseCommand = new Command(() => IsPlaying = false);
            StopCommand = new Command(() =>
            {
                IsPlaying = false;
                VideoProgress = 0.0;
            });
            ToggleMuteCommand = new Command(() => IsMuted = !IsMuted);
            ToggleFullScreenCommand = new Command(() => IsFullScreen = !IsFullScreen);
            RetryCommand = new Command(() =>
            {
                Message = null;
                IsPlaying = AutoPlay;
            });
        }

        public ControlTemplate SkinTemplate { get => (ControlTemplate)GetValue(SkinTemplateProperty); set => SetValue(SkinTemplateProperty, value); }

        public ControlTemplate ErrorTemplate { get => (ControlTemplate)GetValue(ErrorTemplateProperty); set => SetValue(ErrorTemplateProperty, value); }

        /// <summary>The error to show; null when there is none.</summary>
        public string Message { get => (string)GetValue(MessageProperty); set => SetValue(MessageProperty, value); }

        public Color LoadingSpinnerColor { get => (Color)GetValue(LoadingSpinnerColorProperty); set => SetValue(LoadingSpinnerColorProperty, value); }

        public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }

        public bool IsMuted { get => (bool)GetValue(IsMutedProperty); set => SetValue(IsMutedProperty, value); }

        public bool Repeat { get => (bool)GetValue(RepeatProperty); set => SetValue(RepeatProperty, value); }

        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }

        public bool IsPlaying { get => (bool)GetValue(IsPlayingProperty); set => SetValue(IsPlayingProperty, value); }

        public bool IsFullScreen { get => (bool)GetValue(IsFullScreenProperty); set => SetValue(IsFullScreenProperty, value); }

        public TimeSpan Position { get => (TimeSpan)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }

        public TimeSpan Duration { get => (TimeSpan)GetValue(DurationProperty); set => SetValue(DurationProperty, value); }

        /// <summary>Played fraction, 0 to 1; setting it moves <see cref="Position"/>.</summary>
        public double VideoProgress { get => (double)GetValue(VideoProgressProperty); set => SetValue(VideoProgressProperty, value); }

        public ICommand PlayCommand { get; }

        public ICommand PauseCommand { get; }

        public ICommand StopCommand { get; }

        public ICommand ToggleMuteCommand { get; }

        public ICommand ToggleFullScreenCommand { get; }

        public ICommand RetryCommand { get; }

        private void SeekTo(double progress)
        {
            var clamped = Math.Min(Math.Max(progress, 0.0), 1.0);
            Position = TimeSpan.FromTicks((long)(Duration.Ticks * clamped));
        }

        private static void OnTemplateInputChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var player = (VideoPlayer)bindable;
            player.ControlTemplate = string.IsNullOrEmpty(player.Message) ? player.SkinTemplate : player.ErrorTemplate ?? player.SkinTemplate;
        }

        private static BindableProperty Create<T>(string name, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null)
        {
            return BindableProperty.Create(name, typeof(T), typeof(VideoPlayer), defaultValue, propertyChanged: propertyChanged);
        }
    }
}

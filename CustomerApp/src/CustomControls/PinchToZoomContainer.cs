/*
 * Lets the wrapped content be pinch-zoomed with scale kept at 1 or above and anchored at its
 * top-left corner. It can be panned only while zoomed, because a pan recognizer is attached when
 * the zoom state becomes Zoomed and detached when it leaves it. Each gesture's totals are added to
 * the offsets saved when the previous gesture completed. Horizontal panning is clamped, and a
 * second swipe against the same edge, after lifting the finger there, raises
 * ContentChangeRequested.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace CustomerApp.CustomControls
{
    public class PinchToZoomContainer : ContentView
    {
        public event EventHandler<ZoomState> ZoomModeChanged;

        public event EventHandler<ChangeDirection> ContentChangeRequested;

        /// <summary>
        /// Starts NotZoomed, so no pan recognizer is attached until a pinch raises the scale above
        /// 1.
        /// </summary>
        protected ZoomState _zoomState = ZoomState.NotZoomed;

        protected double currentScale = 1;
        protected double startScale = 1;
        /// <summary>
        /// Edge state: FingerDown once a pan reaches an edge, FingerUp after the finger lifts
        /// there, and a later pan reaching the same edge raises ContentChangeRequested.
        /// </summary>
        protected AxisPanState _xLastPannedState;

        /// <summary>
        /// Lets the content move up to 100 units past either horizontal edge.
        /// </summary>
        private const int PanXMargin = 100;

        /// <summary>
        /// Translation saved at the end of the last gesture; the next gesture's totals are added to
        /// it.
        /// </summary>
        protected double xOffset = 0;
        protected double yOffset = 0;
        double _screenWidth;
        double _screenHeight;
        double _screenDensity;
        readonly PanGestureRecognizer _panGesture;

        public PinchToZoomContainer()
        {
            
            PinchGestureRecognizer pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);
            _panGesture = new PanGestureRecognizer();
            // Display size is in pixels; OnPanUpdated divides by density to compare it with layout
            // units.
            _screenHeight = DeviceDisplay.MainDisplayInfo.Height;
            _screenWidth = DeviceDisplay.MainDisplayInfo.Width;
            _screenDensity = DeviceDisplay.MainDisplayInfo.Density;
        }

        protected void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        { 
            if (_zoomState != ZoomState.Zoomed)
                return;

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    var x = e.TotalX + xOffset;
                    var y = e.TotalY + yOffset;

                    // Example: width 400 at scale 2 on a 1080 pixel wide screen with density 3
                    // (360 units) gives 0 - (800 - 360 + 100) = -540. maxX is always 100.
                    var minX = Math.Min(0, 0 - (Content.Width * Content.Scale - _screenWidth/_screenDensity + PanXMargin));
                    var maxX = Math.Max(0, PanXMargin);
                    if (x < minX)
                    {
                        x = minX;
                    }
                    if (x <= minX)
                    {
                        // Reaching the left limit after lifting the finger there raises the event
                        // through OnMaxNegativeSecondSwipe. The state is then set to FingerDown
                        // again, so lifting and swiping once more fires again.
                        if (_xLastPannedState == AxisPanState.MaxNegativeFingerUp)
                        {
                            OnMaxNegativeSecondSwipe();
                        }

                        if(_xLastPannedState != AxisPanState.MaxNegativeFingerDown)
                        {
                            _xLastPannedState = AxisPanState.MaxNegativeFingerDown;
                        }
                    }
                    if (x > maxX)
                    {
                        x = maxX;
                    }
                    if (x >= maxX)
                    {
                        if (_xLastPannedState == AxisPanState.MaxPositiveFingerUp)
                        {
                            OnMaxPositiveSecondSwipe();
                        }

                        if (_xLastPannedState != AxisPanState.MaxPositiveFingerDown)
                        {
                            _xLastPannedState = AxisPanState.MaxPositiveFingerDown;
                        }
                    }

                    // Moving strictly inside the limits clears the edge state, so a swipe that
                    // leaves the edge starts counting over.
                    if(x > minX && x < maxX)
                    {
                        _xLastPannedState = AxisPanState.Undefinied;
                    }

                    // Vertical limits: up to half the scaled height upward, and down to the screen
                    // height minus half the scaled height.
                    var minY = Math.Min(0, 0 - (Content.Height * Content.Scale / 2));
                    var maxY = Math.Max(0, _screenHeight/_screenDensity - (Content.Height * Content.Scale / 2));
                    if (y < minY)
                    {
                        y = minY;
                    }

                    if (y > maxY)
                    {
                        y = maxY;
                    }

                    Content.TranslationX = x;
                    Content.TranslationY = y;

                    break;
                case GestureStatus.Completed:
                    // Lifting the finger while at an edge arms that edge for the second swipe.
                    if (_xLastPannedState == AxisPanState.MaxPositiveFingerDown)
                    {
                        _xLastPannedState = AxisPanState.MaxPositiveFingerUp;
                    }
                    if (_xLastPannedState == AxisPanState.MaxNegativeFingerDown)
                    {
                        _xLastPannedState = AxisPanState.MaxNegativeFingerUp;
                    }
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        void OnMaxNegativeSecondSwipe()
        {
            _xLastPannedState = AxisPanState.Undefinied;
            ContentChangeRequested?.Invoke(this, ChangeDirection.Positive);
        }

        void OnMaxPositiveSecondSwipe()
        {
            _xLastPannedState = AxisPanState.Undefinied;
            ContentChangeRequested?.Invoke(this, ChangeDirection.Negative);

        }

        protected void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            switch (e.Status)
            {
                case GestureStatus.Started:
                    // The top-left anchor lets the translation math below measure from the
                    // content's corner.
                    startScale = Content.Scale;
                    Content.AnchorX = 0;
                    Content.AnchorY = 0;
                    break;

                case GestureStatus.Running:
                    // Scale grows by the pinch's relative change times the start scale; for
                    // example, start 2 and e.Scale 1.1 add 0.2. It never drops below 1.
                    currentScale += (e.Scale - 1) * startScale;
                    currentScale = Math.Max(1, currentScale);

                    // These steps turn the pinch origin from container fractions into fractions of
                    // the content, taking into account the current offset and the start scale.
                    double renderedX = Content.X + xOffset;
                    double deltaX = renderedX / Width;
                    double deltaWidth = Width / (Content.Width * startScale);
                    double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                    double renderedY = Content.Y + yOffset;
                    double deltaY = renderedY / Height;
                    double deltaHeight = Height / (Content.Height * startScale);
                    double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                    // Calculate the transformed element pixel coordinates.
                    double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                    double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);

                    // Apply translation based on the change in origin.
                    Content.TranslationX = Clamp(targetX, -Content.Width * (currentScale - 1), 0);
                    Content.TranslationY = Clamp(targetY, -Content.Height * (currentScale - 1), 0);

                    // Apply scale factor
                    Content.Scale = currentScale;

                    // Toggling between Zoomed and NotZoomed attaches or detaches the pan
                    // recognizer.
                    OnZoomStateChanged(Content.Scale <= 1 ? ZoomState.NotZoomed : ZoomState.Zoomed);
                    break;

                case GestureStatus.Completed:
                    // Store the translation delta's of the wrapped view.
                    xOffset = Content.TranslationX;
                    yOffset = Content.TranslationY;
                    break;
            }
        }

        /// <summary>
        /// Clears offsets and translation only; scale and zoom state stay as they are.
        /// </summary>
        internal void Reset()
        {
            xOffset = yOffset = 0;
            Content.TranslationX = xOffset;
            Content.TranslationY = yOffset;
        }

        protected void OnZoomStateChanged(ZoomState zoomState)
        {
            if (_zoomState != zoomState)
            {
                _zoomState = zoomState;
                // Always unsubscribed first, so switching to Zoomed repeatedly never attaches
                // OnPanUpdated twice.
                _panGesture.PanUpdated -= OnPanUpdated;

                if (_zoomState == ZoomState.Zoomed)
                {
                    _panGesture.PanUpdated += OnPanUpdated;
                    GestureRecognizers.Add(_panGesture);
                }
                else
                {
                    GestureRecognizers.Remove(_panGesture);
                }
                ZoomModeChanged?.Invoke(this, _zoomState);
            }
        }

        /// <summary>
        /// Returns minimum when the value is below it and maximum when above it; otherwise returns
        /// the value.
        /// </summary>
        private T Clamp<T>(T value, T minimum, T maximum) where T : IComparable
        {
            if (value.CompareTo(minimum) < 0)
                return minimum;
            if (value.CompareTo(maximum) > 0)
                return maximum;
            else
                return value;
        }
    }
}

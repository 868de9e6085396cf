/*
 * Shows a message over other content by animating the Opacity of a TextBlock. Flash, Show and Hide
 * each clear one shared Storyboard, add fade and pulse DoubleAnimations to it, and begin it again,
 * so each call replaces what the previous one set up. Flash fades in and then pulses between
 * OpacityMax and OpacityMin, Show fades in and can fade out later, and Hide fades out. OpacityMin
 * and OpacityMax are dependency properties limited to 0..1 that coerce each other so that Min
 * never exceeds Max.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Zendeza.Controls.Core
{
    public class InWindowMessageBlock : TextBlock
    {
        /// <summary>
        /// One pulse runs from OpacityMax to OpacityMin over flashingHalfPeriod and then reverses,
        /// so a full cycle takes 2 s.
        /// </summary>
        private TimeSpan flashingFadeIn = TimeSpan.FromSeconds(0.5);
        private TimeSpan flashingFadeOut = TimeSpan.FromSeconds(0.5);
        private TimeSpan flashingHalfPeriod = TimeSpan.FromSeconds(1);

        /// <summary>
        /// A single board is reused, so its children must be cleared before new animations are
        /// added.
        /// </summary>
        private readonly Storyboard storyBoard = new Storyboard();

        public InWindowMessageBlock()
        {
            // Turning hit testing off lets mouse input reach the controls underneath, and opacity
            // 0 keeps the block invisible until an animation starts.
            IsHitTestVisible = false;
            FontSize = 24;
            Opacity = 0;
        }

        #region Public methods

        public void Flash(string text, Color foreColor, TimeSpan duration)
        {
            // A negative duration is ignored and leaves the current animation running.
            if (duration < TimeSpan.Zero)
                return;

            storyBoard.Children.Clear();

            // Empty text hides the block at once instead of flashing it.
            if (text == "")
            {
                Hide(TimeSpan.Zero);
                return;
            }
            Text = text;
            Foreground = new SolidColorBrush(foreColor);

            AddFadeIn(flashingFadeIn);

            // The pulse starts once the fade-in has finished.
            DoubleAnimation transition = new DoubleAnimation();
            transition.BeginTime = flashingFadeIn;
            transition.From = OpacityMax;
            transition.To = OpacityMin;
            transition.Duration = new Duration(flashingHalfPeriod);
            transition.AutoReverse = true;
            transition.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(transition, this);
            Storyboard.SetTargetProperty(transition, new PropertyPath(OpacityProperty));
            storyBoard.Children.Add(transition);

            // RepeatBehavior(duration) caps the total pulsing time, and the fade-out starts right
            // after it; for example, with a duration of 3 s the pulse runs from 0.5 s to 3.5 s and
            // the fade-out from 3.5 s to 4 s. A zero duration pulses until the next call.
            if (duration > TimeSpan.Zero)
            {
                transition.RepeatBehavior = new RepeatBehavior(duration);
                AddFadeOut(duration + flashingFadeIn, flashingFadeOut);
            }
            else
                transition.RepeatBehavior = RepeatBehavior.Forever;

            storyBoard.Begin();
        }

        public void Show(string text, Color foreColor, TimeSpan fadeIn, TimeSpan duration, TimeSpan fadeOut)
        {
            // If any of the times is negative, the call is ignored.
            if (fadeIn < TimeSpan.Zero ||
                duration < TimeSpan.Zero ||
                fadeOut < TimeSpan.Zero)
                return;

            if (text == "")
            {
                Hide(TimeSpan.Zero);
                return;
            }
            Text = text;
            Foreground = new SolidColorBrush(foreColor);

            storyBoard.Children.Clear();

            AddFadeIn(fadeIn);
            // With a zero duration the block stays at OpacityMax until the next call; for example,
            // fadeIn 0.5 s, duration 2 s and fadeOut 1 s give full opacity from 0.5 s to 2.5 s and
            // then a fade to zero by 3.5 s.
            if (duration > TimeSpan.Zero)
                AddFadeOut(fadeIn + duration, fadeOut);

            storyBoard.Begin();
        }

        public void Hide(TimeSpan fadeOut)
        {
            // Hide(TimeSpan.Zero) makes the block invisible immediately.
            storyBoard.Children.Clear();
            AddFadeOut(TimeSpan.Zero, fadeOut);
            storyBoard.Begin();
        }

        #endregion

        #region Private methods

        private void AddFadeIn(TimeSpan fadeIn)
        {
            if (fadeIn < TimeSpan.Zero)
                return;

            DoubleAnimation transition = new DoubleAnimation();
            transition.From = 0;
            transition.To = OpacityMax;
            transition.Duration = new Duration(fadeIn);
            // HoldEnd keeps OpacityMax after the fade-in, until a later animation in the board
            // takes over.
            transition.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(transition, this);
            Storyboard.SetTargetProperty(transition, new PropertyPath(OpacityProperty));
            storyBoard.Children.Add(transition);
        }

        private void AddFadeOut(TimeSpan begin, TimeSpan fadeOut)
        {
            if (begin < TimeSpan.Zero ||
                fadeOut < TimeSpan.Zero)
                return;

            DoubleAnimation transition = new DoubleAnimation();
            transition.BeginTime = begin;
            // No From is set, so the fade starts from whatever opacity the block has at that
            // moment, whether that is a pulse value or OpacityMax.
            transition.To = 0;
            transition.Duration = new Duration(fadeOut);
            transition.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(transition, this);
            Storyboard.SetTargetProperty(transition, new PropertyPath(OpacityProperty));
            storyBoard.Children.Add(transition);
        }

        #endregion

        #region Opacity min

        /// <summary>
        /// The default is 0.2. Values are validated to 0..1 and coerced so they never exceed
        /// OpacityMax.
        /// </summary>
        public static readonly DependencyProperty OpacityMinProperty =
            DependencyProperty.Register("OpacityMin", typeof(double), typeof(InWindowMessageBlock),
                new PropertyMetadata(0.2, OnOpacityMinChanged, CoerceOpacityMin), IsValidOpacity);

        [Category("Custom")]
        public double OpacityMin
        {
            get { return (double)GetValue(OpacityMinProperty); }
            set { SetValue(OpacityMinProperty, value); }
        }

        private static object CoerceOpacityMin(DependencyObject d, object baseValue)
        {
            InWindowMessageBlock element = (InWindowMessageBlock)d;
            double return_value = (double)baseValue;

            // For example, with OpacityMax at 0.8, setting 0.9 gives an effective OpacityMin of
            // 0.8.
            if (return_value > element.OpacityMax)
                return_value = element.OpacityMax;

            return return_value;
        }

        private static void OnOpacityMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InWindowMessageBlock element = (InWindowMessageBlock)d;
            // Re-running the coercion of the partner value and of Opacity keeps the pair
            // consistent after either one changes.
            element.CoerceValue(OpacityMaxProperty);
            element.CoerceValue(OpacityProperty);
        }

        #endregion

        #region Opacity max

        public static readonly DependencyProperty OpacityMaxProperty =
            DependencyProperty.Register("OpacityMax", typeof(double), typeof(InWindowMessageBlock),
                new PropertyMetadata(0.8, OnOpacityMaxChanged, CoerceOpacityMax), IsValidOpacity);

        [Category("Custom")]
        public double OpacityMax
        {
            get { return (double)GetValue(OpacityMaxProperty); }
            set { SetValue(OpacityMaxProperty, value); }
        }

        private static object CoerceOpacityMax(DependencyObject d, object baseValue)
        {
            InWindowMessageBlock element = (InWindowMessageBlock)d;
            double return_value = (double)baseValue;

            // For example, with OpacityMin at 0.2, setting 0.1 gives an effective OpacityMax of
            // 0.2.
            if (return_value < element.OpacityMin)
                return_value = element.OpacityMin;

            return return_value;
        }

        private static void OnOpacityMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InWindowMessageBlock element = (InWindowMessageBlock)d;
            element.CoerceValue(OpacityMinProperty);
            element.CoerceValue(OpacityProperty);
        }

        #endregion

        #region Common for both opacity

        /// <summary>
        /// A false result makes SetValue throw ArgumentException; NaN fails both comparisons and is
        /// rejected as well.
        /// </summary>
        private static bool IsValidOpacity(object value)
        {
            double v = (double)value;
            return (v >= 0 && v <= 1);
        }

        #endregion
    }
}

// Stands in for Snackbar and SnackbarMessageQueue of the package MaterialDesignThemes; written from MobileScan's calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue
    {
        private readonly Queue<object> _messages = new Queue<object>();

        internal event EventHandler Enqueued;

        /// <summary>
        /// Null content is queued here without a check, unlike MaterialDesignThemes, which throws
        /// ArgumentNullException; on dequeue it counts as an empty queue and hides the bar.
        /// </summary>
        public void Enqueue(object content)
        {
            lock (_messages)
            {
                _messages.Enqueue(content);
            }
            Enqueued?.Invoke(this, EventArgs.Empty);
        }

        internal bool TryDequeue(out object content)
        {
            lock (_messages)
            {
                content = _messages.Count > 0 ? _messages.Dequeue() : null;
                return content != null;
            }
        }
    }

    /// <summary>
    /// Shows the queued messages one after the other for a few seconds each; hidden when empty.
    /// </summary>
    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            nameof(MessageQueue), typeof(SnackbarMessageQueue), typeof(Snackbar),
            new PropertyMetadata(null, OnMessageQueueChanged));

        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public Snackbar()
        {
            Visibility = Visibility.Collapsed;
            Foreground = Brushes.White;
            _timer.Tick += (s, e) => ShowNext();
        }

        public SnackbarMessageQueue MessageQueue
        {
            get => (SnackbarMessageQueue)GetValue(MessageQueueProperty);
            set => SetValue(MessageQueueProperty, value);
        }

        private static void OnMessageQueueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snackbar = (Snackbar)d;
            if (e.OldValue is SnackbarMessageQueue oldQueue)
            {
                oldQueue.Enqueued -= snackbar.OnEnqueued;
            }
            if (e.NewValue is SnackbarMessageQueue newQueue)
            {
                newQueue.Enqueued += snackbar.OnEnqueued;
            }
            snackbar._timer.Stop();
            snackbar.ShowNext();
        }

        private void OnEnqueued(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!_timer.IsEnabled)
                {
                    ShowNext();
                }
            }));
        }

        private void ShowNext()
        {
            if (MessageQueue != null && MessageQueue.TryDequeue(out var message))
            {
                // Unlike the library's Snackbar, which slides messages in and out inside a
                // SnackbarMessage, this stub swaps content and visibility at once.
                Content = new Border
                {
                    Background = new SolidColorBrush(Color.FromRgb(0x32, 0x32, 0x32)),
                    Padding = new Thickness(16, 8, 16, 8),
                    Child = new ContentPresenter { Content = message }
                };
                Visibility = Visibility.Visible;
                _timer.Start();
            }
            else
            {
                _timer.Stop();
                Content = null;
                Visibility = Visibility.Collapsed;
            }
        }
    }
}

// Stands in for DialogHost of the package MaterialDesignThemes; written from MobileScan's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public class DialogClosingEventArgs : EventArgs
    {
        public DialogClosingEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; }
    }

    /// <summary>
    /// Shows dialog content modally in a borderless window owned by the host's window.
    /// </summary>
    public class DialogHost : ContentControl
    {
        private static readonly List<DialogHost> LoadedHosts = new List<DialogHost>();

        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand("CloseDialog", typeof(DialogHost));

        public static readonly DependencyProperty IdentifierProperty = DependencyProperty.Register(
            nameof(Identifier), typeof(string), typeof(DialogHost));

        public DialogHost()
        {
            Loaded += (s, e) =>
            {
                if (!LoadedHosts.Contains(this))
                {
                    LoadedHosts.Add(this);
                }
            };
            Unloaded += (s, e) => LoadedHosts.Remove(this);
        }

        public string Identifier
        {
            get => (string)GetValue(IdentifierProperty);
            set => SetValue(IdentifierProperty, value);
        }

        /// <summary>
        /// Completes with the parameter of CloseDialogCommand, or with false when the window
        /// is closed otherwise.
        /// </summary>
        public static Task<object> Show(object content, object dialogIdentifier, DialogClosingEventHandler closingEventHandler)
        {
            var host = LoadedHosts.FirstOrDefault(h => Equals(h.Identifier, dialogIdentifier));
            if (host == null)
            {
                throw new InvalidOperationException($"Kein geladener DialogHost mit der Kennung '{dialogIdentifier}'.");
            }

            object result = false;
            var window = new Window
            {
                Owner = Window.GetWindow(host),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                DataContext = host.DataContext,
                Content = content
            };
            window.CommandBindings.Add(new CommandBinding(CloseDialogCommand, (s, e) =>
            {
                closingEventHandler?.Invoke(host, new DialogClosingEventArgs(e.Parameter));
                result = e.Parameter;
                window.Close();
            }));
            // Buttons inside the content ask CanExecute before they sit in the window.
            window.Loaded += (s, e) => CommandManager.InvalidateRequerySuggested();
            window.ShowDialog();

            // The content may be shown again later; detach it from this window.
            window.Content = null;
            return Task.FromResult(result);
        }
    }
}

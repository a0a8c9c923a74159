// Stand-in for the host program's control library: its small dialogs and message boxes.
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JSON.GTA.ControlLibrary
{
    /// <summary>
    /// The button that removes a line.
    /// </summary>
    public class ImageButton : Button
    {
        public ImageButton()
        {
            Content = "✕";
        }
    }

    public static class InputDialog
    {
        /// <summary>
        /// Asks for a text; true with the typed text on OK.
        /// </summary>
        public static bool ShowInputDialog(string title, ref string value)
        {
            TextBox box = new TextBox { Text = value, MinWidth = 260, Margin = new Thickness(4) };
            Window window = new Window();
            Layout(window, title, box);
            window.Loaded += (s, e) => box.Focus();
            if (window.ShowDialog() != true)
                return false;
            value = box.Text;
            return true;
        }

        /// <summary>
        /// Asks for a number; false on cancel or on a text that is no number.
        /// </summary>
        public static bool ShowInputDialog(string title, ref double value)
        {
            return ShowInputDialog(title, ref value, double.TryParse);
        }

        /// <summary>
        /// Asks for a whole number; false on cancel or on a text that is no whole number.
        /// </summary>
        public static bool ShowInputDialog(string title, ref int value)
        {
            return ShowInputDialog(title, ref value, int.TryParse);
        }

        private delegate bool Parser<T>(string text, out T value);

        private static bool ShowInputDialog<T>(string title, ref T value, Parser<T> parse)
        {
            string text = value.ToString();
            T parsed;
            if (!ShowInputDialog(title, ref text) || !parse(text, out parsed))
                return false;
            value = parsed;
            return true;
        }

        /// <summary>
        /// Lays the rows out in the window, above an OK and a Cancel button.
        /// </summary>
        internal static void Layout(Window window, string title, params UIElement[] rows)
        {
            Button ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(3) };
            ok.Click += (s, e) => window.DialogResult = true;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(3) });
            StackPanel panel = new StackPanel { Margin = new Thickness(8) };
            foreach (UIElement row in rows)
                panel.Children.Add(row);
            panel.Children.Add(buttons);
            window.Title = title;
            window.Content = panel;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }

    public class FindAndReplace : Window
    {
        private readonly TextBox find = new TextBox { MinWidth = 260, Margin = new Thickness(4) };
        private readonly TextBox replace = new TextBox { MinWidth = 260, Margin = new Thickness(4) };

        public FindAndReplace()
        {
            InputDialog.Layout(this, "Find and replace",
                new Label { Content = "Find" }, find, new Label { Content = "Replace with" }, replace);
            Loaded += (s, e) => find.Focus();
        }

        /// <summary>
        /// The text with every occurrence of the find text replaced.
        /// </summary>
        public string Executed(string text)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(find.Text))
                return text;
            return text.Replace(find.Text, replace.Text);
        }
    }

    public static class ApplicationExtensions
    {
        /// <summary>
        /// True on the application's dispatcher thread.
        /// </summary>
        public static bool IsUIThread(this Application application)
        {
            return application.Dispatcher.CheckAccess();
        }
    }
}

namespace JSON.GTA
{
    public static class MessageBoxHelper
    {
        public static void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// Shows the message over the active window.
        /// </summary>
        public static void ShowDialogMessage(string message)
        {
            Window owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            if (owner == null)
                ShowMessage(message);
            else
                MessageBox.Show(owner, message);
        }

        /// <summary>
        /// Asks a yes/no question; true on yes.
        /// </summary>
        public static bool Confirm(string message)
        {
            return MessageBox.Show(message, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }
}

// Stand-in for the host program's control library, which the host hands to its plug-ins.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace JSON.GTA.ControlLibrary
{
    /// <summary>
    /// A window that, while IsShowProgressBar is true, shows that it is busy with ProgressMessage
    /// and takes no input (Themes/Generic.xaml).
    /// </summary>
    public class BaseWindow : Window
    {
        public static readonly DependencyProperty IsShowProgressBarProperty = DependencyProperty.Register(
            "IsShowProgressBar", typeof(bool), typeof(BaseWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty ProgressMessageProperty = DependencyProperty.Register(
            "ProgressMessage", typeof(string), typeof(BaseWindow), new PropertyMetadata(null));

        static BaseWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseWindow), new FrameworkPropertyMetadata(typeof(BaseWindow)));
        }

        public bool IsShowProgressBar
        {
            get { return (bool)GetValue(IsShowProgressBarProperty); }
            set { SetValue(IsShowProgressBarProperty, value); }
        }

        public string ProgressMessage
        {
            get { return (string)GetValue(ProgressMessageProperty); }
            set { SetValue(ProgressMessageProperty, value); }
        }
    }
}

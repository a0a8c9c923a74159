/*
 * Collects a user name and password, checks them against the service's login endpoint through
 * ThreadProxy, and on success stores the name, password and returned API token for
 * Helper.GetAccount to read. The window closes with a true result only after a successful login.
 * ShowWindow and Login behave the same, so callers can use either to tell whether credentials are
 * now stored.
 */
using JSON.GTA.ControlLibrary;
using JSON.GTA.Logistics;
using JSON.GTA.Logistics.YLD.Properties;
using JSON.GTA.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;


namespace JSON.GTA.Logistics.YLD
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : BaseWindow
    {
        public LoginWindow()
        {
            InitializeComponent();
            InitWindow();
        }

        private void InitWindow()
        {
            // Prefills both fields from a stored account, then puts focus on the user name if it
            // is blank and otherwise on the password.
            string[] account = Helper.GetAccount();
            if (account != null && account.Length > 1)
            {
                userName.Text = account[0];
                userPassword.Password = account[1];
            }
            if (string.IsNullOrWhiteSpace(userName.Text))
            {
                userName.Focus();
            }
            else
            {
                userPassword.Focus();
            }
        }

        internal static bool ShowWindow()
        {
            if (Application.Current.IsUIThread())
            {
                var result = new LoginWindow().ShowDialog();
                if (result != true)
                    return false;
                else if (result.HasValue)
                    return result.Value;
                return false;
            }
            else
                return (bool)Application.Current.Dispatcher.Invoke(new Func<bool>(ShowWindow));
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(userName.Text))
            {
                MessageBoxHelper.ShowMessage(Properties.Resources.UserNameNotNull);
                return;
            }
            if (string.IsNullOrWhiteSpace(userPassword.Password))
            {
                MessageBoxHelper.ShowMessage(Properties.Resources.UserPasswordNotNull);
                return;
            }
            this.IsShowProgressBar = true;
            // The request runs through ThreadProxy while the progress bar shows; loginCallback
            // then receives any exception raised by login.
            ThreadProxy.Execute(new Action<string, string>(login), userName.Text, userPassword.Password, this.loginCallback);
        }

        private void loginCallback(ThreadProxyCallbackResult obj)
        {
            if (obj.HasError)
            {
                MessageBoxHelper.ShowMessage(obj.Error.Message);
                this.IsShowProgressBar = false;
            }
            else
            {
                // Closing with true lets ShowWindow, Login and ValidationLogin report success.
                this.DialogResult = true;
            }
        }

        private void login(string userName, string password)
        {
            using (WebClient request = new WebClient())
            {
                request.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                JObject response = null;
                try
                {
                    // Name and password are percent-escaped as path segments, so a slash or space
                    // in either cannot change the route.
                    response = JObject.Parse(Encoding.UTF8.GetString(request.DownloadData(string.Format("{0}/parcelsApiService/loginUser/{1}/{2}", Helper.GetYLDUrl, Uri.EscapeDataString(userName), Uri.EscapeDataString(password)))));
                }
                catch
                {
                    // Any network or JSON parse failure is reported the same way, as the service
                    // not being found.
                    throw new NotFoundServiceException();
                }
                // success is compared as lowercase text, so both "true" and "True" pass.
                if (response["success"].Value<string>().ToLower() == "true")
                {
                    JObject map = response["map"].Value<JObject>();
                    // A success flag with an empty map still counts as a failure, and the server's
                    // errorMsg becomes the message.
                    if (!map.HasValues)
                    {
                        throw new Exception(response["errorMsg"].Value<string>());
                    }
                    else
                    {
                        string token = map["apiToken"].Value<string>();
                        // Saved in this order because Helper.GetAccount reads index 0 as the name
                        // and index 2 as the token.
                        LogisticsClientHelper.Save(LogisticsCompany.XLBYLD, new[] { userName, password, token });
                        return;
                    }
                }
                else
                {
                    throw new Exception(Properties.Resources.UserIdOrPasswordError);
                }
            }
        }

        /// <summary>
        /// Public entry point with the same behaviour as ShowWindow.
        /// </summary>
        public static bool Login()
        {
            if (Application.Current.IsUIThread())
            {
                var result = new LoginWindow().ShowDialog();
                if (result != true)
                    return false;
                else if (result.HasValue)
                    return result.Value;
                return false;
            }
            else
                return (bool)Application.Current.Dispatcher.Invoke(new Func<bool>(Login));
        }
    }
}

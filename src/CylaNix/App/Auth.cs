using System;
using System.Net;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using Xamarin.Forms;

using CylaNix.Network;

namespace CylaNix.App
{
    /// <summary>
    /// Login, token check and logout. The requests run on a worker thread and the events are
    /// raised on the main thread, since their handlers change pages.
    /// </summary>
    public class Auth
    {
        public event EventHandler LoginSuccessful;
        public event EventHandler LoginFailed;
        /// <summary>
        /// Raised with an HTTPErrorEventArgs.
        /// </summary>
        public event EventHandler LoginError;
        public event EventHandler LogoutSuccessful;

        private bool loggedIn;

        /// <summary>
        /// Setting it to false while logged in signs the user out: the token is dropped and
        /// LogoutSuccessful is raised.
        /// </summary>
        public bool isLoggedIn
        {
            get { return loggedIn; }
            set
            {
                if (loggedIn && !value)
                {
                    loggedIn = false;
                    Settings.UserToken = "";
                    Raise(LogoutSuccessful, new EventArgs());
                }
                else
                {
                    loggedIn = value;
                }
            }
        }

        public bool isLoginPageOpen { get; set; }

        private bool checkingLogin;

        /// <summary>
        /// Does nothing while logged in, while the login page is open or while a check runs. A
        /// stored token is checked with the server and reports LoginSuccessful; without one, or
        /// when the check fails, the login page is pushed modally on the given page.
        /// </summary>
        public async void CheckLogin(Page page)
        {
            if (isLoggedIn || isLoginPageOpen || checkingLogin)
                return;

            if (!string.IsNullOrEmpty(Settings.UserToken))
            {
                checkingLogin = true;
                string Result = "";

                await Task.Run(() =>
                {
                    using (Network.GetRequest r = new Network.GetRequest("/api/v2/auth/user"))
                    {
                        r.DataReceived += (object s, WebRequestResponce d) =>
                        {
                            Result = d.Data;
                        };

                        r.SendRequest();
                    }
                });

                checkingLogin = false;

                if (!string.IsNullOrEmpty(Result))
                {
                    Runtime.CurrentUser = JObject.Parse(Result).ToObject<Models.User>();
                    loggedIn = true;
                    Raise(LoginSuccessful, new EventArgs());
                    return;
                }
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                if (!isLoginPageOpen)
                {
                    page.Navigation.PushModalAsync(new Pages.Login.LoginPage(), true);
                }
            });
        }

        /// <summary>
        /// Raises exactly one of LoginSuccessful, LoginFailed (wrong username or password) or
        /// LoginError. Remember Me keeps the credentials in the platform's credentials service.
        /// </summary>
        public async void doLogin(string username, string password)
        {
            string Result = "";
            HTTPErrorEventArgs Error = null;

            await Task.Run(() =>
            {
                using (Network.PostRequest r = new Network.PostRequest("/api/v2/auth/login", "username=" + WebUtility.UrlEncode(username) + "&password=" + WebUtility.UrlEncode(password)))
                {
                    r.DataReceived += (object s, WebRequestResponce d) =>
                    {
                        Result = d.Data;
                    };

                    r.HTTPError += (object s, HTTPErrorEventArgs e) =>
                    {
                        Error = e;
                    };

                    r.SendRequest();
                }
            });

            if (Error != null)
            {
                // A 401 arrives as 403.
                if (Error.Code == 403)
                    Raise(LoginFailed, new EventArgs());
                else
                    Raise(LoginError, Error);
                return;
            }

            JObject login = JObject.Parse(Result);
            Settings.UserToken = (string)login["token"];
            Runtime.CurrentUser = login["user"].ToObject<Models.User>();
            loggedIn = true;

            if (Settings.RememberMe)
                Runtime.credentialsService.SaveCredentials(username, password);
            else
                Runtime.credentialsService.DeleteCredentials();

            Raise(LoginSuccessful, new EventArgs());
        }

        /// <summary>
        /// Revokes the token on the server, then signs out locally whatever the answer.
        /// </summary>
        public async void doLogout()
        {
            await Task.Run(() =>
            {
                using (Network.PostRequest r = new Network.PostRequest("/api/v2/auth/logout", ""))
                {
                    r.SendRequest();
                }
            });

            isLoggedIn = false;
        }

        private void Raise(EventHandler handler, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => handler?.Invoke(this, e));
        }
    }
}

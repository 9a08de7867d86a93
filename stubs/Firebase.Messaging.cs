// Stand-in for Firebase Cloud Messaging of the Firebase Unity SDK: no network; each subscriber to TokenReceived is handed the registration token made for this run (a new GUID).
using System;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        private static readonly string registrationToken = Guid.NewGuid().ToString();

        // Registration is instant here, so a new subscriber receives the token at once.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { value(null, new TokenReceivedEventArgs(registrationToken)); }
            remove { }
        }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }
}

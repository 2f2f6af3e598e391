// Stand-in for Firebase Cloud Messaging (Firebase.Messaging.FirebaseMessaging): subscribing succeeds, but no token or message ever arrives on this platform.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        private static readonly HashSet<string> s_topics = new HashSet<string>();

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Only records the topic in a local set and completes at once, where the real
        /// FirebaseMessaging registers the subscription with the Firebase service.
        /// </summary>
        public static Task Subscribe(string topic)
        {
            s_topics.Add(topic);
            return Task.CompletedTask;
        }

        public static Task Unsubscribe(string topic)
        {
            s_topics.Remove(topic);
            return Task.CompletedTask;
        }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage msg)
        {
            Message = msg;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public sealed class FirebaseMessage
    {
        public string From { get; internal set; }
        public string MessageId { get; internal set; }
        public IDictionary<string, string> Data { get; internal set; }
    }
}

// Stand-in for the Firebase Cloud Messaging SDK (Firebase.Messaging), as FbMessag.cs calls it: the
// events TokenReceived and MessageReceived (with TokenReceivedEventArgs.Token and
// MessageReceivedEventArgs.Message.Notification.Title / Body), Subscribe(topic) and
// Unsubscribe(topic). There is no server: the topics subscribed are kept in a set a test can read,
// and no token or message ever comes, so the handlers are not kept.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Messaging
{
    public sealed class FirebaseNotification
    {
        public string Title { get; }
        public string Body { get; }
    }

    public sealed class FirebaseMessage
    {
        public FirebaseNotification Notification { get; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
    }

    public static class FirebaseMessaging
    {
        private static readonly HashSet<string> topics = new HashSet<string>();

        public static bool IsSubscribed(string topic) { return topics.Contains(topic); }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived { add { } remove { } }
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived { add { } remove { } }

        public static Task Subscribe(string topic)
        {
            topics.Add(topic);
            Debug.Log("fcm: subscribed to " + topic);
            return Task.CompletedTask;
        }

        public static Task Unsubscribe(string topic)
        {
            topics.Remove(topic);
            Debug.Log("fcm: unsubscribed from " + topic);
            return Task.CompletedTask;
        }

        /// <summary>A new run: no topics.</summary>
        public static void Reset()
        {
            topics.Clear();
        }
    }
}

// Stand-in for the Firebase Cloud Messaging SDK (Firebase.Messaging), as FbMessag.cs calls it: the
// events TokenReceived and MessageReceived (with TokenReceivedEventArgs.Token and
// MessageReceivedEventArgs.Message.Notification.Title / Body), Subscribe(topic) and
// Unsubscribe(topic). There is no server: the topics subscribed are kept in a set a test can read,
// and a test raises the device token (RaiseToken) and incoming messages (RaiseMessage). As in the
// SDK, a token known before a handler joins is handed to it when it joins, and messages that came
// while nobody listened wait for the first message handler.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Messaging
{
    public sealed class FirebaseNotification
    {
        public string Title { get; internal set; }
        public string Body { get; internal set; }
        public override string ToString() { return "Notification(" + Title + ": " + Body + ")"; }
    }

    public sealed class FirebaseMessage
    {
        public FirebaseNotification Notification { get; internal set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
    }

    public static class FirebaseMessaging
    {
        private static readonly HashSet<string> topics = new HashSet<string>();
        private static readonly List<FirebaseMessage> waiting = new List<FirebaseMessage>();
        private static EventHandler<TokenReceivedEventArgs> tokenHandlers;
        private static EventHandler<MessageReceivedEventArgs> messageHandlers;

        /// <summary>The device token last raised; null until a test raises one.</summary>
        public static string Token { get; private set; }

        /// <summary>The topics this device is subscribed to.</summary>
        public static IReadOnlyCollection<string> SubscribedTopics { get { return topics; } }
        public static bool IsSubscribed(string topic) { return topics.Contains(topic); }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenHandlers += value;
                if (Token != null) Deliver(value, new TokenReceivedEventArgs(Token));
            }
            remove { tokenHandlers -= value; }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
                bool first = messageHandlers == null;
                messageHandlers += value;
                if (!first) return;
                var queued = waiting.ToArray();
                waiting.Clear();
                foreach (var m in queued) Deliver(value, new MessageReceivedEventArgs(m));
            }
            remove { messageHandlers -= value; }
        }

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

        /// <summary>For a test: the server gives this device a token.</summary>
        public static void RaiseToken(string token)
        {
            Token = token;
            Debug.Log("fcm: token " + token);
            if (tokenHandlers != null) Deliver(tokenHandlers, new TokenReceivedEventArgs(token));
        }

        /// <summary>For a test: a message with this notification reaches the device.</summary>
        public static void RaiseMessage(string title, string body)
        {
            RaiseMessage(new FirebaseMessage { Notification = new FirebaseNotification { Title = title, Body = body } });
        }

        /// <summary>For a test: a message without a notification part (data only).</summary>
        public static void RaiseDataMessage()
        {
            RaiseMessage(new FirebaseMessage());
        }

        private static void RaiseMessage(FirebaseMessage message)
        {
            Debug.Log("fcm: message " + (message.Notification?.ToString() ?? "(data only)"));
            if (messageHandlers == null) { waiting.Add(message); return; }
            Deliver(messageHandlers, new MessageReceivedEventArgs(message));
        }

        /// <summary>For a test: no token, no topics, no handlers, no waiting messages.</summary>
        public static void Reset()
        {
            topics.Clear();
            waiting.Clear();
            tokenHandlers = null;
            messageHandlers = null;
            Token = null;
        }

        // A handler's exception is logged, as the SDK's callbacks on Unity's main thread are.
        private static void Deliver<T>(EventHandler<T> handler, T args)
        {
            foreach (EventHandler<T> h in handler.GetInvocationList())
            {
                try { h(null, args); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

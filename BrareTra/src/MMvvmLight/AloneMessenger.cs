/*
 * Keeps one private messenger per type argument, so recipients for one type never see another
 * type's messages. Send delivers default(T), so handlers receive no payload (null for reference
 * types).
 */
namespace BrareTra.MMvvmLight
{
    using GalaSoft.MvvmLight.Messaging;
    using System;

    public static class AloneMessenger<T>
    {
        private static Messenger messenger = new Messenger();

        public static void Register(T recipient, Action<T> act)
            => messenger.Register(recipient, act);

        public static void Register(T recipient, Action<T> act, object token)
            => messenger.Register(recipient, token, act);

        public static void Send()
            => messenger.Send<T>(default(T));

        public static void Send(object token)
            => messenger.Send(default(T), token);
    }
}

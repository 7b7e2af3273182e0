/*
 * EventArgs<T> wraps a single read-only value. Invoke raises a handler with that wrapper, and
 * TryInvoke raises a handler with the given arguments and reports whether one was attached. Both
 * do nothing when the handler is null.
 */
using System;
using FenteRio.DataAccess;

namespace CommonUI.Controls
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    public static class EventExtensions
    {
        public static void Invoke<T>(this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            var handle = handler;
            if (handle != null)
                handle(sender, new EventArgs<T>(value));
        }

        public static bool TryInvoke<T>(this EventHandler<T> handler, object sender, T args)
            where T : EventArgs
        {
            var handle = handler;
            if (handle != null)
            {
                handle(sender, args);
                return true;
            }

            return false;
        }
    }
}

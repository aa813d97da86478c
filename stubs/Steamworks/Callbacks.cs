// Stands in for the Steamworks wrapper's callback machinery: CallResult<T>, Callback<T> and the queue RunCallbacks empties.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    internal interface ICallResultSink { void Deliver(ulong call, object data, bool ioFailure); }
    internal interface ICallbackSink { Type PayloadType { get; } void Deliver(object data); }

    /// <summary>Results wait here until SteamAPI.RunCallbacks; nothing is delivered inside the call that made it.</summary>
    internal static class Dispatch
    {
        sealed class Pending { public ulong Call; public Type Type; public object Data; public Action Before; }

        static readonly List<Pending> queue = new List<Pending>();
        internal static readonly Dictionary<ulong, ICallResultSink> Waiting = new Dictionary<ulong, ICallResultSink>();
        internal static readonly List<ICallbackSink> Callbacks = new List<ICallbackSink>();
        static ulong nextCall = 1;

        /// <summary>Queues a call result; before runs at delivery time (the moment the "server" answer lands).</summary>
        internal static SteamAPICall_t Call<T>(T data, Action before = null)
        {
            ulong id = nextCall++;
            queue.Add(new Pending { Call = id, Type = typeof(T), Data = data, Before = before });
            return new SteamAPICall_t(id);
        }

        internal static void Post<T>(T data, Action before = null)
        {
            queue.Add(new Pending { Type = typeof(T), Data = data, Before = before });
        }

        /// <summary>Delivers what was queued before this call; anything queued by handlers waits for the next run.</summary>
        internal static void Run()
        {
            if (queue.Count == 0) return;
            var batch = queue.ToArray();
            queue.Clear();
            foreach (var p in batch)
            {
                p.Before?.Invoke();
                if (p.Call != 0)
                {
                    if (!Waiting.TryGetValue(p.Call, out var sink)) continue;   // nobody asked for it: dropped
                    Waiting.Remove(p.Call);
                    Guard(() => sink.Deliver(p.Call, p.Data, false));
                }
                else
                {
                    foreach (var cb in Callbacks.ToArray())
                        if (cb.PayloadType == p.Type && Callbacks.Contains(cb)) Guard(() => cb.Deliver(p.Data));
                }
            }
        }

        // Like the engine, an exception in a handler is logged and the other handlers still run.
        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { UnityEngine.Debug.LogError(e.ToString()); }
        }

        internal static void Reset() { queue.Clear(); Waiting.Clear(); Callbacks.Clear(); }
    }

    /// <summary>Receives the result of one API call at a time; Set replaces (cancels) the call it waited for.</summary>
    public sealed class CallResult<T> : ICallResultSink
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate handler;
        ulong call;

        public CallResult(APIDispatchDelegate func = null) { handler = func; }
        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) handler = func;
            Cancel();
            if (hAPICall == SteamAPICall_t.Invalid) return;
            call = hAPICall.m_SteamAPICall;
            Dispatch.Waiting[call] = this;
        }

        public void Cancel()
        {
            if (call != 0 && Dispatch.Waiting.TryGetValue(call, out var s) && s == this) Dispatch.Waiting.Remove(call);
            call = 0;
        }

        void ICallResultSink.Deliver(ulong c, object data, bool ioFailure)
        {
            if (c != call) return;
            call = 0;
            if (data is T t) handler?.Invoke(t, ioFailure);
            else UnityEngine.Debug.LogError("CallResult<" + typeof(T).Name + "> got a " + data?.GetType().Name);
        }
    }

    /// <summary>Receives every posted payload of type T while registered.</summary>
    public sealed class Callback<T> : ICallbackSink
    {
        public delegate void DispatchDelegate(T param);

        DispatchDelegate handler;

        public Callback(DispatchDelegate func) { Register(func); }
        public static Callback<T> Create(DispatchDelegate func) => new Callback<T>(func);

        Type ICallbackSink.PayloadType => typeof(T);

        public void Register(DispatchDelegate func)
        {
            handler = func;
            if (!Dispatch.Callbacks.Contains(this)) Dispatch.Callbacks.Add(this);
        }

        void ICallbackSink.Deliver(object data) => handler?.Invoke((T)data);
    }
}

// Stand-in for Steamworks.NET (Steamworks) answering as a client with no Steam running; written for this project's scripts, not Steamworks.NET's code.
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>No Steam client runs here, so it never starts.</summary>
        public static bool Init() => false;
    }

    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName) => false;
        public static bool StoreStats() => false;
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    internal static class CallbackRegistry
    {
        internal static readonly List<object> registered = new List<object>();
        internal static void Clear() => registered.Clear();
    }

    /// <summary>Registered until Unregister; Steam (here Host.FireSteamCallback) calls it back.</summary>
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        readonly DispatchDelegate func;

        Callback(DispatchDelegate func) { this.func = func; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            CallbackRegistry.registered.Add(callback);
            return callback;
        }

        public void Unregister() => CallbackRegistry.registered.Remove(this);

        internal static void Dispatch(T value)
        {
            foreach (var callback in CallbackRegistry.registered.OfType<Callback<T>>().ToArray()) callback.func(value);
        }
    }
}

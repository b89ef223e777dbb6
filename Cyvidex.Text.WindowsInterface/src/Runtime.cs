using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Cyvidex.Text
{
    /// <summary>
    /// Tells whether this runs under Mono, and which Mono, as Mono reports it.
    /// </summary>
    public static class Runtime
    {
        static readonly Type monoRuntime = Type.GetType("Mono.Runtime");

        public static bool Mono
        {
            get { return monoRuntime != null; }
        }

        /// <summary>
        /// Such as "6.8.0.105 (Debian 6.8.0.105+dfsg-3.3)"; null when not under Mono.
        /// </summary>
        public static string MonoDisplayName
        {
            get
            {
                if (!Mono)
                    return null;
                return (string)monoRuntime.GetMethod("GetDisplayName", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
        }

        /// <summary>
        /// The version at the start of the display name; null when not under Mono.
        /// </summary>
        public static Version MonoVersion
        {
            get { return Mono ? new Version(Regex.Match(MonoDisplayName, @"\d+(\.\d+)+").Value) : null; }
        }
    }
}

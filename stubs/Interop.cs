/*
 * Stand-in for posting a key to the game window: it writes the time and the key name to
 * standard output instead.
 */
using System;

namespace AT_Tool.Core
{
    public static class Interop
    {
        public static void postKey(string key) => Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {key}");
    }
}

/*
 * Forwards translation of a key to a settable delegate and returns null while no delegate is
 * assigned.
 */
using System;

namespace SyneRia.Localization
{
    public static class Translater
    {
        public static Func<string, bool, string> TranslateFunc { get; set; }

        public static string Translate(this string key, bool useShortCaption = false)
        {
            return TranslateFunc?.Invoke(key, useShortCaption);
        }
    }
}

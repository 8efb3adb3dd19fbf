/*
 * Extension methods on IStorage that wrap one stored key as an atom of float, bool, int, string,
 * string array, nullable uint, DateTime or DateTime array. Each atom's callback rereads the key
 * from storage on every run and returns it when no new value is supplied. When a new value is
 * supplied, it first checks that storage still matches the atom's cached value, throwing
 * AtomCorruptedException if not, and then writes the new value back. Types storage has no slot for
 * are kept as strings: arrays joined with "|", nullable uint as decimal text, and DateTime through
 * the "O" format.
 */
using System;
using System.Linq;
using System.Text;
using Assets.utils;
using CodeWriter.Async;
using CodeWriter.Storage;

namespace Assets.game.logic
{
    public static class AtomStorage
    {
        /// <summary>
        /// Single builder reused by Stringify(DateTime[]); it is cleared at the start of each call
        /// rather than reallocated.
        /// </summary>
        static readonly StringBuilder m_sb = new StringBuilder();
        /// <summary>
        /// Joins array elements in storage; an element that itself contains "|" splits into extra
        /// entries when read back.
        /// </summary>
        static string SEPARATOR = "|";
        /// <summary>
        /// The string[] form is what the Split overload with StringSplitOptions takes.
        /// </summary>
        static string[] SEPARATOR_AS_ARRAY = new[] {SEPARATOR};

        public static Atom<float> FloatValue(this IStorage storage, string key, float defaultValue = 0.0f)
        {
            return Atom.New<float>(next => {
                var value = storage.GetFloat(key, defaultValue);
                if (next.hasValue) 
                {
                    // A mismatch means the key no longer holds what this atom last saw; it throws
                    // instead of overwriting, and the comparison of floats is exact.
                    if (next.hasCache && next.cache != value) 
                    {
                        throw CorruptedException(key, value, next.cache);
                    }
                    value = next.value;
                    storage.SetFloat(key, value);
                }
                return value;
            });
        }

        public static Atom<bool> BoolValue(this IStorage storage, string key, bool defaultValue = false)
        {
            return Atom.New<bool>(next => {
                // Stored as an int where only 1 reads as true, so a stored 2 or -1 reads as false;
                // the default goes through the same mapping, true to 1.
                var value = storage.GetInt(key, defaultValue ? 1 : 0) == 1;
                if (next.hasValue) 
                {
                    if (next.hasCache && next.cache != value) {
                        throw CorruptedException(key, value, next.cache);
                    }
                    value = next.value;
                    storage.SetInt(key, value ? 1 : 0);
                }
                return value;
            }, AtomRefreshStrategy.ONCE);
        }

        public static Atom<int> IntValue(this IStorage storage, string key, int defaultValue = 0)
        {
            return Atom.New<int>(next => {
                var value = storage.GetInt(key, defaultValue);
                if (next.hasValue) 
                {
                    if (next.hasCache && next.cache != value) 
                    {
                        throw CorruptedException(key, value, next.cache);
                    }
                    value = next.value;
                    storage.SetInt(key, value);
                }
                return value;
            }, AtomRefreshStrategy.ONCE);
        }

        public static Atom<string> StringValue(this IStorage storage, string key, string defaultValue = "")
        {
            return Atom.New<string>(next => {
                var value = storage.GetString(key, defaultValue);
                if (next.hasValue) 
                {
                    if (next.hasCache && next.cache != value) 
                    {
                        throw CorruptedException(key, value, next.cache);
                    }
                    value = next.value;
                    storage.SetString(key, value);
                }
                return value;
            }, AtomRefreshStrategy.ONCE);
        }

        public static Atom<string[]> StringArrayValue(this IStorage storage, string key, string[] defaultValue = null)
        {
            return Atom.New<string[]>(next => {
                // A missing key yields defaultValue (null unless given); a present key always
                // parses, so "" gives an empty array and "a||b" gives ["a","b"] because empty
                // entries are dropped.
                var value = storage.HasKey(key) ? ParseStringArray(storage.GetString(key, string.Empty)) : defaultValue;
                if (next.hasValue) 
                {
                    // If either side is null, references are compared (both null counts as equal);
                    // otherwise elements are compared in order, since two parsed arrays are never
                    // the same instance.
                    if (next.hasCache && (next.cache == null || value == null ? next.cache != value : !Enumerable.SequenceEqual(next.cache, value))) 
                    {
                        // Both arrays are flattened to their stored text so the message shows
                        // their contents.
                        throw CorruptedException(key, Stringify(value), Stringify(next.cache));
                    }
                    value = next.value;
                    storage.SetString(key, Stringify(value));
                }
                return value;
            }, AtomRefreshStrategy.ONCE);
        }

        public static Atom<uint?> NullableUIntValue(this IStorage storage, string key, uint? defaultValue = null)
        {
            return Atom.New<uint?>(next => {
                var str = storage.HasKey(key) ? storage.GetString(key, string.Empty) : null;
                // Three cases: key absent gives defaultValue, stored empty string gives null,
                // anything else goes through uint.Parse, which throws on text that is not a valid
                // uint.
                var value = str == null ? defaultValue : str.Length == 0 ? null : (uint?)uint.Parse(str);
                if (next.hasValue) 
                {
                    if (next.hasCache && next.cache != value) 
                    {
                        throw CorruptedException(key, value, next.cache);
                    }
                    value = next.value;
                    // ToString on a null uint? is the empty string, so null is written as "" and
                    // later reads back as null rather than as the default.
                    storage.SetString(key, value.ToString());
                }
                return value;
            }, AtomRefreshStrategy.ONCE);
        }

        public static Atom<DateTime> DateTimeValue(this IStorage storage, string key, DateTime defaultValue = new DateTime())
        {
            return Atom.New<DateTime>(next => {
                // A missing key gives defaultValue, which is DateTime's zero value unless
                // supplied; stored text is parsed with the "O" format.
                var value = storage.HasKey(key) ? DateTimeUtils.Parse(storage.GetString(key, string.Empty), "O") : defaultValue;
                if (next.hasValue) 
                {
                    if (next.hasCache && next.cache != value) 
                    {
                        throw CorruptedException(key, value, next.cache);
                    }
                    value = next.value;
                    storage.SetString(key, DateTimeUtils.Stringify(value, "O"));
                }
                return value;
            }, AtomRefreshStrategy.ONCE);
        }

        public static Atom<DateTime[]> DateTimeArrayValue(this IStorage storage, string key, DateTime[] defaultValue = null)
        {
            return Atom.New<DateTime[]>(next => {
                // Same rules as StringArrayValue: absent key gives the default, "" gives an empty
                // array.
                var value = storage.HasKey(key) ? ParseDateTimeArray(storage.GetString(key, string.Empty)) : defaultValue;
                if (next.hasValue) 
                {
                    if (next.hasCache && (next.cache == null || value == null ? next.cache != value : !Enumerable.SequenceEqual(next.cache, value))) 
                    {
                        throw CorruptedException(key, Stringify(value), Stringify(next.cache));
                    }
                    value = next.value;
                    storage.SetString(key, Stringify(value));
                }
                return value;
            }, AtomRefreshStrategy.ONCE);
        }

        private static string[] ParseStringArray(string str)
        {
            return str == null ? null : str.Split(SEPARATOR_AS_ARRAY, StringSplitOptions.RemoveEmptyEntries);
        }
        private static string Stringify(string[] arr)
        {
            return arr == null ? null : String.Join(SEPARATOR, arr);
        }

        /// <summary>
        /// Splits on the separator, drops empty pieces and parses each remaining piece with "O", so
        /// the result has one date per non-empty piece.
        /// </summary>
        public static DateTime[] ParseDateTimeArray(string str)
        {
            if (str == null) return null;
            var arr = str.Split(SEPARATOR_AS_ARRAY, StringSplitOptions.RemoveEmptyEntries);
            var res = new DateTime[arr.Length];
            for (var k = 0; k < res.Length; k++) 
            {
                res[k] = DateTimeUtils.Parse(arr[k], "O");
            }
            return res;
        }

        public static string Stringify(DateTime[] arr)
        {
            if (arr == null) return null;
            m_sb.Length = 0;
            for (var k = 0; k < arr.Length; k++) 
            {
                m_sb.Append(DateTimeUtils.Stringify(arr[k], "O")).Append(SEPARATOR);
            }
            // Each element appended a trailing separator; removing the last one turns "d1|d2|"
            // into "d1|d2", while an empty array leaves the builder empty and returns "".
            if (m_sb.Length > 0) m_sb.Length--;
            return m_sb.ToString();
        }

        /// <summary>
        /// Generic so the key's stored and cached values are both formatted by their own ToString
        /// in the message.
        /// </summary>
        private static AtomCorruptedException CorruptedException<T>(string key, T value, T cache)
        {
            return new AtomCorruptedException($"Storage corrupted: key={key}, storage={value}, cache={cache}");
        }
    }

    /// <summary>
    /// Raised by the storage atoms above when storage and cache disagree; it carries only a
    /// message.
    /// </summary>
    public class AtomCorruptedException : ApplicationException
    {
        public AtomCorruptedException(string message) : base(message)
        {

        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;         // lambda?
using System.Globalization;

namespace PelneRix
{
    /// <summary>
    /// Parses with the Float style and the invariant culture, so "1.5" reads the same on every
    /// locale; thousands separators are rejected.
    /// </summary>
    public static class doubleP
    {
        public static bool TryParse(this string str, out double result)
        {
            return  double.TryParse(str,
                                    System.Globalization.NumberStyles.Float,
                                    System.Globalization.CultureInfo.InvariantCulture,
                                    out result);
        }
    }

    public static class DallenoExtensions
    {
        static public List<T> GetClone<T>(this List<T> source)
        {
            // GetRange gives a new list holding the same element references, so this is a shallow
            // copy.
            return source.GetRange(0, source.Count);
        }
        static public T Last<T>(this List<T> list)
        {
            // An empty list returns default(T), null or 0, which callers cannot tell apart from a
            // stored default value.
            if (list.Count() < 1) {
                return default; // default param passing doesn't work here

            }
            return list[list.Count() - 1];
        }

        static public T NextToLast<T>(this List<T> list)
        {
            // Lists with fewer than two elements return default(T).
            if (list.Count() < 2) {
                return default; // default param passing doesn't work here

            }
            return list[list.Count() - 2];
        }

        /// <summary>
        /// The invariant culture always writes '.' as the decimal separator; an empty format gives
        /// the general "G" form.
        /// </summary>
        public static string ToStringp(this double value, string format = "")
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Set the list to contain exactly size elements.
        /// The list is either truncated or added to.  When added to,
        /// the entries passed in as newEntry are used.   Users
        /// are responsible for making sure they dont pass in a collection
        /// type to newEntry that is shared amongst the list elements.
        /// </summary>
        /// <typeparam name="T">The generic object type</typeparam>
        /// <param name="list">The list to operate on</param>
        /// <param name="size">The final size of the list</param>
        /// <param name="element">The entry with which to add elements if size is greater than list.Count </param>
        public static void Resize<T>(this List<T> list, int size, T element = default)
        {
            // Shrinking keeps the first size items: Count 5, size 3 removes the 2 items from index
            // 3. A negative size throws from RemoveRange.
            int cur = list.Count;
            if (size < cur) {
                list.RemoveRange(size, cur - size);
            } else if (size > cur) {
                if (size > list.Capacity)//this bit is purely an optimisation, to avoid multiple automatic capacity changes.
                {
                    list.Capacity = size;
                }

                // Every added slot gets the same element, so for reference types they all share
                // one instance. Count 2, size 5 appends three copies.
                list.AddRange(Enumerable.Repeat(element, size - cur));
            }

        }

        /// <summary>
        /// Only shrinks; a size at or above Count leaves the list unchanged.
        /// </summary>
        public static void Trim<T>(this List<T> list, int size)
        {
            int cur = list.Count;
            if (size < cur) {
                list.RemoveRange(size, cur - size);
            }

        }

        public static string Str(this Enum enumValue)
        {
            string sEnum = enumValue.ToString();
            string sResourceValue = ResourceStr(sEnum);

            // A missing resource falls back to the enum name, so an entry is never null.
            if (sResourceValue == null) {
                sResourceValue = sEnum;             // Do not change this, in a second
            }

            return sResourceValue;
        }

        public static string ResourceStr(string Key)
        {
            return mg.resourceManager.GetString(Key);
        }

        /// <summary>
        /// Tries the invariant-culture parse first and only then the mg fallback.
        /// </summary>
        public static double atof(this String str)
        {
            double fValue;

            if (doubleP.TryParse(str, out fValue)) {
                return fValue;
            }

            return mg.DoubleTryParseStrip(str);
        }

        public static double atofp(this String str)
        {
            double x = 0;

            // A failed TryParse leaves 0 in the out value, so unparseable text yields 0.
            if (doubleP.TryParse(str, out x)) {
                return x;
            }

            double dValue;
            doubleP.TryParse(str, out dValue);
            return dValue;
        }

        /// <summary>
        /// int.TryParse here uses the current culture, unlike atof.
        /// </summary>
        public static int atoi(this String str)
        {
            int nValue;

            if (int.TryParse(str, out nValue)) {
                return nValue;
            }

            return mg.IntTryParseStrip(str);
        }

        public static string Text<T>(this T value) where T : Enum
        {
            // Value must be a named member: GetField returns null for an unnamed value, and the
            // chain then throws. Without a DescriptionAttribute the member name is used.
            var attribute = value.GetType()
                 .GetField(value.ToString())
                 .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                 .Cast<System.ComponentModel.DescriptionAttribute>()
                 .FirstOrDefault();
            if (attribute == null) {
                return value.ToString();
            } else {
                return attribute.Description;
            }

        }

        public static string[] ToArray<T>(this T value) where T : Enum
        {
            // Enum.GetValues orders members by underlying value, not declaration order.
            return System.Enum.GetValues(typeof(T)).Cast<T>().Select(e => e.Text()).ToArray();
        }

        /// <summary>
        /// No argument to infer from, so callers must give T explicitly.
        /// </summary>
        public static List<string> ToList<T>() where T : Enum
        {
            return  System.Enum
                 .GetValues(typeof(T))
                 .Cast<T>().Select(e => e.Text()).ToArray().ToList();
        }

        public static List<string> ToResourceStrings<T>() where T : Enum
        {
            return System.Enum
                 .GetValues(typeof(T))
                 .Cast<T>().Select(e => e.Str()).ToArray().ToList();
        }

        public static List<string> ToList<T>(this T value) where T : Enum
        {
            return System.Enum
                 .GetValues(typeof(T))
                 .Cast<T>().Select(e => e.Text()).ToList();
        }

        public static string ToCsvString(this List<string> list, string separator = ",")
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (var item in list) {
                string s = item.Replace("\"", "\"\"");
                // A field is quoted when it holds the separator, a quote, CR or LF, and inner
                // quotes are doubled: b,c becomes "b,c". An empty separator matches every item, so
                // all fields get quoted.
                if (item.Contains(separator) || item.Contains("\"") || item.Contains("\n") || item.Contains("\r")) {
                    sb.Append("\"").Append(s).Append("\"");
                } else {
                    sb.Append(s);
                }

                sb.Append(separator);
            }
            // Drops the trailing separator; Math.Max makes an empty list give "".
            return sb.ToString(0, Math.Max(0, sb.Length - separator.Length));
        }
    }
}

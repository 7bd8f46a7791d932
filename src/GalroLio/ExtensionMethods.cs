using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio
{
    /// <summary>
    /// Extension methods used across the game: localisation, number and date texts, and small
    /// helpers for collections, vectors, colours and the hierarchy.
    /// </summary>
    public static partial class ExtensionMethods
    {
        private const string CURRENCY_SPRITE = "<sprite=\"icons_common\" name=\"gredit\" tint>";
        private const int MONTHS_PER_YEAR = 12;

        private static readonly string[] WEEKDAY_KEYS =
        {
            "G_Monday", "G_Tuesday", "G_Wednesday", "G_Thursday", "G_Friday", "G_Saturday", "G_Sunday"
        };

        /// <summary>
        /// Digits grouped in threes with a space, e.g. -1234567 gives "-1 234 567".
        /// </summary>
        private static readonly NumberFormatInfo SPACE_GROUPS = new NumberFormatInfo
        {
            NumberGroupSeparator = " ",
            NumberGroupSizes = new[] { 3 },
            NegativeSign = "-"
        };

        #region Localisation

        public static string Localize(this string key)
        {
            return Localizer.Instance[key];
        }

        /// <summary>
        /// Localizes the key, then converts the text's markup with TextParser.
        /// </summary>
        public static string LocalizeAndParse(this string key)
        {
            return TextParser.ParseText(Localizer.Instance[key]);
        }

        /// <summary>
        /// Each replacement is "key:value"; see TextParser.ParseText.
        /// </summary>
        public static string ParseText(this string text, string[] replacements)
        {
            return TextParser.ParseText(text, replacements);
        }

        #endregion

        #region Numbers

        public static string ToSpaceSeparatedValue(this int value)
        {
            return GroupDigits(value);
        }

        public static string ToSpaceSeparatedValue(this uint value)
        {
            return GroupDigits(value);
        }

        public static string ToSpaceSeparatedValue(this ushort value)
        {
            return GroupDigits(value);
        }

        /// <summary>
        /// Rounded to a whole number first, e.g. 1234.6 gives "1 235".
        /// </summary>
        public static string ToSpaceSeparatedValue(this float value)
        {
            return GroupDigits((long)Math.Round(value));
        }

        /// <summary>
        /// The amount as ToSpaceSeparatedValue gives it, followed by the currency sprite, which
        /// takes the colour of the text. A negative amount keeps its minus sign.
        /// </summary>
        public static string ToMonetaryString(this int value)
        {
            return value.ToSpaceSeparatedValue() + " " + CURRENCY_SPRITE;
        }

        public static string ToMonetaryString(this uint value)
        {
            return value.ToSpaceSeparatedValue() + " " + CURRENCY_SPRITE;
        }

        public static string ToMonetaryString(this ushort value)
        {
            return value.ToSpaceSeparatedValue() + " " + CURRENCY_SPRITE;
        }

        public static string ToMonetaryString(this float value)
        {
            return value.ToSpaceSeparatedValue() + " " + CURRENCY_SPRITE;
        }

        /// <summary>
        /// Below 1000 the number itself; above, thousands (k), millions (M) or billions (B) cut to
        /// one decimal, e.g. 1299 gives "1.2k" and 25000000 gives "25M".
        /// </summary>
        public static string ToShortenedBigValueString(this int value)
        {
            long magnitude = Math.Abs((long)value);
            if (magnitude < 1000)
            {
                return value.ToString(CultureInfo.InvariantCulture);
            }

            double divisor;
            string suffix;
            if (magnitude < 1000000)
            {
                divisor = 1000;
                suffix = "k";
            }
            else if (magnitude < 1000000000)
            {
                divisor = 1000000;
                suffix = "M";
            }
            else
            {
                divisor = 1000000000;
                suffix = "B";
            }

            double shortened = Math.Truncate(value / divisor * 10) / 10;
            return shortened.ToString("0.#", CultureInfo.InvariantCulture) + suffix;
        }

        /// <summary>
        /// Positive remainder, in place: the value ends up in [0, modulus), e.g. -1 mod 5 gives 4.
        /// </summary>
        public static void Mod(ref this float value, float modulus)
        {
            value %= modulus;
            if (value < 0)
            {
                value += modulus;
            }
        }

        private static string GroupDigits(long value)
        {
            return value.ToString("#,0", SPACE_GROUPS);
        }

        #endregion

        #region Dates

        /// <summary>
        /// Days are counted from 0 in the game and from 1 in the text, e.g. day 0 gives "Day 1".
        /// </summary>
        public static string ToDateString(this uint day)
        {
            return Localizer.Instance["G_Day"] + " " + ((ulong)day + 1);
        }

        /// <summary>
        /// Weeks have seven days and day 0 is a Monday.
        /// </summary>
        public static string ToDayOfTheWeek(this uint day)
        {
            return Localizer.Instance[WEEKDAY_KEYS[day % 7]];
        }

        /// <summary>
        /// Months are counted from 0 in the game, twelve to a year, and from 1 in the text, e.g.
        /// month 13 gives "Month 2, Year 2".
        /// </summary>
        public static string MonthToMonthAndYearString(int month)
        {
            int monthOfYear = month % MONTHS_PER_YEAR;
            int year = month / MONTHS_PER_YEAR;
            if (monthOfYear < 0)
            {
                monthOfYear += MONTHS_PER_YEAR;
                year--;
            }

            return string.Format("{0} {1}, {2} {3}", Localizer.Instance["G_Month"], monthOfYear + 1, Localizer.Instance["G_Year"], year + 1);
        }

        #endregion

        #region Collections

        public static T GetRandom<T>(this List<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Moves the item to the index; the index counts without the item, so Count - 1 moves it to
        /// the end.
        /// </summary>
        public static void SetIndexOf<T>(this List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(index, item);
        }

        public static void AddOrUpdate<K, V>(this Dictionary<K, V> dictionary, K key, V value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// False, with the default value, for an index outside the array.
        /// </summary>
        public static bool TryGet<T>(this T[] array, int index, out T value)
        {
            if (index < 0 || index >= array.Length)
            {
                value = default(T);
                return false;
            }

            value = array[index];
            return true;
        }

        #endregion

        #region Vectors and colours

        /// <summary>
        /// The position on the ground plane: (x, z).
        /// </summary>
        public static Vector2 XZ(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.z);
        }

        /// <summary>
        /// A ground-plane position in the world: (x, 0, y).
        /// </summary>
        public static Vector3 XZ(this Vector2 vector)
        {
            return new Vector3(vector.x, 0f, vector.y);
        }

        /// <summary>
        /// Rotated counterclockwise by the angle in degrees, e.g. (1, 0) by 90 gives (0, 1).
        /// </summary>
        public static Vector2 GetRotated(this Vector2 vector, float degrees)
        {
            double radians = degrees * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
        }

        public static Color WithAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        #endregion

        #region Hierarchy

        /// <summary>
        /// Destroy removes the children at the end of the frame, DestroyImmediate at once.
        /// </summary>
        public static void DestroyAllChildren(this Transform transform, bool immediate = false)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                var child = transform.GetChild(i).gameObject;
                if (immediate)
                {
                    UnityEngine.Object.DestroyImmediate(child);
                }
                else
                {
                    UnityEngine.Object.Destroy(child);
                }
            }
        }

        public static T GetComponentInChildrenWithInactive<T>(this GameObject gameObject)
        {
            return gameObject.GetComponentInChildren<T>(true);
        }

        /// <summary>
        /// The bounds of every renderer on the object and its children together; without renderers
        /// an empty box at the object's position.
        /// </summary>
        public static Bounds GetCombinedBounds(this GameObject gameObject)
        {
            var renderers = gameObject.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
            {
                return new Bounds(gameObject.transform.position, Vector3.zero);
            }

            var bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            return bounds;
        }

        #endregion
    }
}

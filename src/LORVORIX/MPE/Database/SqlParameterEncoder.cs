/*
 * Turns values into SQL literal text for query strings that are built by concatenation, such as
 * the Keys and Params lookups.
 */
using LORVORIX.MPE.Util;
using InTheHand.AdoceNet;
using System;
using System.Text;

namespace LORVORIX.MPE.Database
{
    public class SqlParameterEncoder
    {
        /// <summary>
        /// Doubles each single quote and wraps the text in quotes. With addWildCards it also
        /// brackets each of % _ [ ] ^ so they match literally, and adds % at both ends for a
        /// contains-style LIKE: 50%_off gives '%50[%][_]off%', while O'Neil without wildcards gives
        /// 'O''Neil'. A null val throws on ToCharArray.
        /// </summary>
        public static string Encode(string val, bool addWildCards)
        {
            StringBuilder result = new StringBuilder();
            char[] chars = val.ToCharArray();
            if (addWildCards)
            {
                result.Append("'%");
            }
            else
            {
                result.Append("'");
            }
            for (int i = 0; i < chars.Length; ++i)
            {
                if (chars[i] == '\'')
                {
                    result.Append("''");
                }
                else
                {
                    if (addWildCards && (
                        chars[i] == '%'
                        || chars[i] == '_'
                        || chars[i] == '['
                        || chars[i] == ']'
                        || chars[i] == '^'))
                    {
                        result.Append("[");
                        result.Append(chars[i]);
                        result.Append("]");
                    }
                    else
                    {
                        result.Append(chars[i]);
                    }
                }
            }
            if (addWildCards)
            {
                result.Append("%'");
            }
            else
            {
                result.Append("'");
            }
            return result.ToString();
        }

        public static string Encode(string val)
        {
            return Encode(val, false);
        }

        public static string Encode(int val)
        {
            return val.ToString();
        }

        /// <summary>
        /// Dates are written between # signs using the current culture's short date pattern, so the
        /// text depends on that culture.
        /// </summary>
        public static string Encode(DateTime val)
        {
            StringBuilder result = new StringBuilder();
            result.Append("#");
            result.Append(val.ToString(CultureInfoSingleton.Current.DateTimeFormat.ShortDatePattern, CultureInfoSingleton.Current));
            result.Append("#");
            return result.ToString();
        }

        /// <summary>
        /// The invariant culture keeps the decimal separator a period, so 1.5 is never written as
        /// 1,5.
        /// </summary>
        public static string Encode(double val)
        {
            return val.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Booleans are written as 1 or 0.
        /// </summary>
        public static string Encode(bool val)
        {
            if (val)
            {
                return "1";
            }
            return "0";
        }
    }
}

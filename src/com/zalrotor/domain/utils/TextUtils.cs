/*
 * Static helpers that turn numbers, dates and times into display strings and parse user text back
 * into numbers. Most methods pass the work to the current player's translation locale, so that
 * locale must exist before any of them is called. The time-span formatters, the short-number
 * suffix and accent stripping are done here, without the locale.
 */
using System;
using com.zalrotor.domain.domain.main;

namespace com.zalrotor.domain.utils
{
    public class TextUtils
    {
        /// <summary>
        /// Asks the locale for zero decimals, so the result has no fractional part.
        /// </summary>
        public static String formatInteger(double value)
        {
            return Player.ME.translationLocale.formatNumber(value, 0);
        }

        /// <summary>
        /// The default of -1 is passed to the locale formatter unchanged.
        /// </summary>
        public static String formatNumber(double value, int decimals = -1)
        {
            return Player.ME.translationLocale.formatNumber(value, decimals);
        }

        /// <summary>
        /// Only the first character is checked: null or empty gives false, and text that begins
        /// with whitespace or '[' also gives false.
        /// </summary>
        public static bool isJson(String value)
        {
            return !String.IsNullOrEmpty(value) && value[0] == '{';
        }

        /// <summary>
        /// Values under 1000, including all negatives, are formatted as they are. Otherwise the
        /// value is divided by 1000 until it drops below 1000, adding one "k" for each division.
        /// For example, 1500 becomes 1.5 followed by "k", and 2,500,000 becomes 2.5 followed by
        /// "kk".
        /// </summary>
        public static String formatShortNumber(double value, int decimals = -1)
        {
            if (value < 1000)
                return formatNumber(value, decimals);

            String suf = "";

            while (value >= 1000)
            {
                value /= 1000;
                suf += "k";
            }

            return formatNumber(value, decimals) + suf;
        }

        public static String formatCurrency(double value)
        {
            return Player.ME.translationLocale.formatCurrency(value);
        }

        public static String formatPercent(int decimals, double percentValue)
        {
            return Player.ME.translationLocale.formatPercent( decimals, percentValue);
        }

        public static float parseToFloat(String str)
        {
            return Player.ME.translationLocale.parseToFloat(str);
        }

        public static int parseToInt(String str)
        {
            return Player.ME.translationLocale.parseToInt(str);
        }

        public static String formateDate(DateTime dt)
        {
            return Player.ME.translationLocale.formatDate(dt);
        }

        public static String formatDayMonth(DateTime dt)
        {
            return Player.ME.translationLocale.formatDayMonth(dt);
        }

        public static String formatLocalTime(DateTime dt)
        {
            return Player.ME.translationLocale.formatTime(dt);
        }

        /// <summary>
        /// Uses the Hours component, 0 to 23, so whole days are dropped. For example, 1 day 2 h 5
        /// min 3 s gives "2:05'03".
        /// </summary>
        public static String formatTime(TimeSpan time)
        {
            return String.Format("{0}:{1:D2}\'{2:D2}",
                time.Hours,
                time.Minutes, time.Seconds);
        }

        /// <summary>
        /// With at least one day it gives "Nd", or the full "Nd h:mm'ss" when onlyDays is false.
        /// Shorter spans use the same h:mm'ss form as formatTime.
        /// </summary>
        public static String formatTimeInDays(TimeSpan time, bool onlyDays = true)
        {
            if (time.Days > 0)
            {
                if (onlyDays)
                {
                    return String.Format("{0}d", time.Days);
                }
                else
                {
                    return String.Format("{0}d {1}:{2:D2}\'{3:D2}",
                        time.Days, time.Hours,
                        time.Minutes, time.Seconds);
                }
            }

            return String.Format("{0}:{1:D2}\'{2:D2}",
                time.Hours,
                time.Minutes, time.Seconds);
        }

        /// <summary>
        /// All three units are whole quotients of the same millisecond count. For example,
        /// 3,725,000 ms gives 3725 s, 62 min and 1 h, and it prints "01:02'05". The hour part is
        /// left out when hours is 0, so 65,000 ms gives "01'05".
        /// </summary>
        public static string formatTime(long millis, bool onlyHours = false)
        {
            long seconds = (millis / 1000);
            long minutes = (millis / 60000);
            long hours = (millis / 3600000);
            String h;
            String m;
            String s;



            // With onlyHours and at least one hour, only a two-digit hour count plus "h" is
            // returned, for example 5 hours gives "05h".
            if (onlyHours && hours > 0)
            {
                h = hours < 10 ? "0" + hours : "" + hours;
                return h + "h";
            }

            h = (hours % 24) < 10 ? "0" + (hours % 24) : "" + (hours % 24);
            m = (minutes % 60) < 10 ? "0" + (minutes % 60) : "" + (minutes % 60);
            s = (seconds % 60) < 10 ? "0" + (seconds % 60) : "" + (seconds % 60);
            return (hours > 0 ? h + ":" : "") + m + "'" + s;
        }

        /// <summary>
        /// Accents are replaced first, so accented Latin letters keep their base letter instead of
        /// being removed by the filter that follows. For example, "Café!" becomes "Cafe".
        /// </summary>
        public static String WithoutSpecials(String text, bool removeSpecials = true, bool removeAccents = true)
        {
            if (removeAccents)
                text = text
                    .Replace("έ", "ε")
                    .Replace("ύ", "υ")
                    .Replace("ϋ", "υ")
                    .Replace("ΰ", "υ")
                    .Replace("ό", "ο")
                    .Replace("ώ", "ω")
                    .Replace("ά", "α")
                    .Replace("ί", "ι")
                    .Replace("ϊ", "ι")
                    .Replace("ΐ", "ι")
                    .Replace("á", "a")
                    .Replace("é", "e")
                    .Replace("í", "i")
                    .Replace("ó", "o")
                    .Replace("ú", "u")
                    .Replace("ê", "e")
                    .Replace("î", "i")
                    .Replace("ô", "o")
                    .Replace("è", "e")
                    .Replace("ï", "i")
                    .Replace("ü", "u")
                    .Replace("ã", "a")
                    .Replace("õ", "o")
                    .Replace("ç", "c")
                    .Replace("ì", "i")
                    .Replace("è", "e")
                    .Replace("ù", "u")
                    .Replace("à", "a")
                    .Replace("ò", "o");

            // Keeps only ASCII letters, digits and spaces, so any Greek letters left after accent
            // removal are removed as well.
            if (removeSpecials)
                text = System.Text.RegularExpressions.Regex.Replace(text, "[^a-zA-Z0-9 ]", "");

            return text;
        }
    }
}

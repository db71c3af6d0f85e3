/*
 * A language of the game: its code (as the server names it), the system language it stands for,
 * and the number and date formats of its culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ucss.amf;
using UnityEngine;

namespace com.zalrotor.domain.domain.i18n
{
    public class Locale
    {
        /// <summary>
        /// Must stay declared above the locale fields: static fields initialize in textual order
        /// and each constructor adds itself here. A later locale with the same code would replace
        /// the earlier one.
        /// </summary>
        private static readonly Dictionary<string, Locale> HASH = new Dictionary<string, Locale>();

        /// <summary>
        /// EN_US is the fallback of get and getFromSystem.
        /// </summary>
        public static readonly Locale EN_US = new Locale("en_US", "en-US", SystemLanguage.English);
        public static readonly Locale BG_BG = new Locale("bg_BG", "bg-BG", SystemLanguage.Bulgarian);
        public static readonly Locale DA_DK = new Locale("da_DK", "da-DK", SystemLanguage.Danish);
        public static readonly Locale DE_DE = new Locale("de_DE", "de-DE", SystemLanguage.German);
        /// <summary>
        /// The culture here is es-419, so code and culture name differ. ES_LA and ES_ES share
        /// SystemLanguage.Spanish, and getFromSystem gives whichever the dictionary enumerates
        /// first.
        /// </summary>
        public static readonly Locale ES_LA = new Locale("es_LA", "es-419", SystemLanguage.Spanish);
        public static readonly Locale ES_ES = new Locale("es_ES", "es-ES", SystemLanguage.Spanish);
        public static readonly Locale FI_FI = new Locale("fi_FI", "fi-FI", SystemLanguage.Finnish);
        public static readonly Locale FR_FR = new Locale("fr_FR", "fr-FR", SystemLanguage.French);
        public static readonly Locale IT_IT = new Locale("it_IT", "it-IT", SystemLanguage.Italian);
        public static readonly Locale NB_NO = new Locale("nb_NO", "nb-NO", SystemLanguage.Norwegian);
        public static readonly Locale NL_NL = new Locale("nl_NL", "nl-NL", SystemLanguage.Dutch);
        public static readonly Locale PL_PL = new Locale("pl_PL", "pl-PL", SystemLanguage.Polish);
        /// <summary>
        /// PT_BR and PT_PT share SystemLanguage.Portuguese; getFromSystem gives just one of them.
        /// </summary>
        public static readonly Locale PT_BR = new Locale("pt_BR", "pt-BR", SystemLanguage.Portuguese);
        public static readonly Locale PT_PT = new Locale("pt_PT", "pt-PT", SystemLanguage.Portuguese);
        public static readonly Locale RO_RO = new Locale("ro_RO", "ro-RO", SystemLanguage.Romanian);
        public static readonly Locale RU_RU = new Locale("ru_RU", "ru-RU", SystemLanguage.Russian);
        public static readonly Locale SV_SE = new Locale("sv_SE", "sv-SE", SystemLanguage.Swedish);
        /// <summary>
        /// Its system language is Unknown, so isSystem is true for it on a device that reports
        /// Unknown, and getFromSystem(Unknown) gives it.
        /// </summary>
        public static readonly Locale TL_PH = new Locale("tl_PH", "fil-PH", SystemLanguage.Unknown);
        public static readonly Locale TR_TR = new Locale("tr_TR", "tr-TR", SystemLanguage.Turkish);

        public readonly string code;
        private readonly SystemLanguage system;
        private readonly CultureInfo culture;

        private Locale(string code, string culture, SystemLanguage system)
        {
            this.code = code;
            this.system = system;
            // GetCultureInfo throws for a name it doesn't know, which would fail this type's
            // static initialization.
            this.culture = CultureInfo.GetCultureInfo(culture);
            HASH[code] = this;
        }

        /// <summary>
        /// The first two letters of the code: "pt_BR" gives "pt", "tl_PH" gives "tl" though its
        /// culture is fil-PH.
        /// </summary>
        public string language => code.Substring(0, 2);

        public bool isSystem() => Application.systemLanguage == system;

        /// <summary>The locale of a code; an unknown code gives EN_US.</summary>
        public static Locale get(string code) => code != null && HASH.TryGetValue(code, out var l) ? l : EN_US;

        /// <summary>The first locale of that system language; none gives EN_US.</summary>
        public static Locale getFromSystem(SystemLanguage language)
        {
            foreach (var l in HASH.Values)
                if (l.system == language) return l;
            return EN_US;
        }

        /// <summary>
        /// Reads one string from the AMF input and resolves it through get, so an unknown code
        /// becomes EN_US.
        /// </summary>
        public static Locale read(IDataInput input) => get(input.Read<string>());

        /// <summary>With decimals below 0, as many as the value has.</summary>
        public string formatNumber(double value, int decimals) => value.ToString(decimals < 0 ? "#,0.##########" : "N" + decimals, culture);
        public string formatCurrency(double value) => value.ToString("C", culture);
        /// <summary>
        /// The value is already a percent, so it is divided by 100 before P, which multiplies by
        /// 100: formatPercent(1, 12.5) formats 0.125 and shows 12.5 with the culture's percent
        /// sign.
        /// </summary>
        public string formatPercent(int decimals, double value) => (value / 100).ToString("P" + decimals, culture);
        public string formatDate(DateTime dt) => dt.ToString("d", culture);
        public string formatDayMonth(DateTime dt) => dt.ToString(culture.DateTimeFormat.MonthDayPattern, culture);
        public string formatTime(DateTime dt) => dt.ToString("t", culture);
        /// <summary>
        /// Thousands separators are accepted, and separators follow the culture: "1,5" is 1.5 in
        /// de-DE. Text that doesn't fit throws FormatException.
        /// </summary>
        public float parseToFloat(string s) => float.Parse(s, NumberStyles.Float | NumberStyles.AllowThousands, culture);
        public int parseToInt(string s) => int.Parse(s, NumberStyles.Integer | NumberStyles.AllowThousands, culture);

        public override string ToString() => code;
    }
}

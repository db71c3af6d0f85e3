/*
 * Chooses the interface language from the supported locales given to the constructor, and the
 * first of them is the fallback. language() prefers the player's translation locale, then the code
 * from Echo.ME, then the first supported locale that matches the system. Subclasses map locales to
 * voice locales.
 */
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;

namespace com.zalrotor.domain.domain.i18n
{
    public abstract class LocaleManager
    {
        public static LocaleManager ME;

        private readonly Locale[] bases;

        protected LocaleManager(params Locale[] bases)
        {
            this.bases = bases;
        }

        public string country => Utils.asStringOrEmpty("country");

        //------------------------------------------------------------------------------------------

        public bool isLanguageResolved()
        {
            // Returns true once either of the first two sources used by language() exists, so the
            // choice no longer depends on the system setting.
            return Player.ME?.translationLocale != null || Echo.ME != null;
        }

        public Locale language(bool defaultToEnUs = true)
        {
            if (Player.ME?.translationLocale != null)
            {
                Utils.log("Player.ME.translationLocale=" + Player.ME.translationLocale);
                return Player.ME.translationLocale;
            }

            if (Echo.ME != null)
            {
                Utils.log("Echo.ME.translationCode=" + Echo.ME.translationCode + " -> " + resolveFromCode(Echo.ME.translationCode));
                return resolveFromCode(Echo.ME.translationCode);
            }

            Utils.log("defaultToEnUs=" + defaultToEnUs + " resolveFromSystem=" + resolveFromSystem(defaultToEnUs));
            return resolveFromSystem(defaultToEnUs);
        }

        public abstract Locale resolveVoiceLocale(Locale locale);

        public Locale resolveFromSystem(bool defaultToEnUs = true)
        {
            foreach (var b in bases)
                if (b.isSystem()) return b;

            // With defaultToEnUs set, the first base is returned whatever it is. Without it, the
            // result is null when no base matches the system.
            return defaultToEnUs ? bases[0] : null;
        }

        public abstract string resolveVoiceLocaleCode(Locale translationLocale);

        public Locale resolveFromCode(string code)
        {
            foreach (var b in bases)
                if (b.code == code) return b;

            // An unknown code also falls back to bases[0], and this method has no null option.
            return bases[0];
        }

        public Locale[] ALL()
        {
            // Returns the internal array, not a copy, so a caller's changes alter the list used
            // here.
            return bases;
        }
    }
}

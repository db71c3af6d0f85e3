/*
 * Builds a table of short interface strings, looked up by key, for one language chosen when the
 * table is set up. initiate reads a stored locale code, or falls back to the device's system
 * language if none is stored. It then fills the protected keys dictionary from exactly one
 * language branch; any locale that no branch names gets the English set. get and getUpper read
 * that table afterwards, and an absent key is logged and answered with a fixed placeholder instead
 * of throwing. Callers reach the table through the static ME field, and initiate must run on that
 * instance before lookups return real text.
 */
using com.zalrotor.airong.dp;
using com.zalrotor.airong.utils;
using com.zalrotor.airong.utils.services;
using com.zalrotor.domain.domain.i18n;
using System.Collections.Generic;
using UnityEngine;

namespace com.zalrotor.domain.domain.dictio {

    /// <summary>
    /// Abstract, so only a subclass can be created. A subclass can override initiate and add its
    /// own entries to keys, as long as they don't reuse a key the base method adds.
    /// </summary>
    public abstract class StaticDictio {

        /// <summary>
        /// Assigned on every construction, so a second subclass instance replaces the first one
        /// here. It stays null until some subclass has been constructed.
        /// </summary>
        public static StaticDictio ME;

        /// <summary>
        /// Maps keys to the text for the single chosen language, using the default comparer, so
        /// lookups are ordinal and case-sensitive: "maintenanceTitle" and "maintenancetitle" are
        /// different keys. readonly fixes only the reference, and initiate and subclasses fill in
        /// the entries. Dictionary.Add throws on a duplicate key, so no two Add calls in the same
        /// run may share a key.
        /// </summary>
        protected readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        /// <summary>
        /// In C# the base constructor body runs before the derived constructor body, so ME already
        /// points at the object while the subclass constructor is still running. The table is empty
        /// at this point and stays empty until initiate is called.
        /// </summary>
        protected StaticDictio() {
            ME = this;
        }

        /// <summary>
        /// Must run only once per instance: on a second call the first Add finds "error" already
        /// present, and Dictionary.Add throws ArgumentException. An override that wants the shared
        /// entries has to call this base version, and any key it adds itself must differ from the
        /// ones added here.
        /// </summary>
        public virtual void initiate() {
            // The empty default marks that nothing is stored, and the next line uses the system
            // language in that case. For example, with no saved "locale" value this returns "",
            // its Length is 0, and the device language decides.
            string currentLocale = ZalrotorSingleton<ZalrotorLocalStorage>.ME.GetString("locale", "");
            // A stored, non-empty code takes priority over the device setting.
            // Application.systemLanguage is Unity's SystemLanguage value for the device, and
            // Locale.getFromSystem maps it to a Locale.
            Locale locale = currentLocale.Length > 0 ? Locale.get(currentLocale) : Locale.getFromSystem(Application.systemLanguage);
            // The conditions are tested in order and the first match wins, so only one group of
            // Add calls runs per initiate. That is why the same keys can appear in every branch
            // without a duplicate-key exception. Every branch adds the same keys, so a key that
            // get finds for one language is present for all of them.
            if (locale == Locale.BG_BG) {
                // In these strings \n is a line break kept in the text itself, and \n\n leaves an
                // empty line, for example between an explanation and the question that follows it.
                keys.Add("error", "Нещо се обърка.\nМоля, опитай отново.");
                keys.Add("connectionfailed", "Няма връзка");
                keys.Add("tryagain", "Опитай отново");
                keys.Add("reconnect", "Повторно свързване");
                keys.Add("maintenanceTitle", "Maintenance");
                keys.Add("maintenanceMsg", "В момента извършваме поддръжка.\nМоля, върнете се по-късно.");
                keys.Add("ops", "Упсс");
                keys.Add("reload", "Презареди");

                // Adjacent string literals joined with + are merged into one constant at compile
                // time, so this key holds a single multi-sentence text rather than several
                // entries.
                keys.Add("permissaousuario", "Your personal information is used to offer you customer support and make sure you receive important communications.\n" +
                        "In addition, by sharing your information, you help us improve and provide you with more fun and entertainment.\n" +
                        "If you change your mind, simply access your device settings and change permissions.\n\n" +
                        "Do you agree to share your personal information?");
                keys.Add("permissaousuariotitle", "Personal Information");
                // The sim, nao and settings keys are short labels that sit next to the
                // permissaousuario message and its title. Every branch defines all three, so get
                // never takes the missing-key path for them.
                keys.Add("permissaousuariosim", "Yes");
                keys.Add("permissaousuarionao", "No");
                keys.Add("permissaousuariosettings", "Settings");

                // The permissaoidade keys hold the age question, its title and a submit label, and
                // the two permissaoidadeblocked keys hold a separate message and title. All are
                // matched exactly by get, so their spelling and case must stay identical across
                // branches.
                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                // The loading text is stored already in capitals. getUpper on it gives the same
                // text back, apart from any effect of the current culture's casing rules.
                keys.Add("loading", "ЗАРЕЖДАНЕ");
            }
            else if (locale == Locale.DA_DK) {
                // Runs only when the locale equals DA_DK. As in every branch, adding a key here
                // that is not added in the other branches would make get return the placeholder
                // for that key in every other language.
                keys.Add("error", "Noget gik forkert\nVenligst, prøv igen");
                keys.Add("connectionfailed", "Ingen forbindelse");
                keys.Add("tryagain", "Prøv Igen");
                keys.Add("reconnect", "Tilslutter igen");
                keys.Add("maintenanceTitle", "Vedligeholdelse");
                keys.Add("maintenanceMsg", "Vi er ved at vedligeholde siden.\nVenligst, kom tilbage senere.");
                keys.Add("ops", "Ups");
                keys.Add("reload", "Genindlæs");

                keys.Add("permissaousuario", "Dine personlige oplysninger vil blive brugt til at tilbyde dig kundesupport, og sørge for at du får vigtig information.\n" +
                        "Yderlige, ved at dele dine oplysninger, hjælper du os med at udvikle spillet, for at det gøre det mere sjovt og underholdende.\n" +
                        "Hvis du fortryder, gå ind i indstillinger og ændre tilladelserne.\n\n" +
                        "Accepterer du at dele dine personlige informationer?");
                keys.Add("permissaousuariotitle", "Personlig Information");
                keys.Add("permissaousuariosim", "Ja");
                keys.Add("permissaousuarionao", "Nej");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "INDLÆSER");
            }
            else if (locale == Locale.DE_DE) {
                // Runs only for DE_DE. Each branch sets its entries independently, so changing a
                // text here leaves the same key unchanged for all other locales.
                keys.Add("error", "Es ist etwas schief gelaufen.\nVersuche es bitte noch einmal.");
                keys.Add("connectionfailed", "Verbindung fehlgeschlagen");
                keys.Add("tryagain", "Wiederversuch");
                keys.Add("reconnect", "Verbinde...");
                keys.Add("maintenanceTitle", "Wartung");
                keys.Add("maintenanceMsg", "Wir befinden uns momentan in Wartung.\nBitte komme später noch einmal zurück.");
                keys.Add("ops", "Ups...");
                keys.Add("reload", "Neu laden");

                keys.Add("permissaousuario", "Your personal information is used to offer you customer support and make sure you receive important communications.\n" +
                        "In addition, by sharing your information, you help us improve and provide you with more fun and entertainment.\n" +
                        "If you change your mind, simply access your device settings and change permissions.\n\n" +
                        "Do you agree to share your personal information?");
                keys.Add("permissaousuariotitle", "Personal Information");
                keys.Add("permissaousuariosim", "Yes");
                keys.Add("permissaousuarionao", "No");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "LADEN");
            }
            else if (locale == Locale.ES_LA || locale == Locale.ES_ES) {
                // Both ES_LA and ES_ES reach this one branch, so the two Spanish locales share a
                // single text set. Giving one of them its own texts would need its own branch
                // tested before this condition, with that locale removed from it.
                keys.Add("error", "Algo salió mal.\nVuelve a intentarlo.");
                keys.Add("connectionfailed", "Sin conexión");
                keys.Add("tryagain", "Intentálo de nuevo");
                keys.Add("reconnect", "Reconectando");
                keys.Add("maintenanceTitle", "Mantenimiento");
                keys.Add("maintenanceMsg", "Estamos en mantenimiento.\nVolvemos en breve.");
                keys.Add("ops", "Ups...");
                keys.Add("reload", "Recargar");

                keys.Add("permissaousuario", "Utilizamos tu información personal para poder ofrecerte y enviar comunicaciones importantes.\n" +
                        "Además, compartiendo tus datos, nos ayudas a mejorar tu experiencia cada vez más divertida.\n" +
                        "Si cambias de idea, sólo tienes que ir a las configuraciones de tu dispositivo y cambiar los permisos.\n\n" +
                        "¿Estás de acuerdo?");
                keys.Add("permissaousuariotitle", "Información Personal");
                keys.Add("permissaousuariosim", "Si");
                keys.Add("permissaousuarionao", "No");
                keys.Add("permissaousuariosettings", "Ajustes");

                keys.Add("permissaoidade", "Bingo Bloon se dirige al público adulto.\n\n¿Cuántos años tiene usted?");
                keys.Add("permissaoidadetitle", "Restricción de edad");
                keys.Add("permissaoidadeenviar", "Enviar");

                // Like the Portuguese branch, this blocked-age message names an age limit inside
                // the text itself. Changing the limit elsewhere in the program would not change
                // what this string says.
                keys.Add("permissaoidadeblocked", "Bingo Bloon está destinado al público adulto y está prohibido para menores de 18 años.");
                keys.Add("permissaoidadeblockedtitle", "Restricción de edad");
                keys.Add("loading", "CARGANDO");
            }
            else if (locale == Locale.FI_FI) {
                // Runs only for FI_FI. The keys follow the same order and grouping as the other
                // branches, which makes it easier to compare branches when adding a new key to
                // every language.
                keys.Add("error", "Jotain meni väärin.\nYritä uudelleen.");
                keys.Add("connectionfailed", "Ei yhteyttä");
                keys.Add("tryagain", "Kokeile uudelleen");
                keys.Add("reconnect", "Yhdistetään uudelleen");
                keys.Add("maintenanceTitle", "Kunnossapito");
                keys.Add("maintenanceMsg", "Suoritamme huoltoa tällä hetkellä.\nTule takaisin myöhemmin.");
                keys.Add("ops", "Hups...");
                keys.Add("reload", "Lataa uudelleen");

                keys.Add("permissaousuario", "Henkilökohtaisia tietojasi käytetään tarjotaksemme sinulle asiakastukea ja varmistaaksemme, että vastaanotat tärkeät yhteydenotot.\n" +
                        "Lisäksi jakamalla tietosi autat meitä parantamaan palvelua ja pystymme tarjoamaan sinulle enemmän hauskaa ja viihdettä.\n" +
                        "Jos muutat mielesi, yksinkertaisesti mene laitteesi asetuksiin ja muuta käyttöoikeuksia.\n\n" +
                        "Suostutko jakamaan henkilökohtaiset tietosi?");
                keys.Add("permissaousuariotitle", "Henkilökohtaiset Tiedot");
                keys.Add("permissaousuariosim", "Kyllä");
                keys.Add("permissaousuarionao", "Ei");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "LADATAAN");
            }
            else if (locale == Locale.FR_FR) {
                // Runs only for FR_FR. All texts, including the multi-sentence permission message
                // below, are stored as given, with no formatting placeholders to fill at lookup
                // time.
                keys.Add("error", "Il y a eu un problème.\nVeuillez essayer de nouveau.");
                keys.Add("connectionfailed", "Pas de connection");
                keys.Add("tryagain", "Essayez encore");
                keys.Add("reconnect", "Reconnexion");
                keys.Add("maintenanceTitle", "Maintenance");
                keys.Add("maintenanceMsg", "Nous sommes actuellement en maintenance.\nMerci de revenir plus tard.");
                keys.Add("ops", "Ooops ...");
                keys.Add("reload", "Recharger");

                // The four literals are joined into one string at compile time. The \n\n before
                // the final question separates it from the explanation, as it does in the other
                // branches.
                keys.Add("permissaousuario", "Vos informations personnelles sont utilisées pour vous offrir notre assistance et nous assurer que vous receviez les communiqués importants.\n" +
                        "De plus, en partageant vos informations, vous nous aidez à nous améliorer et à vous apporter plus de fun et de divertissement.\n" +
                        "Si vous changez d'avis, vous pouvez simplement accéder aux paramètres de votre appareil et changer les accès.\n\n" +
                        "Acceptez - vous de partager vos informations personnelles?");
                keys.Add("permissaousuariotitle", "Informations Personnelles");
                keys.Add("permissaousuariosim", "Oui");
                keys.Add("permissaousuarionao", "Non");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "CHARGEMENT");
            }
            else if (locale == Locale.IT_IT) {
                // Runs only for IT_IT. Nothing in get falls back to another language for a single
                // key, so every key must be present here for Italian users to see real text.
                keys.Add("error", "Qualcosa è andato storto.\nRiprova.");
                keys.Add("connectionfailed", "Senza Connessione");
                keys.Add("tryagain", "Prova di nuovo");
                keys.Add("reconnect", "Ricollegando");
                keys.Add("maintenanceTitle", "Maintenance");
                keys.Add("maintenanceMsg", "Al momento siamo in manutenzione.\nVi preghiamo di tornare più tardi.");
                keys.Add("ops", "Ops...");
                keys.Add("reload", "Ricarica");

                keys.Add("permissaousuario", "Le tue informazioni personali sono utilizzati per offirti il supporto cliente e assicurare che ricevi importanti comunicazioni.\n" +
                        "Inoltre, condividendo le informazioni ci aiuti a migliorare e fornirvi più divertimento e intrattenimento.\n" +
                        "Se cambi idea, semplicemente accedi alle impostazioni del tuo dispositivo e modifica i permessi.\n\n" +
                        "Sei d'accordo di condividere le tue informazioni personali?");
                keys.Add("permissaousuariotitle", "Informazioni Personali");
                keys.Add("permissaousuariosim", "Sì");
                keys.Add("permissaousuarionao", "No");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "STIAMO CARICANDO");
            }
            else if (locale == Locale.NB_NO) {
                // Runs only for NB_NO. This branch is separate from the Danish and Swedish ones,
                // so these three Scandinavian locales each keep their own texts.
                keys.Add("error", "Noe gikk galt.\nVennligst prøv igjen.");
                keys.Add("connectionfailed", "Ingen tilkobling");
                keys.Add("tryagain", "Prøv igjen");
                keys.Add("reconnect", "Kobler til igjen");
                keys.Add("maintenanceTitle", "Vedlikehold");
                keys.Add("maintenanceMsg", "Vi er for tiden under vedlikehold.\nVennligst kom tilbake senere.");
                keys.Add("ops", "Oops...");
                keys.Add("reload", "Lad opp");

                keys.Add("permissaousuario", "Dine personlige opplysninger blir brukt til å tilby kundestøtte og for å sørge for at du mottar viktige beskjeder.\n" +
                        "I tillegg, ved å dele informasjonen din, hjelper du oss med å forbedre oss og for å gi deg mer moro og underholdning.\n" +
                        "Om du ombestemmer deg, bare gå til innstillingene på enheten din og endre på tillatelser.\n\n" +
                        "Godtar du å dele dine personlige opplysninger?");
                keys.Add("permissaousuariotitle", "Personlige opplysninger");
                keys.Add("permissaousuariosim", "Ja");
                keys.Add("permissaousuarionao", "Nei");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "LASTER");
            }
            else if (locale == Locale.NL_NL) {
                // Runs only for NL_NL. A Locale value matching none of the listed conditions skips
                // this and every other branch and gets the English set at the end.
                keys.Add("error", "Er is iets fout gegaan.\nProbeer het nogmaals.");
                keys.Add("connectionfailed", "Geen verbinding");
                keys.Add("tryagain", "Probeer het nogmaals");
                keys.Add("reconnect", "Opnieuw verbinden");
                keys.Add("maintenanceTitle", "Maintenance");
                keys.Add("maintenanceMsg", "Momenteel zijn we in onderhoud.\nKom later terug.");
                keys.Add("ops", "Oeps...");
                keys.Add("reload", "Opladen");

                keys.Add("permissaousuario", "Your personal information is used to offer you customer support and make sure you receive important communications.\n" +
                        "In addition, by sharing your information, you help us improve and provide you with more fun and entertainment.\n" +
                        "If you change your mind, simply access your device settings and change permissions.\n\n" +
                        "Do you agree to share your personal information?");
                keys.Add("permissaousuariotitle", "Personal Information");
                keys.Add("permissaousuariosim", "Yes");
                keys.Add("permissaousuarionao", "No");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "AAN HET LADEN");
            }
            else if (locale == Locale.PL_PL) {
                // Runs only for PL_PL. The texts contain non-ASCII letters, which C# strings hold
                // as UTF-16, so no escaping is needed here.
                keys.Add("error", "Coś poszło nie tak.\nSpróbuj ponownie.");
                keys.Add("connectionfailed", "Brak połączenia");
                keys.Add("tryagain", "Spróbuj ponownie");
                keys.Add("reconnect", "Ponowne łączenie");
                keys.Add("maintenanceTitle", "Prace konserwacyjne");
                keys.Add("maintenanceMsg", "Obecnie prowadzimy prace serwisowe.\nProsimy wrócić później.");
                keys.Add("ops", "Ooops...");
                keys.Add("reload", "Wczytaj ponownie");

                keys.Add("permissaousuario", "Twoje dane osobowe są wykorzystywane do oferowania wsparcia klienta i zapewnienia, że otrzymasz ważne informacje.\n" +
                        "Ponadto, udostępniając informacje, pomagasz nam w ulepszaniu i zapewnianiu więcej zabawy i rozrywki.\n" +
                        "Jeśli zmienisz zdanie, po prostu wejdź do ustawień urządzenia i zmień uprawnienia.\n\n" +
                        "Czy zgadzasz się na udostępnienie swoich danych osobowych?");
                keys.Add("permissaousuariotitle", "Dane osobowe");
                keys.Add("permissaousuariosim", "Tak");
                keys.Add("permissaousuarionao", "Nie");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "WCZYTYWANIE");
            }
            else if (locale == Locale.PT_BR || locale == Locale.PT_PT) {
                // Reached by both PT_BR and PT_PT, so both Portuguese locales share this text set.
                // As with the Spanish branch, separating them needs a new branch ahead of this
                // one.
                keys.Add("error", "Algo deu errado.\nPor favor tente novamente.");
                keys.Add("connectionfailed", "Sem conexão");
                keys.Add("tryagain", "Tente Novamente");
                keys.Add("reconnect", "Reconectando");
                keys.Add("maintenanceTitle", "Manutenção");
                keys.Add("maintenanceMsg", "Estamos em manutenção.\nVoltaremos em breve.");
                keys.Add("ops", "Ops...");
                keys.Add("reload", "Recarregar");

                keys.Add("permissaousuario", "Usamos suas informações pessoais para oferecer suporte e comunicações importantes.\n" +
                        "Além disso, compartilhando seus dados você nos ajuda a tornar a sua experiência cada vez mais divertida.\n" +
                        "Caso mude de ideia, basta acessar as configurações do seu dispositvo e trocar a permissões.\n\n" +
                        "Concorda em compartilhar suas informações pessoais?");
                keys.Add("permissaousuariotitle", "Informações Pessoais");
                keys.Add("permissaousuariosim", "Sim");
                keys.Add("permissaousuarionao", "Não");
                keys.Add("permissaousuariosettings", "Configurar");

                keys.Add("permissaoidade", "Bingo Bloon é voltado para o público adulto.\n\nQuantos anos você tem?");
                keys.Add("permissaoidadetitle", "Restrição de idade");
                keys.Add("permissaoidadeenviar", "Enviar");

                // This blocked-age text also states an age limit inside the string, so that number
                // is fixed text here and not read from any setting.
                keys.Add("permissaoidadeblocked", "O Bingo Bloon é destinado para o público adulto e proibido para menores de 18 anos.");
                keys.Add("permissaoidadeblockedtitle", "Restrição de idade");
                keys.Add("loading", "CARREGANDO");
            }
            else if (locale == Locale.RO_RO) {
                // Runs only for RO_RO. The texts contain diacritics that getUpper would uppercase
                // using the current thread culture, not the Romanian locale chosen here.
                keys.Add("error", "Ceva nu a mers cum trebuie.\nTe rugăm să încerci din nou.");
                keys.Add("connectionfailed", "Nicio conexiune");
                keys.Add("tryagain", "Încearcă din nou");
                keys.Add("reconnect", "Reconectare");
                keys.Add("maintenanceTitle", "Întreținere");
                keys.Add("maintenanceMsg", "Momentan efectuăm lucrări de mentenanță.\nTe rugăm să revii mai târziu.");
                keys.Add("ops", "Ups...");
                keys.Add("reload", "Reîncarcă");

                keys.Add("permissaousuario", "Datele tale personale sunt folosite pentru a-ți oferi asistență și pentru a ne asigura că primești comunicări importante.\n" +
                        "În plus, partajând datele tale cu noi, ne ajuți să devenim mai buni și să îți oferim mai multă distracție.\n" +
                        "Dacă te răzgândești, trebuie doar să accesezi setările dispozitivului tău și să modifici permisiunile.\n\n" +
                        "Ești de acord să partajezi datele tale personale?");
                keys.Add("permissaousuariotitle", "Date personale");
                keys.Add("permissaousuariosim", "Da");
                keys.Add("permissaousuarionao", "Nu");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "SE ÎNCARCĂ");
            }
            else if (locale == Locale.RU_RU) {
                // Runs only for RU_RU. The Cyrillic texts are stored directly, and getUpper's
                // culture-based uppercasing applies to them in the same way as to Latin text.
                keys.Add("error", "Что-то пошло не так.\nПожалуйста, попробуй еще раз.");
                keys.Add("connectionfailed", "Нет связи");
                keys.Add("tryagain", "Попробовать снова");
                keys.Add("reconnect", "Восстанавливаем связь");
                keys.Add("maintenanceTitle", "Технические работы");
                keys.Add("maintenanceMsg", "Мы проводим технические работы.\nПожалуйста, возвращайся попозже.");
                keys.Add("ops", "Упс...");
                keys.Add("reload", "Перезагрузить");

                keys.Add("permissaousuario", "Личная информация используется для того, чтобы оказывать техническую поддержку и точно знать, что обратная связь налажена.\n" +
                        "Кроме того, поделившись своей информацией, вы помогаете нам улучшать качество услуг, а мы можем предоставлять больше возможностей для удовольствия и развлечений.\n" +
                        "Если вы передумали, просто перейдите в настройки устройства и измените разрешения.\n\n" +
                        "Согласны ли вы поделиться личной информацией?");
                keys.Add("permissaousuariotitle", "Личные данные");
                keys.Add("permissaousuariosim", "Да");
                keys.Add("permissaousuarionao", "Нет");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "ЗАГРУЗКА");
            }
            else if (locale == Locale.SV_SE) {
                // Runs only for SV_SE. It has its own branch, separate from the Danish and
                // Norwegian texts.
                keys.Add("error", "Något gick fel.\nVänligen försök igen.");
                keys.Add("connectionfailed", "Ingen Anslutning");
                keys.Add("tryagain", "Försök igen");
                keys.Add("reconnect", "Återansluter");
                keys.Add("maintenanceTitle", "Maintenance");
                keys.Add("maintenanceMsg", "Vi är förnärvarande under underhåll.\nVänligen kom tillbaka senare.");
                keys.Add("ops", "Oops...");
                keys.Add("reload", "Ladda om");

                keys.Add("permissaousuario", "Din personliga information används för att erbjuda dig kundsupport och för att se till att du får viktig kommunikation.\n" +
                        "Dessutom hjälper du oss att förbättra och ge dig mer skoj och underhållning genom att dela med dig av informationen.\n" +
                        "Om du ändrar dig, kan du enkelt komma åt enhetens inställningar och ändra behörigheter.\n\n" +
                        "Godkänner du att dela din personliga information?");
                keys.Add("permissaousuariotitle", "Personlig Information");
                keys.Add("permissaousuariosim", "Ja");
                keys.Add("permissaousuarionao", "Nej");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "LADDAR");
            }
            else if (locale == Locale.TL_PH) {
                // Runs only for TL_PH. Its texts mix Filipino with English words; both are kept
                // exactly as given.
                keys.Add("error", "Mukhang may problema.\nSubukan muli.");
                keys.Add("connectionfailed", "Walang koneksyon");
                keys.Add("tryagain", "Subukan muli");
                keys.Add("reconnect", "Kumokonek ulit");
                keys.Add("maintenanceTitle", "Maintenance");
                keys.Add("maintenanceMsg", "Kasalukuyang under maintenance.\nBumalik mamaya.");
                keys.Add("ops", "Oops...");
                keys.Add("reload", "Reload");

                // Here the first two sentences are joined by a space instead of \n, and the last
                // question follows a single \n, so this message breaks into lines differently from
                // the other branches.
                keys.Add("permissaousuario", "Ang iyong personal na impormasyon ay ginagamit upang bigyan ka ng customer support at makasigurong matatanggap mo lahat ng mga importanteng komunikasyon. " +
                        "Dagdag pa rito, sa pamamagitan ng pag-share ng iyong impormasyon, matutulungan mo kami na ma-improve at makapag-bigay ng mas masayang entertainment.\n" +
                        "Kung sakaling magbago ang isip mo, pumunta lanang sa settings ng iyong device at baguhin ang permission.\n" +
                        "Sumasang - ayon ka ba na i - share ang iyong personal na impormasyon?");
                keys.Add("permissaousuariotitle", "Personal na Impormasyon");
                keys.Add("permissaousuariosim", "Oo");
                keys.Add("permissaousuarionao", "Hindi");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "NAGKAKARGA");
            }
            else if (locale == Locale.TR_TR) {
                // Runs only for TR_TR. The loading text below contains a lowercase dotted i among
                // capitals, so what getUpper returns for it depends on the current thread culture.
                keys.Add("error", "Bir aksilik yaşandı.\nLütfen, sonra tekrar deneyin.");
                keys.Add("connectionfailed", "Bağlantı yok");
                keys.Add("tryagain", "Tekrar Dene");
                keys.Add("reconnect", "Yeniden bağlanılıyor");
                keys.Add("maintenanceTitle", "Maintenance");
                keys.Add("maintenanceMsg", "Şu sıralar sayfamız bakımdadır.\nLütfen, daha sonra tekrar gelin.");
                keys.Add("ops", "Hay aksi...");
                keys.Add("reload", "Tekrar Yükle");

                keys.Add("permissaousuario", "Kişisel bilgileriniz, size müşteri desteği hizmeti sunabilmemiz ve önemli mesajların size ulaştığından emin olmamız adına kullanılmaktadır.\n" +
                        "Ayrıca, bilgilerinizi bizimle paylaşarak, oyunumuzu iyileştirmemize ve de size daha eğlenceli ve keyifli bir deneyim sunabilmemize yardımcı oluyorsunuz.\n" +
                        "Eğer, fikrinizi değiştirirseniz de, cihaz ayarlarınıza kolaylıkla girin ve izinlerde değişiklik yapın.\n\n" +
                        "Kişisel bilgilerinizi paylaşmayı kabul ediyor musunuz?");
                keys.Add("permissaousuariotitle", "Kişisel Bilgiler");
                keys.Add("permissaousuariosim", "Evet");
                keys.Add("permissaousuarionao", "Hayır");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "YÜKLENiYOR");
            }
            else { // EN_US
                // Reached for every locale that no earlier condition matched, so English is both
                // its own language and the fallback for everything else. A new language needs its
                // own branch before this else; otherwise its users see these texts.
                keys.Add("error", "Something went wrong.\nPlease try again.");
                keys.Add("connectionfailed", "No connection");
                keys.Add("tryagain", "Try Again");
                keys.Add("reconnect", "Reconnecting");
                keys.Add("maintenanceTitle", "Maintenance");
                keys.Add("maintenanceMsg", "We are currently under maintenance.\nPlease come back later.");
                keys.Add("ops", "Oops...");
                keys.Add("reload", "Reload");
                keys.Add("permissaousuario", "Your personal information is used to offer you customer support and make sure you receive important communications.\n" +
                        "In addition, by sharing your information, you help us improve and provide you with more fun and entertainment.\n" +
                        "If you change your mind, simply access your device settings and change permissions.\n\n" +
                        "Do you agree to share your personal information?");
                keys.Add("permissaousuariotitle", "Personal Information");
                keys.Add("permissaousuariosim", "Yes");
                keys.Add("permissaousuarionao", "No");
                keys.Add("permissaousuariosettings", "Settings");

                keys.Add("permissaoidade", "Bingo Bloon is intended to mature audiences.\n\nHow old are you?");
                keys.Add("permissaoidadetitle", "Age restriction");
                keys.Add("permissaoidadeenviar", "Submit");

                keys.Add("permissaoidadeblocked", "Bingo Bloon is intended to mature audiences and therefore is forbidden to your age.");
                keys.Add("permissaoidadeblockedtitle", "Age restricition");
                keys.Add("loading", "LOADING");
            }
        }

        /// <summary>
        /// Looks up the exact key in the table that initiate filled. A null key makes ContainsKey
        /// throw ArgumentNullException, so it never reaches the fallback below. Before initiate has
        /// run, every call takes the missing-key path, because the table is still empty.
        /// </summary>
        public string get(string key) {
            if(keys.ContainsKey(key)) return keys[key];
            else {
                // Logs the requested key first, then a fixed error line, so the log names the
                // missing key while the error text stays the same for every miss.
                Utils.log("missing key= " + key);
                Utils.logError("missing StaticDictio key");
                // Returns this placeholder instead of throwing or returning null, so a missing
                // entry shows up as this text wherever the result is displayed, and callers never
                // need a null check.
                return "A0?";
            }
        }

        public string getUpper(string key) {
            return get(key).ToUpper();
        }

    }

}

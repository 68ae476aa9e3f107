/*
 * Holds seven word lists as public static string arrays, each apparently for one language, with
 * Arabic-script terms in Labels and Latin-script terms in the rest. The fields are not readonly,
 * so any caller can replace or change an array, and all readers see the change.
 */
namespace Ry3Ms1XkLSJnCsjW82U
{
    internal partial class StringTables
    {
        /// <summary>
        /// Some entries here repeat, so code that counts matches or sizes a set from this array
        /// cannot assume the entries are unique.
        /// </summary>
        public static string[] Labels = { "زب", "زبي", "زبك", "زبه", "زبها", "زبر", "زبره", "كس", "يكس", "يكسي", "يكسك", "يكسه", "كسها", "كسٮ", "ككس", "ككسك", "ككسه", "وكس", "انيكك", "طيز", "طيزي", "طيزك", "طيزه", "نيك", "نيكي", "نيكك", "نيكه", "نيكها", "اير", "اير", "اير", "عير", "عيرك", "عيره", "صرم", "صرمي", "صرمك", "صرمه", "صرمي", "صرمه", "صرمك", "واطى", "ونيس" };

        /// <summary>
        /// Some entries contain an asterisk or hyphen inside the word, so exact string comparison
        /// treats them as different from the plain spellings.
        /// </summary>
        public static string[] Tokens = { "fanden", "jævl", "jæ-vl", "jæ-vel", "jævel", "bitch", "fitte", "fisse", "fuck", "luder", "møg", "pik", "rø*v", "skide", "trold" };

        public static string[] Codes = { "anus", "arsch", "as*ol", "bitch", "fick", "fuck", "hoer", "hure", "kaffer", "kake", "kanacke", "kotz", "mistkerl", "möse", "möße", "nutte", "prost", "ratte", "scham", "schand", "schi*ss", "schlampe", "schlott", "schmier", "schnecke", "schwanz", "schwup" };

        public static string[] Keys = new string[] { "acho", "bastardo", "caca", "capullo", "coño", "cabron", "culeado", "culo", "follado", "hijatierra", "hostia", "joder", "joputa", "mamar", "maricón", "mierda", "paja", "palomita", "pedo", "peluca", "mojón", "polla", "puta", "puto", "retrasado", "salido", "sobon", "zorra", "chupame", "lameme" };

        /// <summary>
        /// Several arrays share terms such as fuck, so one word can match more than one list.
        /// </summary>
        public static string[] Values = { "fuck", "niggero", "nigolo", "paska", "pillu", "pylly", "paskiainen", "saatana", "skeidi", "vitun" };

        public static string[] Options = new string[] {"batard", "bordel", "cancer", "chicotte", "conne", "connard", "conasse", "couille", "couillon", "encule", "enculé", "enfoiré", "enfoire", "fdp", "fuck", "garce", "gouine", "merde", "pédale", "putain", "pd", "pute", "salope", "sodomie", "tapette"};

        public static string[] Entries = new string[] { "affanculo", "cazzo", "così pertanto la strada", "frocio", "etero", "gay", "bisex", "pansessuale", "sodomia", "bugger", "fanculo", "fuck", "troia", "trans", "ftm", "mtf" };

        /// <summary>
        /// The arrays are static, so they can be read without an instance. Constructing one only
        /// calls the helper.
        /// </summary>
        public StringTables() => Instrumentation.PlaceholderHelper.DoNothing();
    }
}

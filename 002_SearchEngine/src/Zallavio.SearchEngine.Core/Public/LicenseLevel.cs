namespace Zallavio.SearchEngine
{
    /// <summary>
    /// Editions and licence states named by the engine, the Index Manager and the search service.
    /// </summary>
    public enum LicenseType
    {
        Trial,
        Community,
        Basic,
        Regular,
        Premium,
        Enterprise,
        Full,
        WebServerOrSmbSiteSync,
        Installed,
        Not_Installed
    }

    /// <summary>
    /// The licence level this installation runs at. No licence key is installed, so the level is the evaluation level.
    /// </summary>
    public class LicenseLevel
    {
        private static readonly LicenseLevel instance = new LicenseLevel();

        public static LicenseLevel Instance()
        {
            return instance;
        }

        public LicenseType Level
        {
            get { return LicenseType.Trial; }
        }
    }
}

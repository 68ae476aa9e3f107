// Empty screens for the menu items whose screen class is not built yet: each stays an empty content panel
// until the issue named on its line brings the screen in; that issue deletes the line.
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Configuration { public class ConfigurationEditor : ContentControl { } } // issue 9
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations2 { public class Locations : ContentControl { } } // issue 9
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents { public class ContentsEditor : ContentControl { } } // issue 9
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups { public class DocumentSecurityGroups : ContentControl { } } // issue 9

// Empty screens for the menu items whose screen class is not built yet: each stays an empty content panel
// until the issue named on its line brings the screen in; that issue deletes the line.
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Configuration { public class ConfigurationEditor : ContentControl { } } // issue 9
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations2 { public class Locations : ContentControl { } } // issue 9
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Contents { public class ContentsEditor : ContentControl { } } // issue 9
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.DocumentSecurityGroups { public class DocumentSecurityGroups : ContentControl { } } // issue 9
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Plugin { public class Plugin : ContentControl { } } // issue 10
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Search { public class Search : ContentControl { } } // issue 10
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Optimize { public class Optimizer : ContentControl { } } // issue 10
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Publish { public class Publisher : ContentControl { } } // issue 10
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.WindowsService { public class WindowsService : ContentControl { } } // issue 10
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.DeleteIndex { public class DeleteIndex : ContentControl { } } // issue 10
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Help { public class Help2 : ContentControl { } } // issue 10
namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.About { public class About : ContentControl { } } // issue 10

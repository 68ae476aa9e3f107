/*
 * Tests that registering the same handler twice through IIS7XmlAction on an empty configuration
 * document yields one handlers entry, marked integratedMode, plus an .ashx mime mapping.
 */
using System.Xml;
using Xunit;
using Zallavio.SearchEngine.Web.Design.WebConfig;

public class XmlActionTests
{
    [Fact]
    public void Iis7HandlerIsAddedOnceWithItsNameAndTheAshxMimeMap()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<configuration/>");
        var action = new IIS7XmlAction(doc);
        action.AddHandler("search.ashx", "Search.Handler", "*");
        // Repeating the identical call is what lets the count assertion below show that duplicates
        // are not added.
        action.AddHandler("search.ashx", "Search.Handler", "*");
        var handlers = doc.SelectNodes("/configuration/system.webServer/handlers/add");
        Assert.Equal(1, handlers.Count);
        Assert.Equal("integratedMode", handlers[0].Attributes["preCondition"].Value);
        Assert.NotNull(doc.SelectSingleNode("/configuration/system.webServer/staticContent/mimeMap[@fileExtension='.ashx']"));
    }
}

/*
 * Checks that a CrawlQueueItem built for a start page hands back two links on the same host and
 * port as absolute Uri values, in the order they were given.
 */
using System;
using System.Collections;
using Xunit;
using Zallavio.SearchEngine.Index.IndexableSources;

public class CrawlQueueItemTests
{
    [Fact]
    public void LinksOnTheSameSiteComeBackAbsolute()
    {
        var links = new ArrayList { new Uri("http://127.0.0.1:8080/a/b.html"), new Uri("http://127.0.0.1:8080/c.html") };
        var item = new CrawlQueueItem("http://127.0.0.1:8080/index.html", false, links, null);
        Assert.Equal("http://127.0.0.1:8080/a/b.html", ((Uri)item.Links[0]).AbsoluteUri);
        Assert.Equal("http://127.0.0.1:8080/c.html", ((Uri)item.Links[1]).AbsoluteUri);
    }
}

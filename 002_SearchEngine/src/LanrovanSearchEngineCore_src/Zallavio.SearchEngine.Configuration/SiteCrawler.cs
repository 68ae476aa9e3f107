/*
 * Reads robots.txt exclusion rules for a set of site URLs and turns them back into full URLs that
 * are off limits. LoadExclusions sorts the given URLs and fetches each host's robots.txt once
 * through OpenExclusionFile. It then passes the stream to ParseExclusions, which uses ReadRecords
 * to split the file into blank-line-separated records. The resulting path lists are kept per host
 * in the exclusions table, and GetExclusionUrls joins each path with its host's scheme and
 * authority.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using Zallavio.SearchEngine.Events;
using Zallavio.SearchEngine.Documents;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine;

#nullable disable
namespace SiteIndexing
{
  internal class SiteCrawler
  {
    /// <summary>
    /// Each key is the first URI seen for a host, and each value is an ArrayList of excluded path
    /// strings from that host's robots.txt.
    /// </summary>
    private Configuration configuration;
    /// <summary>
    /// Registered with the configuration's central dispatcher in the constructor and handed to
    /// Reader.TestUri when a robots.txt address is probed.
    /// </summary>
    private CentralizedInternalEventNotifier eventNotifier;
    private Hashtable exclusions;

    private Configuration Config
    {
      get {
        return this.configuration;
      }
    }

    public SiteCrawler(Configuration configuration)
    {
      this.eventNotifier = new CentralizedInternalEventNotifier();
      this.exclusions = new Hashtable();
      this.configuration = configuration;
      this.eventNotifier.Register(configuration.CentralEventDispatcher);
    }

    public ArrayList GetExclusionUrls()
    {
      ArrayList arrayList = new ArrayList();
      foreach (Uri key in this.exclusions.Keys)
      {
        foreach (string str1 in (ArrayList) this.exclusions[(object) key])
        {
          StringBuilder stringBuilder = new StringBuilder();
          stringBuilder.Append(key.Scheme.ToString());
          stringBuilder.Append("://");
          stringBuilder.Append(key.Authority);
          stringBuilder.Append(str1);
          string str2 = stringBuilder.ToString();
          arrayList.Add((object) str2);
        }
      }
      return arrayList;
    }

    public void LoadExclusions(ArrayList urls)
    {
      ArrayList arrayList = (ArrayList) urls.Clone();
      arrayList.Sort();
      string host1 = "";
      Stream stream = (Stream) null;
      try
      {
        foreach (string uriString in arrayList)
        {
          Uri uri;
          if ((uri = new Uri(uriString)).Host != host1)
          {
            stream = this.OpenExclusionFile(uri);
            // Hosts with no readable robots.txt get no table entry and so contribute no
            // exclusions.
            if (stream != null)
            {
              ArrayList excludedUrls = this.ParseExclusions(stream);
              this.exclusions.Add((object) uri, (object) excludedUrls);
            }
            host1 = uri.Host;
          }
        }
      }
      finally
      {
        stream?.Close();
      }
    }

    private Stream OpenExclusionFile(Uri siteUri)
    {
      StringBuilder stringBuilder = new StringBuilder(siteUri.Scheme);
      stringBuilder.Append("://");
      stringBuilder.Append(siteUri.Authority);
      stringBuilder.Append("/robots.txt");
      Uri uri = new Uri(stringBuilder.ToString());
      Stream stream = (Stream) null;
      // A WebException from probing the address means there is no file to read, and null is
      // returned.
      WebException webException = Reader.TestUri(uri, this.Config, this.eventNotifier);
      if (webException != null)
        return (Stream) null;
      Document document = new Document(new DocumentRecord(uri), this.Config);
      try
      {
        // The caller owns the returned stream and must close it; any failure while opening it
        // yields null instead.
        stream = document.Reader.GetStream(document.Uri);
        return stream;
      }
      catch (Exception)
      {
        stream?.Close();
        return (Stream) null;
      }
    }

    private ArrayList ParseExclusions(Stream stream)
    {
      ArrayList arrayList1 = this.ReadRecords(stream);
      ArrayList arrayList2 = new ArrayList();
      ArrayList arrayList3 = new ArrayList();
      bool flag2 = false;
      bool flag3 = false;
      foreach (ArrayList arrayList4 in arrayList1)
      {
        bool flag4 = false;
        flag3 = false;
        int num;
        // Each record starts with its User-agent lines. The value is taken one character past the
        // colon, so "User-agent: *" gives "*", and the scan stops at the first line without that
        // field.
        for (num = 0; num < arrayList4.Count && ((string) arrayList4[num]).IndexOf("User-agent:") > -1; ++num)
        {
          string str = ((string) arrayList4[num]).Substring(((string) arrayList4[num]).IndexOf("User-agent:") + 11 + 1).Trim();
          if (str == "ZallavioRobot")
          {
            flag4 = true;
            flag2 = true;
          }
          else if (str == "*")
            flag3 = true;
        }
        int index;
        if (flag4)
        {
          // The Disallow lines are read only while they directly follow the agent lines.
          // "Disallow: /tmp/" gives "/tmp/", while a bare "Disallow:" is too short to pass the
          // length check and is skipped.
          for (; num < arrayList4.Count && ((string) arrayList4[num]).IndexOf("Disallow:") > -1; ++num)
          {
            if ((index = ((string) arrayList4[num]).IndexOf("Disallow:") + 9 + 1) < arrayList4[num].ToString().Length)
            {
              string str = ((string) arrayList4[num]).Substring(index).Trim();
              if (str != "")
                arrayList2.Add((object) str);
            }
          }
        }
        else if (flag3)
        {
          for (; num < arrayList4.Count && ((string) arrayList4[num]).IndexOf("Disallow:") > -1; ++num)
          {
            if ((index = ((string) arrayList4[num]).IndexOf("Disallow:") + 9 + 1) < arrayList4[num].ToString().Length)
            {
              string str = ((string) arrayList4[num]).Substring(((string) arrayList4[num]).IndexOf("Disallow:") + 9 + 1).Trim();
              if (str != "")
                arrayList3.Add((object) str);
            }
          }
        }
      }
      // Rules written for this robot by name replace the "*" rules entirely whenever any record
      // names it; otherwise the wildcard rules apply.
      if (!flag2)
        return arrayList3;
      return arrayList2;
    }

    private ArrayList ReadRecords(Stream stream)
    {
      StreamReader streamReader = (StreamReader) null;
      streamReader = new StreamReader(stream);
      ArrayList arrayList1 = new ArrayList();
      ArrayList arrayList2 = (ArrayList) null;
      string str;
      bool flag1 = true;
      bool flag2 = true;
      while ((str = streamReader.ReadLine()) != null)
      {
        // A line whose first non-blank character is '#' is ignored completely, so it neither opens
        // nor closes a record.
        if (str.Trim() != "" && str.Trim()[0] != '#')
        {
          // flag1 marks that a blank line was seen, and flag2 marks that no record is open. A new
          // record starts only when both hold, which is true at the start and after a record has
          // been closed.
          if (flag1 & flag2)
          {
            arrayList2 = new ArrayList();
            flag1 = false;
            flag2 = false;
          }
          // A trailing comment is cut off, so "Disallow: /a # old" is stored as "Disallow: /a".
          if (str.IndexOf('#') > -1)
            str = str.Substring(0, str.IndexOf('#')).Trim();
          arrayList2.Add((object) str);
        }
        else if (str.Trim() == "")
        {
          flag1 = true;
          if (!flag2)
          {
            arrayList1.Add((object) arrayList2);
            flag2 = true;
          }
        }
      }
      // A last record not followed by a blank line is still added.
      if (!flag2)
        arrayList1.Add((object) arrayList2);
      streamReader.Close();
      return arrayList1;
    }
  }
}

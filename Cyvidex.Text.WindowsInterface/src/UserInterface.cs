/*
 * Checks an online release feed for a build newer than the running assembly. The running version
 * is read once, when the class is first used, from the assembly's informational version attribute.
 * CheckForUpdate downloads the feed and turns its first item into a Release, parsing a name,
 * version and notes link from the item's title and link elements. It returns that release only
 * when its version is newer.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using System.ComponentModel;

namespace Cyvidex.Text
{
    using System;
    using Cyvidex.Text;
    using System.Text.RegularExpressions;
    using System.Net;

    public static class UserInterface
    {
        /// <summary>
        /// Set during type initialization. The informational version must parse as
        /// major.minor[.build[.revision]], or the Version constructor throws and every later use of
        /// the class fails.
        /// </summary>
        static readonly Version version = getAV();
        private static Version getAV()
        {
            AssemblyInformationalVersionAttribute v = (AssemblyInformationalVersionAttribute)Attribute.GetCustomAttribute(typeof(UserInterface).Assembly, typeof(AssemblyInformationalVersionAttribute));
            return new Version(v.InformationalVersion);
        }
        
        public static Version Version
        {
            get { return version; }
        }

        public static string Name
        {
            get { return "Cyvidex Text"; }
        }

        public class Release
        {
            readonly string name;
            readonly Version version;
            readonly Uri notesLink;

            /// <summary>
            /// Only CheckForUpdate creates releases, each from one RSS item. The name is computed
            /// first because the version is parsed out of it rather than read from the item.
            /// </summary>
            private Release(XElement release)
            {
                name = getReleaseName(release);
                version = getReleaseVersion(name);
                notesLink = getReleaseNotesLink(release);
            }

            public string Name
            {
                get { return name; }
            }

            public string DisplayName
            {
                // Built from the application name and the parsed version, not the feed title:
                // version 2.1.3 gives "Cyvidex Text 2.1.3".
                get { return UserInterface.Name + " " + version; }
            }

            public Version Version
            {
                get { return version; }
            }

            public DateTime DateTime
            {
                get { return DateTime.Now; }
            }

            public Uri NotesLink
            {
                get { return notesLink; }
            }

            static Uri getReleaseNotesLink(XElement release)
            {
                Uri link;
                // A missing link element throws on .Value and a malformed address throws in the
                // Uri constructor; both leave the link null instead of failing the whole release.
                try
                {
                    link = new Uri(release.Element("link").Value);
                }
                catch
                {
                    link = null;
                }

                return link;
            }

            static string getReleaseName(XElement release)
            {
                string name = release.Element("title").Value;
                // "Cyvidex Text 2.1 released" gives "Cyvidex Text 2.1". The - 1 drops the space
                // before "released". A title starting with "released", or lacking it, is returned
                // unchanged.
                int len = name.IndexOf("released");
                if (len > 0)
                {
                    return name.Substring(0, len - 1);
                }
                else
                    return name;
            }

            static Version getReleaseVersion(string text)
            {
                // Takes the first run of digits and dots: "Cyvidex Text 2.1.3" gives "2.1.3".
                Regex r = new Regex(@"[\d\.]+");
                Match m = r.Match(text);
                return new Version(m.Value);
            }

            public static Release CheckForUpdate()
            {
                HttpWebRequest www = (HttpWebRequest)WebRequest.Create("http://blog.example/2007/01/blog-post.html");
                using (WebResponse res = www.GetResponse())
                    res.GetResponseStream().ReadByte();

                // The feed is loaded straight from the network, so download or XML errors
                // propagate to the caller.
                XDocument release = XDocument.Load("http://releases.example/export/rss2_projfiles.php?group_id=100000");
                List<XElement> items = new List<XElement>(release.Root.Element("channel").Elements("item"));

                // Only the first item is read, so the feed is taken to list the newest release
                // first; an empty channel makes this index throw.
                Release latest = new Release(items[0]);

                // The comparison is strict, so an equal version returns null. Unset parts compare
                // lowest, so a feed version 2.1.3 counts as newer than a running 2.1.
                if (latest.Version > Cyvidex.Text.UserInterface.Version)
                {
                    return latest;
                }
                else
                    return null;
            }
        }
    }
}

/*
 * Wraps a file path with an optional encoding and culture, and reads or writes the whole file
 * through System.IO.File, using the encoding or culture only when one was given. Equality and
 * hashing use only the uri, so two infos for the same path with different encodings compare equal.
 */
namespace Cyvidex.Text
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Describes a document uniformly with overloaded members
    /// that deal with the Culture and Encoding subject to the <see cref="Document"/>.
    /// </summary>
    public struct DocumentInfo : IEquatable<DocumentInfo>
    {
        private string uri;
        private Encoding encoding;
        private CultureInfo culture;

        public DocumentInfo(string uri)
            : this(uri, null, null)
        {
        }

        public DocumentInfo(string uri, Encoding encoding)
            : this(uri, encoding, null)
        {
        }

        public DocumentInfo(string uri, Encoding encoding, CultureInfo culture)
        {
            this.uri = uri;
            this.encoding = encoding;
            this.culture = culture;
        }

        public string ReadAllText()
        {
            if (encoding == null)
                return File.ReadAllText(uri);

            return File.ReadAllText(uri, encoding);
        }

        public string ReadAllTextForWordListing()
        {
            // Upper-casing makes "The" and "the" read as the same text; without a culture,
            // string.ToUpper uses the current culture, so results can differ between machines.
            if (culture == null)
                return ReadAllText().ToUpper();

            return ReadAllText().ToUpper(culture);
        }

        public void WriteAllText(string text)
        {
            // With no encoding given, File.WriteAllText writes UTF-8 without a byte order mark.
            if (encoding == null)
                File.WriteAllText(uri, text);
            else
                File.WriteAllText(uri, text, encoding);
        }

        public string Uri
        {
            get { return uri; }
        }

        public Encoding Encoding
        {
            get { return encoding; }
        }

        public CultureInfo Culture
        {
            get { return culture; }
        }

        public bool Equals(DocumentInfo other)
        {
            // String equality here is ordinal, so paths differing only in letter case give unequal
            // infos.
            return uri == other.uri;
        }

        public override bool Equals(object obj)
        {
            // Null or an object of another type is never equal.
            return obj is DocumentInfo && Equals((DocumentInfo)obj);
        }

        public override int GetHashCode()
        {
            // A default DocumentInfo has a null uri, and calling GetHashCode on it throws
            // NullReferenceException.
            return uri.GetHashCode();
        }
    }
}

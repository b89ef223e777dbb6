/*
 * Reads an XML filter definition into a list of Filter objects and offers lazy helpers that select
 * filters by predicate or project their names. Load loads the document from the given URI, checks
 * its DOCTYPE and passes each filter element to Filter.Parse in document order.
 */
namespace Cyvidex.Text.Filters {
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class FilterList : List<Filter> {
        public FilterList() { }

        public FilterList(IEnumerable<Filter> collection) : base(collection) { }

        public IEnumerable<string> Names {
            get {
                foreach (var filter in this) {
                    yield return filter.name;
                }
            }
        }

        /// <summary>
        /// Lazy: the predicate runs only while the result is enumerated, and again on each new
        /// enumeration.
        /// </summary>
        public static IEnumerable<Filter> _findAll(IEnumerable<Filter> collection, System.Predicate<Filter> match)
        {
            foreach (var filter in collection)
            {
                if (match(filter))
                {
                    yield return filter;
                }
            }
            yield break;
        }

        public static IEnumerable<string> _names(IEnumerable<Filter> collection)
        {
            using (var enumerator = collection.GetEnumerator())
            {
              Filter f;
              while (enumerator.MoveNext())
              {
                f = enumerator.Current;
                yield return f.name;
              }
            }
        }

        public static FilterList Load(string uri) {
            return Parse(uri);
        }

        private static FilterList Parse(string uri) {
            return Parse(XDocument.Load(uri));
        }

        private static FilterList Parse(XDocument document) {
            var filterList = new FilterList();
            // A document with no DOCTYPE declaration has a null DocumentType and is rejected here
            // too, with nothing after the colon in the message.
            if (document.DocumentType?.Name != "filters") {
                throw new System.Xml.XmlException("unknown document type: " + document.DocumentType?.Name);
            }
            // Only direct filter children of the root are read; if the root is not named filters,
            // Element returns null and this line throws.
            foreach (var filterElement in document.Element("filters").Elements("filter"))
            {
                filterList.Add(Filter.Parse(filterElement));
            }
            return filterList;
        }
    }
}

/*
 * A DocumentInfo list whose entries can also be removed by URI string.
 */
using System;
using System.Collections.Generic; 

namespace Cyvidex.Text
{
    public class DocumentList: List<DocumentInfo>
    { public DocumentList() { }

        DocumentInfo GetDocumentInfo(string uri)
        {
            // This is a linear scan in which the first entry with an equal Uri wins; with no
            // match, default(DocumentInfo) is returned.
            for (int c = 0; c < Count; c++)
            {
                DocumentInfo info = this[c];
                if (info.Uri == uri)
                    return info;
            }
            return default(DocumentInfo);
        }

        public bool Remove(string uri)
        {
            return base.Remove(GetDocumentInfo(uri));
        }
    }
}

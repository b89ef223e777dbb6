/*
 * Declares an enumerable diff exposing left and right lists, and a contract for writing nodes to
 * an XmlWriter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Cyvidex.Text.Difference {
	public interface IDiff : IEnumerable {
		IList Left { get; }
		IList Right { get; }
	}
	public interface XmlOutputNodeInterface {
		void WriteNodeChildren (object node, XmlWriter output);
		void WriteBeginNode (object left, object right, XmlWriter output);
	}
}

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Cyvidex.Text.Filters {
	/// <summary>
	/// Defines a filter.
	/// Filters are XML-based representations of multi-layer regex replacement sessions.
	/// </summary>
	public class Filter {

		/// <summary>
		/// Initialises a new instance of this class.
		/// </summary>
		public Filter (string name, string options, string target) {
			this.name = name;
			// Options come from a string through Enum<RegexOptions>.Parse, so the attribute text
			// must name RegexOptions members as that parser accepts them.
			this.options = Enum<RegexOptions>.Parse (options);
			this.target = target;
			this.layers = new List<Layer> ();
		}

		protected internal string
			name, description;
		protected internal RegexOptions
			options;
		protected internal string
			target;
		protected internal List<Layer>
			layers;

		/// <summary>
		/// Name of the filter as identified by the filter executor.
		/// </summary>
		public string Name {
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Gets or sets the description of this filter.
		/// </summary>
		public string Description {
			get { return this.description; }
			set { this.description = value; }
		}

		/// <summary>
		/// Gets or sets the Regex options to use for this filter's ALL Regex patterns.
		/// </summary>
		public RegexOptions Options {
			get { return this.options; }
			set { this.options = value; }
		}

		/// <summary>
		/// Gets or sets the target to look for the Regex pattern and replace.
		/// </summary>
		public string Target {
			get { return this.target; }
			set { this.target = value; }
		}

		/// <summary>
		/// Gets the layers of this TFR.
		/// </summary>
		public List<Layer> Layers {
			get { return this.layers; }
		}

		/// <summary>
		/// Applies this filter to a value.
		/// </summary>
		public string ApplyTo (string value) {
			string strReturn = value;
			// Layers run in list order, each on the previous layer's output; with no layers the
			// input comes back unchanged.
			foreach (Layer l in layers)
				strReturn = l.ApplyTo (strReturn);
			return strReturn;
		}

		/// <summary>
		/// Parses an XML element as a filter.
		/// </summary>
		/// <param name="filter">The XML element to parse.</param>
		/// <returns>The resulting parsed filter.</returns>
		public static Filter Parse (XElement filter) {

			// The name, regex.options and target attributes are all required; a missing one makes
			// Attribute return null and Value then throws.
			Filter flt = new Filter (
				filter.Attribute ("name").Value,
				filter.Attribute ("regex.options").Value,
				filter.Attribute ("target").Value
			);

			// Both head/description and a body element must be present, or the chained Element
			// calls throw on null.
			flt.description = filter.Element ("head").Element ("description").Value;
			foreach (XElement xeLayer in filter.Element ("body").Elements ("layer"))
				flt.layers.Add (Layer.Parse (xeLayer));

			return flt;
		}
	}
}

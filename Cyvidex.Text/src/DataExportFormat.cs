namespace Cyvidex.Text {
	/// <summary>
	/// Defines a data export format.
	/// </summary>
	public enum DataExportFormat {
		/// <summary>
		/// Use plain text.
		/// </summary>
		PlainText,
		/// <summary>
		/// Use XML.
		/// </summary>
		Xml
	}
}

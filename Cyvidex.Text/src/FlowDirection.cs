using System;

namespace Cyvidex.Text {
	/// <summary>
	/// Defines direction to traverse a stream.
	/// </summary>
	[Serializable]
	public enum FlowDirection {
		/// <summary>
		/// Not set.
		/// </summary>
		NotSet,
		/// <summary>
		/// Left to Right -- causes processes to seek forward.
		/// </summary>
		LeftToRight,
		/// <summary>
		/// Right to Left -- causes processes to seek backwards.
		/// </summary>
		RightToLeft
	}
}

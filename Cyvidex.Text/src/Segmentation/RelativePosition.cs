using System;

namespace Cyvidex.Text.Segmentation {
	/// <summary>
	/// Defines a relative position.
	/// </summary>
	[Flags]
	public enum RelativePosition {
		/// <summary>
		/// Following
		/// </summary>
		Following = 0x01,
		/// <summary>
		/// Preceding
		/// </summary>
		Preceding = 0x02,
		/// <summary>
		/// Between
		/// </summary>
		Between = 0x00,
		/// <summary>
		/// Either
		/// </summary>
		AtEitherEnd = 0x3
	}
}

/*
 * Adds a current segment count to a generic enumerator.
 */
using System.Collections.Generic;

namespace Cyvidex.Text.Segmentation {
	public interface ISegmentEnumerator<T> : IEnumerator<T> {
		int CurrentSegmentCount { get; }
	}
}

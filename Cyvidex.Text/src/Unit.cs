using System;

namespace Cyvidex.Text {
	/// <summary>
	/// Represents a unit of text.
	/// Obsolete.
	/// </summary>
	[Obsolete ("Do not use static unit bindings.")]
	public enum Unit {
		
		/// <summary>
		/// The unit is a character.
		/// </summary>
		Character,

		/// <summary>
		/// The unit is a word or phrase.
		/// </summary>
		Word,

		/// <summary>
		/// The unit is a sentence.
		/// </summary>
		Sentence,

		/// <summary>
		/// The unit is a tag without content.
		/// </summary>
		Tag,

		/// <summary>
		/// The unit is a complex tag with content.
		/// </summary>
		TagComplex
	}
}

using System;

namespace Cyvidex.Text {
	/// <summary>
	/// Exposes resources in the Cyvidex.Text.dll.
	/// </summary>
	public static class Library
	{
		static Version getAV () {
			// The version comes from the informational version attribute of this library's assembly,
			// and it must parse as a Version or the type initialiser fails.
			return new Version (((System.Reflection.AssemblyInformationalVersionAttribute)Attribute.GetCustomAttribute(typeof (Library).Assembly, typeof (System.Reflection.AssemblyInformationalVersionAttribute))).InformationalVersion);
		}

		/// <summary>
		/// Read once when the class is first used and cached for the process.
		/// </summary>
		static Version version = getAV ();

		/// <summary>
		/// The Version of Cyvidex.Text.dll we're referencing.
		/// </summary>
		public static Version Version { get { return version; } }
	}
}

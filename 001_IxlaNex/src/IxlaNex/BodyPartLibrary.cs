using System;
using System.IO;

namespace IxlaNex
{
	/// <summary>
	/// A library of documents that each represent a single body part.
	/// </summary>
	public class BodyPartLibrary
	{
		string m_dir;
		
		/// <summary>Creates a new BodyPartLibrary.
		/// </summary>
		/// <param name="dir">The directory of where to load the body parts
		/// from.</param>
		public BodyPartLibrary(string dir)
		{
			m_dir = dir;
		}
		
		/// <summary>
		/// Get a list of body parts in this library for the
		/// specified body part.
		/// </summary>
		/// <param name="bodyPart">The body part in which you wish to
		/// get all body parts of that type in this library.</param>
		/// <returns>The names of the files for correct documents.</returns>
		public string[] GetBodyParts(string bodyPart)
		{
			string part = bodyPart.ToLower();
			// Only these three plural names lose their final letter, so "Arms" lists
			// "arm-*.quarino" files; other names such as "Head" or "Eyes" are used as given.
			if (part == "arms" || part == "legs" || part == "hands")
			{
				// Strip 's' from bodyPart
				part = part.Substring(0, part.Length - 1);
			}
			part = part + "-*.quarino";
			// A missing folder yields an empty list rather than an exception, so callers can treat
			// it like a folder with no matching parts.
			if (!Directory.Exists(m_dir))
			{
				return new string[0];
			}
			string[] files = Directory.GetFiles(m_dir, part);
			return files;
		}
	}
}

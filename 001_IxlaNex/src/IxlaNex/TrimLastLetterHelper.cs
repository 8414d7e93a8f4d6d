/*
 * Returns the text without its final character; an empty string comes back unchanged.
 */
namespace IxlaNex
{
	using System.Windows.Forms;

	public class TrimLastLetterHelper
	{
		public static string TrimLastLetter( string text )
		{
			if( text.Length > 0 ) return text.Substring( 0, text.Length - 1 );
			return text;
		}
	}
}

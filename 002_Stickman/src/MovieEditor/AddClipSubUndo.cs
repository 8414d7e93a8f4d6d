/*
 * Records the adding of a movie clip to a strip so it can be reversed: Undo removes the clip by
 * its file path, and Redo adds it again.
 */
using System.IO;
using IxlaNex;

namespace MovieEditor
{
	public class AddClipSubUndo : ISubUndo
	{
		private string m_file;
		private MovieStripControl m_strip;

		public AddClipSubUndo(string file, MovieStripControl strip)
		{
			m_file = file;
			m_strip = strip;
		}

		/// <summary>
		/// Uses only the file name, so clips\run.avi gives Add Clip 'run.avi'.
		/// </summary>
		public string Description
		{
			get
			{
				string clipName = Path.GetFileName(m_file);
				return "Add Clip '" + clipName + "'";
			}
		}

		public void Undo()
		{
			m_strip.RemoveClip(m_file);
		}

		public void Redo()
		{
			m_strip.AddMovie(m_file);
		}
	}
}

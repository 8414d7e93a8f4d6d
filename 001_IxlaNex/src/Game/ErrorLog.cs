/*
 * Appends each reported error as one line to errors.txt in the working directory, opening and
 * closing the file on every call.
 */
namespace Game
{
	public class ErrorLog
	{
		string m_workingDirectory;

		public ErrorLog(string workingDirectory)
		{
			m_workingDirectory = workingDirectory;
		}

		public void ReportError(string error)
		{
			string fileName = m_workingDirectory+"\\errors.txt";
			System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName,true);
			writer.WriteLine(error);
			writer.Close();
		}
	}
}

/*
 * Drives an external converter program, converter.exe in the application startup folder, to probe,
 * preview and assemble movie clips. GetMovieInfo reads the converter's error output for a clip's
 * duration and frame rate. RenderMovie extracts every clip to numbered PNG frames in a temporary
 * folder, brings them to one size, and encodes them into the output. It then builds one joined
 * audio track from per-clip wav files through JoinWave and merges it into the output. Clips with
 * an empty wav become timed silence sized by GetMovieInfo, and each wait polls with DoEvents so
 * the window keeps handling messages.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.Threading;

namespace MovieEditor
{
	public class Functions
	{
		/// <summary>
		/// Runs the converter with only an input file and parses the text it writes to standard
		/// error; returns null when that text has no "duration:" entry.
		/// </summary>
		public static MovieInfo GetMovieInfo(string file)
		{
			string converter= Application.StartupPath + @"\converter.exe";
	
			ProcessStartInfo psi= new ProcessStartInfo();
			psi.FileName= converter;
			psi.Arguments= "-i \"" + file + "\"";
			psi.WindowStyle= ProcessWindowStyle.Hidden;
			psi.UseShellExecute= false;
			psi.RedirectStandardInput= true;
			psi.RedirectStandardOutput= true;
			psi.RedirectStandardError= true;
			psi.CreateNoWindow= true;
			StreamReader std= null;
			Process p= Process.Start(psi);
			std= p.StandardError;
			// Standard error is read to the end before WaitForExit, and the text is lowercased so
			// the searches below ignore case.
			string error= std.ReadToEnd();

			p.WaitForExit();

			error= error.ToLower();
			MovieInfo mi= null;
			int index= error.IndexOf("duration:");
			int fpsIndex= error.IndexOf("tb(r)");
			if(index != -1)
			{
				int begin= index + "duration:".Length;
				int end= error.IndexOf(",", begin);

				// For "duration: 00:01:05.20, start" the substring is " 00:01:05.20", which parses
				// to 65.2 seconds.
				string strDuration= error.Substring(begin, end-begin);
				TimeSpan duration= TimeSpan.Parse(strDuration);

				float fps= 0;
				if(fpsIndex != -1)
				{
					// The frame rate is the text between the last comma before "tb(r)" and "tb(r)"
					// itself, so ", 25 tb(r)" gives 25; without that marker fps stays 0.
					begin= error.Substring(0, fpsIndex).LastIndexOf(",")+1;
					string strFPS= error.Substring(begin, fpsIndex-begin);
					strFPS= strFPS.Trim();
					fps= float.Parse(strFPS, CultureInfo.InvariantCulture);
				}
				mi= new MovieInfo(duration, fps);
			}
			return mi;	
		}

		/// <summary>
		/// The preview path is the input path with ".gif" appended; an existing preview is returned
		/// untouched unless overwrite is set. The converter drops audio and writes 10 frames per
		/// second at 100x100 RGB.
		/// </summary>
		public static String CreateGIF(string file, bool overwrite)
		{
			string converter= Application.StartupPath + @"\converter.exe";
			string output= file + ".gif";
			if(File.Exists(output))
				if(overwrite)
					File.Delete(output);
				else
					return output;

			ProcessStartInfo psi= new ProcessStartInfo();
			psi.FileName= converter;
			psi.Arguments= "-i \"" + file  + "\" -an -r 10 -pix_fmt rgb24 -s 100x100 \"" + output + "\""; 
			psi.WindowStyle= ProcessWindowStyle.Hidden;

			Process p= Process.Start(psi);
			p.WaitForExit();
			return output;
		}

		/// <summary>
		/// Fails with a message box naming the 1-based clip number if a clip is missing or its path
		/// string equals the output path.
		/// </summary>
		public static bool RenderMovie(string[] files, string outputFile, int frameRate)
		{
			// Check files
			int count= 0;
			foreach(string file in files)
			{
				if(!File.Exists(file))
				{
					MessageBox.Show(null, "Clip " + (count+1) + " does not exists", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);	
					return false;
				}

				if(file == outputFile)
				{
					MessageBox.Show(null, "Clip " + (count+1) + " is the same file as output", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);	
					return false;
				}

				count++;
			}

			if(File.Exists(outputFile))
				File.Delete(outputFile);

			string converter= Application.StartupPath + @"\converter.exe";
			// The temporary frame folder sits beside the output and is always recreated empty.
			string tmpFolder= outputFile + ".tmp";

			// Delete existing folder
			if(Directory.Exists(tmpFolder))
				Directory.Delete(tmpFolder, true);
			// Create folder
			Directory.CreateDirectory(tmpFolder);


			// Render each movie to png files
			ProcessStartInfo psi= new ProcessStartInfo();
			Process p= null;
			count= 0;

			int width= 0;
			int height= 0;
			foreach(string file in files)
			{
				psi.FileName= converter;
				string arguments= "";
				arguments+= @"-i """ + file + @""" -sameq -r " + frameRate + " ";
				arguments+= @"""" + tmpFolder + @"\tmp-%10d.png""";

				psi.Arguments= arguments;
				psi.WindowStyle= ProcessWindowStyle.Hidden;				
				p= Process.Start(psi);
				while(p.HasExited == false)
				{
					Thread.Sleep(10);
					Application.DoEvents();
				}

				// Only the current clip's frames still carry the "tmp-" prefix, because earlier
				// clips' frames were already renamed.
				string[] newFiles= Directory.GetFiles(tmpFolder, "tmp-*.png");
				foreach(string newFile in newFiles)
				{
					// Make all image the same size
					Bitmap bitmap= new Bitmap(newFile);
					// The first frame of the first clip fixes the size; any later frame of another
					// size is stretched to it and saved over itself.
					if(width == 0)
					{
						width= bitmap.Width;
						height= bitmap.Height;
					}
					if(bitmap.Width != width || bitmap.Height != height)
					{
						Bitmap newBitmap= new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
						Graphics g= Graphics.FromImage(newBitmap);
						g.DrawImage(bitmap, new Rectangle(0,0,width,height));
						bitmap.Dispose();
						newBitmap.Save(newFile, ImageFormat.Png);
						newBitmap.Dispose();
					}
					else
						bitmap.Dispose();

					// Frames get one running 10-digit index across all clips, so count 42 becomes
					// "0000000042.png" and the final encode sees a single unbroken sequence.
					File.Move(newFile, tmpFolder + @"\" + count.ToString().PadLeft(10, '0') + ".png");
					count++;
					Application.DoEvents();
				}
			}

			// Render the output movie
			psi= new ProcessStartInfo();
			psi.FileName= converter;
			psi.Arguments= "-r " + frameRate + " -i \"" + tmpFolder + @"\%10d.png"" -r " + frameRate + " \"" + outputFile + "\"";
			psi.WindowStyle= ProcessWindowStyle.Hidden;			
	
			p= Process.Start(psi);
			while(p.HasExited == false)
			{
				Thread.Sleep(10);
				Application.DoEvents();
			}

			// Erase .tmp folde
			Directory.Delete(tmpFolder, true);

			// Render each wav individually in order to know the duration
			string[] waves= new string[files.Length];

			count=0;
			foreach(string file in files)
			{
				// A clip's wav is kept beside the clip and reused on later renders if it already
				// exists.
				waves[count]= file + ".wav";

				if(!File.Exists(waves[count]))
				{
					psi= new ProcessStartInfo();
					psi.FileName= converter;
					psi.Arguments= @"-i """ + file + @""" -sameq -ar 44100 """ + waves[count] + @"""";
					psi.WindowStyle= ProcessWindowStyle.Hidden;		
					p= Process.Start(psi);
					while(p.HasExited == false)
					{
						Thread.Sleep(10);
						Application.DoEvents();
					}
				}

				FileInfo fileWav= new FileInfo(file + ".wav");
				// Does not have audio (probably a gif)
				if(fileWav.Length == 0)
				{
					File.Delete(file + ".wav");
					MovieInfo mi= Functions.GetMovieInfo(file);
					waves[count]= "silence:" + mi.Duration.TotalSeconds.ToString();
				}
				count++;

			}
			JoinWave(waves, outputFile + ".wav");

			psi= new ProcessStartInfo();
			psi.FileName= converter;
			string ext= Path.GetExtension(outputFile);
			// The joined audio and the video-only output are merged into a file with the extension
			// doubled, such as "out.avi.avi", which then replaces the output.
			psi.Arguments= @"-sameq -ar 44100 -i """ + outputFile + @".wav"" -i """ + outputFile + @""" """ + outputFile + ext + @"""" ;
			psi.WindowStyle= ProcessWindowStyle.Hidden;			
	
			p= Process.Start(psi);
			while(p.HasExited == false)
			{
				Thread.Sleep(10);
				Application.DoEvents();
			}
			File.Delete(outputFile);
			File.Move(outputFile + ext, outputFile);
			return true;
		}

		/// <summary>
		/// Places each input on one timeline at 44100 Hz, 16-bit stereo, starting at a running byte
		/// offset. Real files advance the offset by their converted length. Silence advances it by
		/// seconds times average bytes per second, so 2.5 s adds 2.5 × 176400 = 441000 bytes.
		/// </summary>
		public static void JoinWave(string[] files, string outputFile)
		{
			SoundLib.WaveFormat format= new SoundLib.WaveFormat(44100, 16, 2);
			SoundLib.WaveStream[] waves= new SoundLib.WaveStream[files.Length];
			SoundLib.OffsetStream offsetStream= new SoundLib.OffsetStream(format, new SoundLib.DoNothingVolumeController());

			int pos=0;
			long offset=0;
			foreach(string file in files)
			{
				if(file.StartsWith("silence:"))
				{
					waves[pos]= new SoundLib.SilenceStream();
					double secs= double.Parse(file.Substring("silence:".Length));
					SoundLib.FloatStream stream2= new SoundLib.ConvertFormatStream(waves[pos], format);
					SoundLib.OffsetStream.OffsetStreamNode node2= new SoundLib.OffsetStream.OffsetStreamNode(stream2, offset);
					offsetStream.AddNode(node2);
					offset+= (long)(secs*format.nAvgBytesPerSec);
				}
				else
				{
					waves[pos]= new SoundLib.WaveStream(file);
					SoundLib.FloatStream stream= new SoundLib.ConvertFormatStream(waves[pos], format);
					SoundLib.OffsetStream.OffsetStreamNode node= new SoundLib.OffsetStream.OffsetStreamNode(stream, offset);
					offsetStream.AddNode(node);
					offset+= stream.Length;
				}
				pos++;				
			}			

			// Converts the total byte offset into 1/25-second steps, so 441000 bytes gives 441000
			// × 25 / 176400 = 62.
			int count= (int)((offset*25)/format.nAvgBytesPerSec);

			FileStream output= new FileStream(outputFile, FileMode.Create);
			SoundLib.FrameWriter writer= new SoundLib.FrameWriter(output, format);
			writer.WriteHeader();
			writer.WriteWaveData(new SoundLib.MixStream( new Stream[]{offsetStream}, format), 0, count);
			output.Close();

			foreach(SoundLib.WaveStream wav in waves)
				wav.Close();
		}
	}
}

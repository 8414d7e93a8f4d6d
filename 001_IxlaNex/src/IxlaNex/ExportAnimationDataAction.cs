using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Xml;

namespace IxlaNex
{
	/// <summary>
	/// Writes where every figure stands in each frame of the animation, as seen by the first
	/// render camera at the given output size, to an XML file the user chooses: one frame element
	/// per frame with one figure element per figure holding its transform in output pixels.
	/// </summary>
	public class ExportAnimationDataAction
	{
		/// <summary>
		/// Has no members beyond the empty constructor.
		/// </summary>
		public ExportAnimationDataAction()
		{
		}

		public static void ExportAnimationData(StickmanDocument doc, float framesPerSecond, int width, int height)
		{
			System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
			dialog.Filter = "XML (*.xml)|*.xml";
			if (dialog.ShowDialog() != DialogResult.OK)
				return;
			try
			{
				ExportAnimationData(doc, framesPerSecond, width, height, dialog.FileName);
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The frames run from the animation's start to its end, or to the last key frame when it
		/// has no ending.
		/// </summary>
		public static void ExportAnimationData(StickmanDocument doc, float framesPerSecond, int width, int height, string filename)
		{
			AnimationInfo info = doc.AnimationInfo;
			int start = info.Start;
			int end = info.End;
			if (!info.HasEnding)
			{
				end = start;
				foreach (IFrameManager manager in doc.GetFrameManagers())
				{
					KeyFrame last = manager.KeyFrames.LastKeyFrame();
					if (last != null && last.Time > end)
						end = last.Time;
				}
			}
			string[] cameraes = doc.GetCameraes();
			string[] figures = doc.GetFigures();
			CultureInfo c = CultureInfo.InvariantCulture;

			XmlTextWriter w = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
			try
			{
				w.Formatting = Formatting.Indented;
				w.WriteStartElement("animation");
				w.WriteAttributeString("fps", framesPerSecond.ToString(c));
				w.WriteAttributeString("width", width.ToString(c));
				w.WriteAttributeString("height", height.ToString(c));
				for (int frame = start; frame <= end; frame++)
				{
					doc.SetFrame(frame);
					Matrix camera;
					if (cameraes.Length > 0)
						camera = ((CameraFrameManager)doc.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, cameraes[0], true)).CameraAt(frame).Matrix;
					else
					{
						camera = new Matrix();
						camera.Translate(360, 288);
					}
					w.WriteStartElement("frame");
					w.WriteAttributeString("number", frame.ToString(c));
					w.WriteAttributeString("time", ((frame - start) / framesPerSecond).ToString(c));
					foreach (string figure in figures)
					{
						Matrix m = RenderAnimationHelper.GraphicsTransform(width, height, camera);
						m.Multiply(doc.ParentGraph.ComputeMatrix(figure, doc, frame));
						float[] e = m.Elements;
						w.WriteStartElement("figure");
						w.WriteAttributeString("name", figure);
						w.WriteAttributeString("m11", e[0].ToString(c));
						w.WriteAttributeString("m12", e[1].ToString(c));
						w.WriteAttributeString("m21", e[2].ToString(c));
						w.WriteAttributeString("m22", e[3].ToString(c));
						w.WriteAttributeString("dx", e[4].ToString(c));
						w.WriteAttributeString("dy", e[5].ToString(c));
						w.WriteEndElement();
					}
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
			finally
			{
				w.Close();
			}
		}
	}
}

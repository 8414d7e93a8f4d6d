using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaNex.Win32;
using TabletLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>The device jobs run on machines with no tablet and no webcam.</summary>
	public class DevicesTests
	{
		[Fact]
		public void CaptureVideoFormShowsAFrameFromTheCamera()
		{
			// -capturevideo starts this form; it shows each frame the camera delivers.
			using (CaptureVideoForm form = new CaptureVideoForm())
			{
				form.Show();
				PictureBox preview = (PictureBox) form.Controls["previewBox"];
				DateTime end = DateTime.Now.AddSeconds(10);
				while (preview.Image == null && DateTime.Now < end)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(20);
				}
				Assert.NotNull(preview.Image);
				Assert.Equal(new Size(320, 240), preview.Image.Size);
				form.Close();
			}
		}

		[Fact]
		public void TabletMarginsReadZeroWithNoTablet()
		{
			TabletDeviceMargins margins = new TabletDeviceMargins();
			Assert.Equal(0, margins.X);
			Assert.Equal(0, margins.Y);
			Assert.Equal(0, margins.Z);
		}
	}
}

using System.Drawing;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>The preview and render boxes fit the animation's size into the space they have.</summary>
	public class RenderLayoutTests
	{
		[Fact]
		public void ComputeRenderRectFitsByWidthOrHeightAndCentres()
		{
			// A wide animation in a square box is fitted by width and centred vertically.
			RectangleF wide = Utils.ComputeRenderRect(200, 100, 101, 101);
			Assert.Equal(new RectangleF(0.5f, 25.5f, 100, 50), wide);
			// A tall one does not fit by width, so it is fitted by height and centred horizontally.
			RectangleF tall = Utils.ComputeRenderRect(100, 200, 101, 101);
			Assert.Equal(new RectangleF(25.5f, 0.5f, 50, 100), tall);
		}

		[Fact]
		public void LastUsedColorsKeepsTheTenNewest()
		{
			LastUsedColors colors = new LastUsedColors();
			for (int i = 0; i < 11; i++) colors.AddColor(Color.FromArgb(i, 0, 0));
			Assert.False(colors.IsLastUsed(Color.FromArgb(0, 0, 0)));
			Assert.True(colors.IsLastUsed(Color.FromArgb(1, 0, 0)));
			Assert.True(colors.IsLastUsed(Color.FromArgb(10, 0, 0)));
		}
	}
}

/*
 * Writes files through the export libraries and checks the bytes directly. Small readers (U16,
 * U32, Id and Bits) decode little-endian integers, four-letter chunk ids and packed bit fields.
 * The Flash test walks the tag stream after the header, the AVI test walks the RIFF chunks and the
 * idx1 index, and the SVG test reloads the XML. For Photoshop, the test assembles a file byte by
 * byte with the big-endian Put helpers and PutLayer, then reads it with PsdLib.Document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using AviFile;
using FlashLib;
using PsdLib;
using SvgLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>The export formats (Flash, AVI, SVG) are written and read back; Photoshop files are read.</summary>
	public class FormatsTests
	{
		/// <summary>
		/// Little-endian: the low byte comes first, so bytes 0x34, 0x12 read as 0x1234.
		/// </summary>
		private static int U16(byte[] b, int i) { return b[i] | (b[i + 1] << 8); }
		private static int U32(byte[] b, int i) { return U16(b, i) | (U16(b, i + 2) << 16); }
		private static string Id(byte[] b, int i) { return Encoding.ASCII.GetString(b, i, 4); }

		/// <summary>Reads n bits from a bit position, most significant first, as a signed number.</summary>
		private static int Bits(byte[] b, int position, int n)
		{
			int value = 0;
			for (int i = 0; i < n; i++, position++)
				value = (value << 1) | ((b[position >> 3] >> (7 - (position & 7))) & 1);
			// A set top bit makes the field negative by subtracting 2^n: three bits 101 read as 5,
			// then 5 - 8 = -3.
			return n > 0 && (value >> (n - 1)) == 1 ? value - (1 << n) : value;
		}

		[Fact]
		public void SwfHoldsItsFramesShapesAndImageInTwips()
		{
			string file = Path.GetTempFileName();
			Swf swf = new Swf();
			swf.StartGenerate(file, new Size(320, 240), 25, 5);
			swf.SetBackground(Color.White);
			swf.DrawImage(new Bitmap(4, 3), 0, 0);
			for (int i = 0; i < 3; i++)
			{
				// Each frame starts from the identity transform, so the move does not add up.
				swf.Transform.Translate(10, 0);
				swf.FillRectangle(new QuarinoSolidBrush(Color.Red), 10, 10, 50, 40);
				swf.DrawEllipse(Pens.Black, new RectangleF(0, 0, 20, 20));
				swf.ShowFrame();
			}
			swf.StopGenerate();

			byte[] b = File.ReadAllBytes(file);
			// The header holds the uncompressed signature, then the whole file length at offset 4,
			// then the frame rectangle, whose field width is the top 5 bits of byte 8.
			Assert.Equal("FWS", Encoding.ASCII.GetString(b, 0, 3));
			Assert.Equal(b.Length, U32(b, 4));
			int bits = b[8] >> 3;
			// The rectangle starts at bit 64; after its 5-bit width come four fields of that
			// width. Skipping one field reads the width, and skipping three reads the height, both
			// in twips at 20 per pixel: 320 gives 6400.
			Assert.Equal(320 * 20, Bits(b, 64 + 5 + bits, bits));
			Assert.Equal(240 * 20, Bits(b, 64 + 5 + bits * 3, bits));
			// The rectangle is padded to a byte boundary; next comes the frame rate, with its
			// whole part in the second byte, then a 16-bit frame count of 3.
			int position = 8 + (5 + bits * 4 + 7) / 8;
			Assert.Equal(25, b[position + 1]);
			Assert.Equal(3, U16(b, position + 2));

			int frames = 0, code = -1;
			List<int> rectangleLefts = new List<int>();
			// Each tag header packs the code into the top 10 bits and the length into the low 6; a
			// length of 0x3F means the real length follows as 32 bits.
			for (position += 4; position < b.Length; )
			{
				code = U16(b, position) >> 6;
				int length = U16(b, position) & 0x3F;
				position += 2;
				if (length == 0x3F) { length = U32(b, position); position += 4; }
				// Code 1 counts a frame; code 36 holds the 4 by 3 image, with width and height 3
				// and 5 bytes into the body; code 32 holds shapes.
				if (code == 1) frames++;
				if (code == 36)
				{
					Assert.Equal(4, U16(b, position + 3));
					Assert.Equal(3, U16(b, position + 5));
					// Premultiplied ARGB behind a two byte zlib header.
					DeflateStream inflater = new DeflateStream(new MemoryStream(b, position + 9, length - 9), CompressionMode.Decompress);
					// 12 pixels of 4 bytes each inflate to 48 bytes.
					Assert.Equal(4 * 3 * 4, inflater.Read(new byte[100], 0, 100));
				}
				if (code == 32)
				{
					// Filled with one solid style: the rectangles.
					int rectBits = b[position + 2] >> 3;
					// The fill style count and the first style's type byte sit right after the
					// padded bounds.
					int styles = position + 2 + (5 + rectBits * 4 + 7) / 8;
					// One style of type 0 marks a rectangle, and its left edge is read: translate
					// 10 plus x 10 makes 20 pixels, or 400 twips, in every frame.
					if (b[styles] == 1 && b[styles + 1] == 0x00)
						rectangleLefts.Add(Bits(b, (position + 2) * 8 + 5, rectBits));
				}
				position += length;
			}
			// The walk must end exactly at the file end, on a tag with code 0.
			Assert.Equal(b.Length, position);
			Assert.Equal(0, code);
			Assert.Equal(3, frames);
			Assert.Equal(new int[] { 400, 400, 400 }, rectangleLefts.ToArray());
		}

		[Fact]
		public void AviWriterWritesIndexedBottomUpFramesAndSound()
		{
			string file = Path.GetTempFileName(), wave = Path.GetTempFileName();
			using (BinaryWriter w = new BinaryWriter(File.Create(wave)))
			{
				// A one-second mono 16-bit wave at 8000 samples per second: 16000 bytes of zero
				// samples.
				w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + 16000); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
				w.Write(Encoding.ASCII.GetBytes("data")); w.Write(16000); w.Write(new byte[16000]);
			}
			Bitmap frame = new Bitmap(5, 3);
			frame.SetPixel(0, 0, Color.Red);
			AviWriter writer = new AviWriter();
			writer.Open(file, 10, false, null);
			writer.AddFrame(frame);
			writer.AddFrame(frame);
			// A third frame of a different size is still written.
			writer.AddFrame(new Bitmap(10, 6));
			writer.AddSound(wave);
			writer.Close();

			byte[] b = File.ReadAllBytes(file);
			Assert.Equal("RIFF", Id(b, 0));
			Assert.Equal(b.Length - 8, U32(b, 4));
			Assert.Equal("AVI avih", Id(b, 8) + Id(b, 24));
			// Main-header fields: 100000 microseconds, a tenth of a second, per frame at 32; total
			// frames at 48; two streams, video and sound, at 56; and width and height at 64 and
			// 68, matching the first frame.
			Assert.Equal(100000, U32(b, 32));
			Assert.Equal(3, U32(b, 48));
			Assert.Equal(2, U32(b, 56));
			Assert.Equal(5, U32(b, 64));
			Assert.Equal(3, U32(b, 68));

			int movi = 0, index = 0;
			// Each chunk is an id, a 32-bit size, then data padded to an even length, so the step
			// is 8 plus the size plus its low bit.
			for (int position = 12; position < b.Length; position += 8 + U32(b, position + 4) + (U32(b, position + 4) & 1))
			{
				if (Id(b, position) == "LIST" && Id(b, position + 8) == "movi") movi = position + 8;
				if (Id(b, position) == "idx1") index = position;
			}
			int videoChunks = 0, soundBytes = 0;
			for (int entry = index + 8; entry < index + 8 + U32(b, index + 4); entry += 16)
			{
				// Index entries are 16 bytes: id, flags, offset and size. The offset counts from
				// the movi list's type field, and each entry must point at a chunk with the same
				// id and size.
				int chunk = movi + U32(b, entry + 8);
				Assert.Equal(Id(b, entry), Id(b, chunk));
				Assert.Equal(U32(b, entry + 12), U32(b, chunk + 4));
				if (Id(b, entry) == "01wb") soundBytes += U32(b, entry + 12);
				if (Id(b, entry) != "00db") continue;
				videoChunks++;
				// Rows of 5 * 3 bytes padded to 16, the top row last.
				Assert.Equal(16 * 3, U32(b, chunk + 4));
				// Byte 32 starts the third stored row, which is the picture's top row; its first
				// pixel in blue, green, red order is 0, 0, 255, the red pixel set at (0,0).
				if (videoChunks == 1)
					Assert.Equal(new byte[] { 0, 0, 255 }, new byte[] { b[chunk + 8 + 32], b[chunk + 9 + 32], b[chunk + 10 + 32] });
			}
			Assert.Equal(3, videoChunks);
			Assert.Equal(16000, soundBytes);
		}

		[Fact]
		public void SvgHoldsItsSizeAndShapesWithTheirStyles()
		{
			string file = Path.GetTempFileName();
			Svg svg = new Svg(200, 100);
			svg.FillRectangle(new QuarinoSolidBrush(Color.FromArgb(255, 255, 0, 0)), 10, 20, 30.5f, 40);
			svg.DrawEllipse(new Pen(Color.Blue, 2), 0, 0, 50, 20);
			svg.DrawPolygon(Pens.Black, new PointF[] { new PointF(0, 0), new PointF(5, 0), new PointF(5, 5) });
			svg.Save(file);

			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			XmlElement root = doc.DocumentElement;
			Assert.Equal("svg", root.Name);
			Assert.Equal("200", root.GetAttribute("width"));
			Assert.Equal("100", root.GetAttribute("height"));
			Assert.Equal(3, root.ChildNodes.Count);
			XmlElement rect = (XmlElement)root.ChildNodes[0];
			Assert.Equal("rect", rect.Name);
			// The fractional width keeps its decimal point: 30.5.
			Assert.Equal("30.5", rect.GetAttribute("width"));
			Assert.Equal("fill:rgb(255,0,0);fill-opacity:1", rect.GetAttribute("style"));
			XmlElement ellipse = (XmlElement)root.ChildNodes[1];
			// The ellipse bounds (0,0,50,20) become center (25,10) with radii 25 and 10; drawn
			// with only a pen, it has no fill.
			Assert.Equal("25 10 25 10 none", ellipse.GetAttribute("cx") + " " + ellipse.GetAttribute("cy") + " "
				+ ellipse.GetAttribute("rx") + " " + ellipse.GetAttribute("ry") + " " + ellipse.GetAttribute("fill"));
			Assert.StartsWith("stroke:rgb(0,0,255);stroke-width:2", ellipse.GetAttribute("style"));
			Assert.Equal("0,0 5,0 5,5", ((XmlElement)root.ChildNodes[2]).GetAttribute("points"));
		}

		private static void Put(Stream s, int value, int bytes)
		{
			// Writes the low bytes of value high byte first, the byte order the Photoshop reader
			// is given throughout.
			for (int i = bytes - 1; i >= 0; i--) s.WriteByte((byte)(value >> (8 * i)));
		}

		private static void Put(Stream s, string text)
		{
			s.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
		}

		/// <summary>Layer record: bounds, channels (id, data length), blending, masks, padded name.</summary>
		private static void PutLayer(Stream s, int top, int left, int bottom, int right, int[] ids, int channelLength, string name)
		{
			Put(s, top, 4); Put(s, left, 4); Put(s, bottom, 4); Put(s, right, 4);
			Put(s, ids.Length, 2);
			foreach (int id in ids) { Put(s, id, 2); Put(s, channelLength, 4); }
			// Blend signature and mode, then one 4-byte field with 255 in its top byte and zeros
			// below.
			Put(s, "8BIMnorm"); Put(s, 255 << 24, 4);
			// The name is a length byte plus its characters, padded to a multiple of 4: "Back"
			// takes 5 bytes plus 3, "Dot" takes 4 plus none. The extra-data length adds the two
			// empty 4-byte length fields written next.
			int namePad = (4 - (1 + name.Length) % 4) % 4;
			Put(s, 8 + 1 + name.Length + namePad, 4);
			Put(s, 0, 4); Put(s, 0, 4);
			s.WriteByte((byte)name.Length); Put(s, name); Put(s, 0, namePad);
		}

		[Fact]
		public void PsdIsReadIntoItsLayersRawAndRlePacked()
		{
			MemoryStream info = new MemoryStream();
			Put(info, 2, 2);
			// Back covers 2 rows by 3 columns with channels -1, 0, 1 and 2; each channel holds a
			// 2-byte compression code and 6 raw bytes, hence the length of 8. Dot covers one row
			// from column 1 to 3 and has no -1 channel.
			PutLayer(info, 0, 0, 2, 3, new int[] { -1, 0, 1, 2 }, 8, "Back");
			PutLayer(info, 1, 1, 2, 3, new int[] { 0, 1, 2 }, 6, "Dot");
			// Back's channel data, one channel per value: compression 0, then six bytes. Channel
			// -1 gets 128 in its first byte, so pixel (0,0) has alpha 128, while (2,1) stays at
			// 255.
			foreach (int value in new int[] { 255, 10, 20, 30 })
			{
				Put(info, 0, 2);
				info.Write(new byte[] { (byte)(value == 255 ? 128 : value), (byte)value, (byte)value, (byte)value, (byte)value, (byte)value }, 0, 6);
			}
			// One row of two equal bytes: a run header of 255 and the value.
			foreach (int value in new int[] { 200, 100, 50 })
			{
				// Per channel: compression 1, the row's byte count of 2, then the run pair. 255
				// read as a signed byte is -1, which repeats the value 1 - (-1) = 2 times; six
				// bytes in all match the declared channel length.
				Put(info, 1, 2); Put(info, 2, 2); Put(info, 0xFF00 | value, 2);
			}

			MemoryStream psd = new MemoryStream();
			// File header: signature, version 1, six reserved bytes, 3 channels, 2 rows, 3
			// columns, 8 bits per channel, then color mode 3.
			Put(psd, "8BPS"); Put(psd, 1, 2); Put(psd, 0, 6); Put(psd, 3, 2);
			Put(psd, 2, 4); Put(psd, 3, 4); Put(psd, 8, 2); Put(psd, 3, 2);
			// Empty color mode data and image resources.
			Put(psd, 0, 4); Put(psd, 0, 4);
			// The layer and mask section length covers the layer info length field, the layer info
			// itself, and the empty global mask length.
			Put(psd, 4 + (int)info.Length + 4, 4);
			Put(psd, (int)info.Length, 4);
			info.WriteTo(psd);
			Put(psd, 0, 4);
			// The merged image: compression 0, then planes of six bytes for red, green and blue;
			// pixel (2,1) takes the last byte of each plane, giving 1, 2 and 9.
			Put(psd, 0, 2);
			psd.Write(new byte[] { 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 9 }, 0, 18);
			string file = Path.GetTempFileName();
			File.WriteAllBytes(file, psd.ToArray());

			PsdLib.Document doc = new PsdLib.Document(file);
			Assert.Equal(2, doc.Header.Rows);
			// Size is width then height: 3 columns by 2 rows.
			Assert.Equal(new Point(3, 2), doc.Size);
			Assert.Equal(2, doc.Layers.Count);
			Layer back = (Layer)doc.Layers[0], dot = (Layer)doc.Layers[1];
			Assert.Equal("Back", back.Name);
			Assert.Equal("Dot", dot.Name);
			// The bounds top 1, left 1, bottom 2, right 3 become a rectangle at (1,1) of size 2 by
			// 1.
			Assert.Equal(new Rectangle(1, 1, 2, 1), dot.Rectangle);
			Assert.Equal(Color.FromArgb(128, 10, 20, 30), back.Bitmap.GetPixel(0, 0));
			Assert.Equal(Color.FromArgb(255, 10, 20, 30), back.Bitmap.GetPixel(2, 1));
			Assert.Equal(new Size(2, 1), dot.Bitmap.Size);
			// With no -1 channel, the layer's pixels come out with alpha 255.
			Assert.Equal(Color.FromArgb(255, 200, 100, 50), dot.Bitmap.GetPixel(1, 0));
			Assert.Equal(Color.FromArgb(255, 1, 2, 9), doc.GlobalImage.Bitmap.GetPixel(2, 1));
		}

		[Fact]
		public void PsdReaderRefusesOtherFiles()
		{
			string file = Path.GetTempFileName();
			// The file starts with another signature, so the reader rejects it with
			// InvalidDataException.
			File.WriteAllBytes(file, Encoding.ASCII.GetBytes("GIF89a and more bytes than a header"));
			Assert.Throws<InvalidDataException>(() => new PsdLib.Document(file));
		}
	}
}

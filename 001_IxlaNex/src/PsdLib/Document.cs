namespace PsdLib
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Reads a Photoshop document (8 or 16 bits per channel, RGB or grayscale): the header, the layers
	/// with their pixels and the merged image. Channel data is raw or RLE packed (RleCodec).
	/// </summary>
	public class Document
	{
		private Header m_header;
		private ArrayList m_layers = new ArrayList();
		private Layer m_globalImage;

		public Document(string fileName)
		{
			using (Stream stream = new BufferedStream(File.OpenRead(fileName))) {
				m_header = new Header(stream);
				if ((m_header.Depth != 8 && m_header.Depth != 16) || (m_header.Mode != ColorModes.RGB && m_header.Mode != ColorModes.Grayscale)) {
					throw new NotSupportedException("Only 8 and 16-bit RGB and grayscale Photoshop files can be read.");
				}
				// Colour mode data and image resources are not needed.
				Skip(stream, ReadInt32(stream));
				Skip(stream, ReadInt32(stream));

				int layerAndMaskLength = ReadInt32(stream);
				long layerAndMaskEnd = stream.Position + layerAndMaskLength;
				bool mergedAlpha = false;
				if (layerAndMaskLength > 0 && ReadInt32(stream) > 0) {
					// A negative count says that the first alpha channel is the merged transparency.
					int count = (short)ReadInt16(stream);
					mergedAlpha = count < 0;
					ReadLayers(stream, Math.Abs(count));
				}
				stream.Position = layerAndMaskEnd;

				m_globalImage = new Layer("", new Rectangle(0, 0, m_header.Columns, m_header.Rows));
				int compression = ReadInt16(stream);
				int rows = m_header.Rows;
				int[][] rowLengths = new int[m_header.Channels][];
				if (compression == 1) {
					for (int c = 0; c < m_header.Channels; c++) {
						rowLengths[c] = ReadRowLengths(stream, rows);
					}
				}
				byte[][] planes = new byte[m_header.Channels][];
				for (int c = 0; c < m_header.Channels; c++) {
					planes[c] = ReadPlane(stream, compression, rowLengths[c], m_header.Columns, rows, m_header.Depth / 8);
				}
				SetPixels(m_globalImage, planes[0], planes, mergedAlpha ? m_header.Mode == ColorModes.RGB ? 3 : 1 : -1);
			}
		}

		public Header Header
		{
			get { return m_header; }
		}

		/// <summary>
		/// The width (X) and height (Y) in pixels.
		/// </summary>
		public Point Size
		{
			get { return new Point(m_header.Columns, m_header.Rows); }
		}

		/// <summary>
		/// The layers from the bottom one up.
		/// </summary>
		public ArrayList Layers
		{
			get { return m_layers; }
		}

		public Layer GlobalImage
		{
			get { return m_globalImage; }
		}

		/// <summary>
		/// Layer records (bounds, channel ids and lengths, name), then each layer's channel data.
		/// </summary>
		private void ReadLayers(Stream stream, int count)
		{
			int[][] channelIds = new int[count][];
			int[][] channelLengths = new int[count][];
			for (int i = 0; i < count; i++) {
				int top = ReadInt32(stream);
				int left = ReadInt32(stream);
				int bottom = ReadInt32(stream);
				int right = ReadInt32(stream);
				int channels = ReadInt16(stream);
				channelIds[i] = new int[channels];
				channelLengths[i] = new int[channels];
				for (int c = 0; c < channels; c++) {
					channelIds[i][c] = (short)ReadInt16(stream);
					channelLengths[i][c] = ReadInt32(stream);
				}
				// Blend signature and key, opacity, clipping, flags, filler.
				Skip(stream, 12);
				int extraLength = ReadInt32(stream);
				long extraEnd = stream.Position + extraLength;
				// Mask data, blending ranges, then the name padded to a multiple of four bytes.
				Skip(stream, ReadInt32(stream));
				Skip(stream, ReadInt32(stream));
				int nameLength = stream.ReadByte();
				string name = Encoding.GetEncoding(28591).GetString(ReadBytes(stream, nameLength));
				stream.Position = extraEnd;
				m_layers.Add(new Layer(name, Rectangle.FromLTRB(left, top, right, bottom)));
			}

			for (int i = 0; i < count; i++) {
				Layer layer = (Layer)m_layers[i];
				byte[][] planes = new byte[4][];
				for (int c = 0; c < channelIds[i].Length; c++) {
					long end = stream.Position + channelLengths[i][c];
					int id = channelIds[i][c];
					// Ids 0 to 2 are colours, -1 is the transparency; the user mask (-2) has bounds
					// of its own and is skipped.
					if (id >= -1 && id <= 2 && channelLengths[i][c] >= 2) {
						int compression = ReadInt16(stream);
						int rows = layer.Rectangle.Height;
						int[] rowLengths = compression == 1 ? ReadRowLengths(stream, rows) : null;
						planes[id == -1 ? 3 : id] = ReadPlane(stream, compression, rowLengths, layer.Rectangle.Width, rows, m_header.Depth / 8);
					}
					stream.Position = end;
				}
				SetPixels(layer, planes[0], planes, 3);
			}
		}

		private void SetPixels(Layer layer, byte[] first, byte[][] planes, int alphaIndex)
		{
			byte[] alpha = alphaIndex >= 0 && alphaIndex < planes.Length ? planes[alphaIndex] : null;
			if (m_header.Mode == ColorModes.RGB) {
				layer.SetPixels(first, planes[1], planes[2], alpha);
			} else {
				layer.SetPixels(first, null, null, alpha);
			}
		}

		private static int[] ReadRowLengths(Stream stream, int rows)
		{
			int[] lengths = new int[rows];
			for (int y = 0; y < rows; y++) {
				lengths[y] = ReadInt16(stream);
			}
			return lengths;
		}

		/// <summary>
		/// One channel of width x height samples of 1 or 2 bytes (big endian), raw (compression 0)
		/// or RLE packed row by row (compression 1) with the given packed row lengths; a sample
		/// gives its high byte.
		/// </summary>
		private static byte[] ReadPlane(Stream stream, int compression, int[] rowLengths, int width, int height, int sampleSize)
		{
			if (width <= 0 || height <= 0) {
				return null;
			}
			int rowSize = width * sampleSize;
			byte[] plane;
			if (compression == 0) {
				plane = ReadBytes(stream, rowSize * height);
			} else if (compression == 1) {
				plane = new byte[rowSize * height];
				for (int y = 0; y < height; y++) {
					MemoryStream row = new MemoryStream(ReadBytes(stream, rowLengths[y]));
					int done = 0;
					while (row.Position < row.Length && done < rowSize) {
						done += RleCodec.DecodeChunk(row, plane, y * rowSize + done);
					}
				}
			} else {
				throw new NotSupportedException("Zip packed Photoshop channels can not be read.");
			}
			if (sampleSize > 1) {
				byte[] high = new byte[width * height];
				for (int i = 0; i < high.Length; i++) {
					high[i] = plane[i * sampleSize];
				}
				plane = high;
			}
			return plane;
		}

		internal static byte[] ReadBytes(Stream stream, int count)
		{
			byte[] bytes = new byte[count];
			int done = 0;
			while (done < count) {
				int read = stream.Read(bytes, done, count - done);
				if (read <= 0) {
					throw new EndOfStreamException("The Photoshop file ends too early.");
				}
				done += read;
			}
			return bytes;
		}

		/// <summary>
		/// Big endian, unsigned.
		/// </summary>
		internal static int ReadInt16(Stream stream)
		{
			byte[] b = ReadBytes(stream, 2);
			return (b[0] << 8) | b[1];
		}

		internal static int ReadInt32(Stream stream)
		{
			byte[] b = ReadBytes(stream, 4);
			return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
		}

		private static void Skip(Stream stream, int count)
		{
			stream.Position += count;
		}
	}
}

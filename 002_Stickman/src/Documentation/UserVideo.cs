/*
 * Plays back a recorded screen video whose frame bitmaps, cursor positions and frame offsets live
 * in a Transaction store. The settings and per-frame arrays are kept as one XML record under
 * m_contentOID, and each array is written as Base64 of a binary Int32 count followed by its items.
 * Start loads that record and notes the start time. RenderBitmap then turns elapsed time into a
 * frame index and builds each new frame on top of the previous one in GetFrameAt. It draws into
 * one reused back buffer, centred on an interpolated cursor when ShowCursor is set.
 */
using System.Drawing;
using System.IO;
using System;
using OdbLib;
using System.Xml;
using ImageLib;
using ExpressionLib;


namespace Documentation
{
	public partial class UserVideo
	{
		/// <summary>
		/// Index of the frame now held in m_lastBitmap; -1 means no frame has been shown yet.
		/// </summary>
		private int m_lastFrame = -1;
		
		/// <summary>
		/// The arrays below are indexed by the same frame number as m_bitmapOIDs, and RenderBitmap
		/// reads entries frame and frame+1 from them.
		/// </summary>
		private int[]		m_bitmapOIDs;
		private PointF[]	m_cursorPositions;
		private PointF[]	m_bitmapOffsets;
		private float		m_scale;
		private int			m_width;
		private int			m_height;
		private int			m_frameSleep;
		private bool		m_showCursor;
		/// <summary>
		/// m_lastBitmap holds the full composed image of m_lastFrame, and m_backBuffer is the one
		/// Bitmap that every RenderBitmap call clears, draws into and returns.
		/// </summary>
		private	Bitmap		m_lastBitmap		= null;
		private Bitmap		m_backBuffer		= null;
		private Transaction	m_transaction;
		/// <summary>
		/// Environment.TickCount value in milliseconds, set by Start.
		/// </summary>
		private long		m_startTime			= 0;
		/// <summary>
		/// -1 until SaveContent first asks the transaction for a new OID; later saves overwrite the
		/// same OID.
		/// </summary>
		private int			m_contentOID		= -1;

		public				UserVideo(Transaction transaction)	{ m_transaction = transaction; }

		private void SaveContent()
		{
			if(m_contentOID == -1)
				m_contentOID = m_transaction.GetNewOID();

			System.IO.MemoryStream stream = new MemoryStream();
			XmlTextWriter w = new XmlTextWriter(stream, System.Text.Encoding.UTF8);

			// Scalar settings go in as text elements, and ReadContent parses them back with float,
			// int and bool Parse.
			w.WriteStartElement("UserVideo");
				w.WriteStartElement("Scale");		w.WriteString(m_scale.ToString());			w.WriteEndElement();
				w.WriteStartElement("FrameSleep");	w.WriteString(m_frameSleep.ToString());		w.WriteEndElement();
				w.WriteStartElement("Width");		w.WriteString(m_width.ToString());			w.WriteEndElement();
				w.WriteStartElement("Height");		w.WriteString(m_height.ToString());			w.WriteEndElement();
				w.WriteStartElement("ShowCursor");	w.WriteString(m_showCursor.ToString());		w.WriteEndElement();
			
				SaveBitmapOIDs(w);
				SaveCursorPositions(w);
				SaveBitmapOffsets(w);
			w.WriteEndElement();

			w.Flush();
			byte[] data = stream.ToArray();

			// The bytes are copied out of the stream before the writer is closed, so closing it
			// cannot affect the stored data.
			m_transaction.Write(m_contentOID, data);
			w.Close();
		}

		private void ReadContent()
		{
			byte[] data = m_transaction.Read(m_contentOID);
			MemoryStream stream = new MemoryStream(data);
			XmlTextReader r  = new XmlTextReader(stream);
			
			r.ReadStartElement("UserVideo");
			// Each child element is handled by its name, so the order of the children does not
			// matter to the reader.
			while(r.IsStartElement())
			{
				string name = r.Name;
				r.ReadStartElement();
					if(name == "Scale")					m_scale						= float.Parse(r.ReadString());
					else if(name == "FrameSleep")		m_frameSleep				= int.Parse(r.ReadString());
					else if(name == "Width")			m_width						= int.Parse(r.ReadString());
					else if(name == "Height")			m_height					= int.Parse(r.ReadString());
					else if(name == "ShowCursor")		m_showCursor				= bool.Parse(r.ReadString());
					else if(name == "BitmapOIDs")		ReadBitmapOIDs(r.ReadString());
					else if(name == "CursorPositions")	ReadCursorPositions(r.ReadString());
					else if(name == "BitmapOffsets")	ReadBitmapOffsets(r.ReadString());
				r.ReadEndElement();
			}
			r.ReadEndElement();
			r.Close();
		}

		/// <summary>
		/// Layout is an Int32 count followed by one Int32 per OID, then Base64; for example 3 OIDs
		/// give 16 bytes, which become 24 Base64 characters.
		/// </summary>
		private void SaveBitmapOIDs(XmlTextWriter w)
		{
			System.IO.MemoryStream stream = new MemoryStream();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);
			
			bw.Write(m_bitmapOIDs.Length);
			for(int i=0; i<m_bitmapOIDs.Length; i++)
				bw.Write(m_bitmapOIDs[i]);

			bw.Flush();
			byte[] data = stream.ToArray();
			string text = System.Convert.ToBase64String(data);
			bw.Close();

			w.WriteStartElement("BitmapOIDs");
				w.WriteString(text);
			w.WriteEndElement();
		}
		
		private void ReadBitmapOIDs(string text)
		{
			byte[] data = System.Convert.FromBase64String(text);
			System.IO.MemoryStream stream = new MemoryStream(data);
			System.IO.BinaryReader br = new System.IO.BinaryReader(stream);

			int count = br.ReadInt32();
			m_bitmapOIDs = new int[count];
			for(int i=0; i<count; i++)
				m_bitmapOIDs[i] = br.ReadInt32();

			br.Close();
		}

		private void ReadCursorPositions(string text)
		{
			m_cursorPositions = ReadPoints(text);
		}

		private void ReadBitmapOffsets(string text)
		{
			m_bitmapOffsets = ReadPoints(text);
		}

		/// <summary>
		/// Reads what SaveCursorPositions and SaveBitmapOffsets write: an Int32 count, then X,Y
		/// float pairs, Base64 encoded.
		/// </summary>
		private PointF[] ReadPoints(string text)
		{
			byte[] data = System.Convert.FromBase64String(text);
			System.IO.BinaryReader br = new System.IO.BinaryReader(new MemoryStream(data));

			int count = br.ReadInt32();
			PointF[] points = new PointF[count];
			for(int i=0; i<count; i++)
				points[i] = new PointF(br.ReadSingle(), br.ReadSingle());

			br.Close();
			return points;
		}

		/// <summary>
		/// Writes 8 bytes per point after the count, the layout ReadPoints expects;
		/// SaveBitmapOffsets below uses the same layout.
		/// </summary>
		private void SaveCursorPositions(XmlTextWriter w)
		{
			System.IO.MemoryStream stream = new MemoryStream();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);

			bw.Write(m_cursorPositions.Length);
			for(int i=0; i<m_cursorPositions.Length; i++)
			{
				bw.Write(m_cursorPositions[i].X);
				bw.Write(m_cursorPositions[i].Y);
			}

			bw.Flush();
			byte[] data = stream.ToArray();
			string text = System.Convert.ToBase64String(data);
			bw.Close();

			w.WriteStartElement("CursorPositions");
			w.WriteString(text);
			w.WriteEndElement();
		}

		private void SaveBitmapOffsets(XmlTextWriter w)
		{
			System.IO.MemoryStream stream = new MemoryStream();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);

			bw.Write(m_bitmapOffsets.Length);
			for(int i=0; i<m_bitmapOffsets.Length; i++)
			{
				bw.Write(m_bitmapOffsets[i].X);
				bw.Write(m_bitmapOffsets[i].Y);
			}

			bw.Flush();
			byte[] data = stream.ToArray();
			string text = System.Convert.ToBase64String(data);
			bw.Close();

			w.WriteStartElement("BitmapOffsets");
				w.WriteString(text);
			w.WriteEndElement();
		}

		public int			ContentOID
		{
			get { return m_contentOID;	}
			set { m_contentOID = value; }
		}

		public int			FrameSleep
		{
			get { return m_frameSleep; }
		}

		public int			FrameCount
		{
			// Needs m_bitmapOIDs to be filled, which happens through Start reading the content.
			get { return m_bitmapOIDs.Length; }
		}
				
		public Bitmap		RenderBitmap()
		{
			// Milliseconds elapsed since Start.
			long time		= Environment.TickCount;
			int diffTime	= (int)(time-m_startTime);
			return RenderBitmap(diffTime);
		}

		/// <summary>
		/// The same m_backBuffer instance is returned on every call, so a caller's earlier result
		/// is overwritten by the next render.
		/// </summary>
		public Bitmap		RenderBitmap(int diffTime)
		{
			if(m_backBuffer == null)
				m_backBuffer = new Bitmap(m_width, m_height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			Graphics g		= Graphics.FromImage(m_backBuffer);
			g.Clear(Color.Transparent);

			// interpolation between current and next frame
			int frame		= diffTime / m_frameSleep;
			int frameCount	= m_bitmapOIDs.Length;
			if(frame > frameCount-1)
				frame = frameCount-1;

			if(frame < frameCount-1)
			{
				// A frame is decoded only when the index changes, so repeated calls within one
				// frame period reuse m_lastBitmap.
				if(frame != m_lastFrame || m_lastBitmap == null)
					m_lastBitmap = GetFrameAt(frame);

				if(m_showCursor)
				{
					PointF currOffset	= m_bitmapOffsets[frame];

					PointF currPos		= m_cursorPositions[frame];
					PointF nextPos		= m_cursorPositions[frame+1];
					// Fraction of the way into the current frame, for example 250/100 - 2 = 0.5,
					// which puts the cursor halfway between positions 2 and 3.
					float t				= ((float)diffTime / (float)m_frameSleep) - frame;

					PointF pos			= new PointF(currPos.X + t*(nextPos.X-currPos.X), currPos.Y + t*(nextPos.Y-currPos.Y)); //line between both

					// Shifts the frame by its offset and by minus the cursor position, then by
					// half the output size, so the cursor point lands at the centre of the back
					// buffer.
					g.TranslateTransform((int)currOffset.X, (int)currOffset.Y);
					g.TranslateTransform(-pos.X, -pos.Y);
					g.TranslateTransform(m_width/2f, m_height/2f);
					ImageDrawing.DrawImageFast(m_lastBitmap, m_backBuffer, g.Transform);
					// Removes the offset and cursor shifts so the origin stays at the centre, then
					// scales, so DrawCursor at (0,0) paints the scaled cursor in the middle.
					g.TranslateTransform(-currOffset.X, -currOffset.Y);
					g.TranslateTransform(pos.X, pos.Y);
					g.ScaleTransform(m_scale, m_scale);
					ScreenshotLogger.DrawCursor(g, new PointF(0,0));
				}
				else
				{
					g.DrawImage(m_lastBitmap, 0, 0);
				}
				m_lastFrame = frame;
			}
			else
			{
				// On the last frame there is no next position to blend toward, so the cursor stays
				// at its final recorded position.
				if(frame != m_lastFrame || m_lastBitmap == null)
					m_lastBitmap = GetFrameAt(frameCount-1);

				if(m_showCursor)
				{
					PointF currOffset	= m_bitmapOffsets[frameCount-1];
					PointF currPos		= m_cursorPositions[frameCount-1];

					g.TranslateTransform((int)currOffset.X, (int)currOffset.Y);
					g.TranslateTransform(-currPos.X, -currPos.Y);
					g.TranslateTransform(m_width/2f, m_height/2f);
					ImageDrawing.DrawImageFast(m_lastBitmap, m_backBuffer, g.Transform);
					g.TranslateTransform(-currOffset.X, -currOffset.Y);
					g.TranslateTransform(currPos.X, currPos.Y);
					g.ScaleTransform(m_scale, m_scale);
					ScreenshotLogger.DrawCursor(g, new PointF(0,0));
				}
				else
				{
					g.DrawImage(m_lastBitmap, 0, 0);
				}
				m_lastFrame = frameCount-1;
			}
			g.Flush();
			return m_backBuffer;
		}

		/// <summary>
		/// Decodes the stored image for the frame. If a previous frame is cached, DrawBackground is
		/// given both frames' offsets to fill the new bitmap from the old one, and the old bitmap
		/// is then disposed. The caller must store the result in m_lastBitmap.
		/// </summary>
		private Bitmap		GetFrameAt(int frame)
		{
			int oid			= m_bitmapOIDs[frame];
			byte[] data		= m_transaction.Read(oid);
			MemoryStream s	= new MemoryStream(data);
			Bitmap bmp		= new Bitmap(s);

			if(m_lastBitmap != null)
			{
				//draw out entire frame to memory buffer not only the modifications
				ImageDrawing.DrawBackground(m_lastBitmap, bmp, m_bitmapOffsets[m_lastFrame], m_bitmapOffsets[frame]);
				m_lastBitmap.Dispose();
				m_lastBitmap = null;
			}
			return bmp;
		}

		/// <summary>
		/// Must run before RenderBitmap or FrameCount, because the arrays are only filled here.
		/// </summary>
		public void			Start()
		{
			ReadContent();
			m_startTime = Environment.TickCount;
		}

		/// <summary>
		/// After this call the next RenderBitmap creates a new back buffer, and its first frame is
		/// decoded without a previous frame to build on.
		/// </summary>
		public void			FreeBitmapMemory()
		{
			if(m_lastBitmap != null)
			{
				m_lastBitmap.Dispose();
				m_lastBitmap = null;
			}
			if(m_backBuffer != null)
			{
				m_backBuffer.Dispose();
				m_backBuffer = null;
			}
		}

		public bool										ShowCursor
		{
			get { return m_showCursor;	}
			set { m_showCursor = value; }
		}

		public void										Delete()
		{
			// Removes each frame's stored bitmap from the transaction and then drops the cached
			// bitmaps.
			foreach(int oid in m_bitmapOIDs)
				m_transaction.Delete(oid);

			FreeBitmapMemory();
		}

	}
}

/*
 * Holds a tutorial's title and ordered slides, each with text and an animation object id where -1
 * means none, and stores them as one XML blob through an object database transaction. SaveToOdb
 * writes a Tutorial element containing a Title and one Slide element per slide. ReadFromOdb parses
 * that layout and appends the slides to the current list. DeleteFromOdb removes each slide's
 * animation data before the tutorial's own object.
 */
using System;
using System.Collections;
using System.Xml;
using System.Text;
using System.IO;

namespace Documentation
{
	/// <summary>
	/// Summary description for Tutorial.
	/// </summary>
	public class Tutorial
	{
		public class Slide
		{
			string m_text = "";
			int m_animationOID = -1;

			public string Text
			{
				get { return m_text; }
				set { m_text = value; }
			}

			public int AnimationOID
			{
				get { return m_animationOID; }
				set { m_animationOID = value; }
			}
		}

		string m_title = "";
		ArrayList m_slides = new ArrayList();

		public string Title
		{
			get { return m_title; }
			set { m_title = value; }
		}
		public int SlideCount { get { return m_slides.Count; } }

		public void AddSlide(Slide slide)
		{
			m_slides.Add(slide);
		}
		
		public void InsertSlide(int index, Slide slide)
		{
			m_slides.Insert(index, slide);
		}

		/// <summary>
		/// An index past the end returns null rather than throwing; a negative index still throws
		/// from the list.
		/// </summary>
		public Slide SlideAt(int index)
		{
			if (index > (m_slides.Count - 1))
				return null;

			return (Slide)m_slides[index];
		}

		public void RemoveAt(int index)
		{
			m_slides.RemoveAt(index);
		}
	
		public void SaveToOdb(int id, OdbLib.Transaction transaction)
		{
			// The XML is built in memory as UTF-8, and the bytes are written under the given id
			// through the transaction.
			MemoryStream ms = new MemoryStream();
			XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8);

			xtw.WriteStartElement("Tutorial");

			xtw.WriteStartElement("Title");
			xtw.WriteString(m_title);
			xtw.WriteFullEndElement();

			foreach (Slide slide in m_slides)
			{
				xtw.WriteStartElement("Slide");
				xtw.WriteStartElement("Text");
				// Whitespace-only text is saved as an empty element, written in full so that
				// ReadFromOdb finds its end tag.
				if (slide.Text.Trim() != "")
					xtw.WriteString(slide.Text);
				xtw.WriteFullEndElement();
				xtw.WriteStartElement("Animation");
				xtw.WriteString(slide.AnimationOID.ToString());
				xtw.WriteEndElement();
				xtw.WriteEndElement();
			}

			xtw.WriteEndElement();
			// Flush is needed before ToArray so the writer's buffered output reaches the stream.
			xtw.Flush();

			byte[] buffer = ms.ToArray();
			transaction.Write(id, buffer);
			xtw.Close();
		}

		public void ReadFromOdb(int id, OdbLib.Transaction transaction)
		{
			byte[] buffer = transaction.Read(id);
			MemoryStream ms = new MemoryStream(buffer);
			XmlTextReader xtr = new XmlTextReader(ms);
			// External resources are not resolved while reading.
			xtr.XmlResolver = null;

			xtr.ReadStartElement("Tutorial");
			
			// Unknown elements at either level are skipped by reading their text, so their content
			// is discarded.
			while (xtr.IsStartElement())
			{
				string startName = xtr.Name;
				xtr.ReadStartElement();

				if (startName == "Title")
					m_title = xtr.ReadString();
				else if (startName == "Slide")
				{
					Slide slide = new Slide();

					while(xtr.IsStartElement())
					{
						string name = xtr.Name;
						xtr.ReadStartElement();

						if (name == "Text")
							slide.Text = xtr.ReadString();
						else if (name == "Animation")
							slide.AnimationOID = int.Parse(xtr.ReadString());
						else
							xtr.ReadString();

						xtr.ReadEndElement();
					}

					// Slide text of exactly "-1" is read as empty.
					if (slide.Text == "-1")
						slide.Text = "";

					// Slides are appended, so reading into a tutorial that already has slides
					// keeps those ahead of the loaded ones.
					AddSlide(slide);
				}
				else
					xtr.ReadString();

				xtr.ReadEndElement();
			}

			xtr.ReadEndElement();
			xtr.Close();
		}

		public void DeleteFromOdb(int id, OdbLib.Transaction transaction)
		{
			// Each animation's video content is deleted through UserVideo before the animation
			// object itself, and the tutorial object is deleted last.
			foreach (Slide slide in m_slides)
				if (slide.AnimationOID != -1)
				{
					UserVideo uv = new UserVideo(transaction);
					uv.ContentOID = slide.AnimationOID;
					uv.Start();
					uv.Delete();
					transaction.Delete(slide.AnimationOID);
				}

			transaction.Delete(id);
		}
	}
}

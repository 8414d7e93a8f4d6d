/*
 * Builds a stand-alone figure document for a speech bubble from the typed text and the chosen
 * font. Accept refuses blank text. Otherwise CreateBubble measures the text, sizes an ellipse
 * around it and adds four elements in this order: filled ellipse, tail, border, then centred text.
 * The caller reads the result from Doc after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Asks the text of a speech bubble and makes a figure of it: a white ellipse around the
	/// text with a tail pointing down left, a black border and the text in the middle.
	/// </summary>
	public class SpeechBubbleForm : OkCancelForm
	{
		private TextBox m_text = new TextBox();
		private Button m_fontButton = new Button();
		/// <summary>
		/// The starting font, kept until the font dialog returns OK.
		/// </summary>
		private Font m_font = new Font("Verdana", 14);
		private QuarinoDocument m_doc;

		public SpeechBubbleForm()
		{
			Text = "Speech Bubble";
			m_text.Multiline = true;
			m_text.AcceptsReturn = true;
			m_text.Height = 80;
			m_text.Text = "Hello!";
			AddRow(null, m_text);
			m_fontButton.Text = "Font...";
			m_fontButton.Click += new EventHandler(m_fontButton_Click);
			AddRow("", m_fontButton);
			// With no accept button, Enter adds a line in the multiline box instead of confirming
			// the form.
			AcceptButton = null;
		}

		/// <summary>
		/// The bubble figure, made when OK is pressed.
		/// </summary>
		public QuarinoDocument Doc
		{
			get { return m_doc; }
		}

		protected override bool Accept()
		{
			// Text made only of whitespace counts as empty, and Doc is left as it was.
			if (m_text.Text.Trim() == "")
				return false;
			m_doc = CreateBubble(m_text.Text, m_font);
			return true;
		}

		private static QuarinoDocument CreateBubble(string text, Font font)
		{
			QuarinoDocument doc = new QuarinoDocument(new QuarinoTimeServer(), null, null);
			Size size = TextRenderer.MeasureText(text, font);
			// The bubble is made larger than the text. For example, text measuring 100x20 gives w
			// = 170 and h = 52, so the bounds are (-85, -26, 170, 52), centred on the origin.
			float w = size.Width * 1.5f + 20;
			float h = size.Height * 1.6f + 20;
			RectangleF bounds = new RectangleF(-w / 2, -h / 2, w, h);

			EllipseElement bubble = new EllipseElement();
			bubble.Rectangle = bounds;
			bubble.Brush = new QuarinoSolidBrush(Color.White);
			Add(doc, bubble, "bubble");

			PolygonElement tail = new PolygonElement();
			// The ellipse's bottom is at 0.5h, so the first two points (0.35h and 0.45h) lie
			// inside it and the tip at 0.8h hangs below. With w = 170 and h = 52 the points are
			// (-34, 18.2), (-8.5, 23.4) and (-59.5, 41.6).
			tail.Points = new PointCollection(new PointF[] {
				new PointF(-w * 0.2f, h * 0.35f), new PointF(-w * 0.05f, h * 0.45f), new PointF(-w * 0.35f, h * 0.8f) });
			tail.Brush = new QuarinoSolidBrush(Color.White);
			Add(doc, tail, "tail");

			EllipseBorderElement border = new EllipseBorderElement();
			border.Rectangle = bounds;
			border.Pen = new Pen(Color.Black, 2);
			Add(doc, border, "border");

			TextElement label = new TextElement();
			label.Text = text;
			label.Font = font;
			label.Brush = new QuarinoSolidBrush(Color.Black);
			label.Rectangle = bounds;
			label.Alignment = StringAlignment.Center;
			label.VerticalAlignment = StringAlignment.Center;
			Add(doc, label, "text");
			return doc;
		}

		private static void Add(QuarinoDocument doc, IVariable element, string name)
		{
			// Each element is named from its base name by the calculator, registered, and then
			// given its standard draw operation at the end of the draw order.
			element.Name = doc.Calculator.GenerateNewName(name);
			doc.Calculator.AddNew(element);
			doc.DrawOrderManager.AddChild(DrawOrderManager.GetStandardDrawOperation(element));
		}

		private void m_fontButton_Click(object sender, EventArgs e)
		{
			FontDialog dialog = new FontDialog();
			// The dialog opens on the current font, and Cancel keeps that font.
			dialog.Font = m_font;
			if (dialog.ShowDialog() == DialogResult.OK)
				m_font = dialog.Font;
		}
	}
}

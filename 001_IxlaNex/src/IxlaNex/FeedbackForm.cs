/*
 * Dialog for a minimum and maximum angle that, on Load, looks up the named matrices in the
 * document's calculator and shows the present rotation. Doc, Matrix and, if wanted, Relative must
 * be set before it is shown, because the lookup runs only on Load; P1 and P2 are only held for the
 * caller.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Asks the smallest and largest rotation, in degrees, that a feedback matrix may take, and
	/// shows the matrix's present rotation (relative to the relative matrix, if one is given).
	/// </summary>
	public class FeedbackForm : OkCancelForm
	{
		private QuarinoDocument m_doc;
		private string m_matrix;
		private string m_relative;
		private string m_p1;
		private string m_p2;
		private Label m_currentLabel = new Label();
		private NumericUpDown m_min = Numeric(-3600, 3600, -180, 1);
		private NumericUpDown m_max = Numeric(-3600, 3600, 180, 1);

		public FeedbackForm()
		{
			Text = "Feedback";
			m_currentLabel.Width = 200;
			AddRow("Present Angle", m_currentLabel);
			AddRow("Min Angle", m_min);
			AddRow("Max Angle", m_max);
			Load += new EventHandler(FeedbackForm_Load);
		}

		protected override bool Accept()
		{
			// Equal bounds pass, for example 30 and 30; a minimum above the maximum is refused.
			return m_min.Value <= m_max.Value;
		}

		private void FeedbackForm_Load(object sender, EventArgs e)
		{
			MatrixElement matrix = m_doc == null || m_matrix == null ? null : m_doc.Calculator[m_matrix] as MatrixElement;
			MatrixElement relative = m_doc == null || m_relative == null ? null : m_doc.Calculator[m_relative] as MatrixElement;
			// Without a document, without a matrix name, or without a MatrixElement under that
			// name, the label keeps its text.
			if (matrix == null)
				return;
			// For example, rotations 90 and 30 show 60; the text has at most one decimal and uses
			// a dot whatever the culture.
			float angle = matrix.Rotate - (relative == null ? 0 : relative.Rotate);
			m_currentLabel.Text = angle.ToString("0.#", CultureInfo.InvariantCulture);
		}

		public QuarinoDocument Doc { get { return m_doc; } set { m_doc = value; } }
		public string Matrix { get { return m_matrix; } set { m_matrix = value; } }
		public string Relative { get { return m_relative; } set { m_relative = value; } }
		public string P1 { get { return m_p1; } set { m_p1 = value; } }
		public string P2 { get { return m_p2; } set { m_p2 = value; } }

		public float Min
		{
			get { return (float)m_min.Value; }
			set { m_min.Value = (decimal)value; }
		}

		public float Max
		{
			get { return (float)m_max.Value; }
			set { m_max.Value = (decimal)value; }
		}
	}
}

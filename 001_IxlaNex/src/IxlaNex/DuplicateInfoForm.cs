/*
 * A dialog that collects a name for the copy of a figure and five flags for what to copy along.
 * The caller sets StickmanDocument before Figure, so the suggested name is made free in that
 * document and Accept can check it, and reads NewName and the Duplicate flags after OK. Accept
 * keeps the dialog open on an empty name or one an existing figure has.
 */
using System;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Asks the name of the copy of a figure and which of its key frames to copy along.
	/// </summary>
	public class DuplicateInfoForm : OkCancelForm
	{
		private StickmanDocument m_doc;
		private string m_figure;
		private TextBox m_name = new TextBox();
		/// <summary>
		/// Every box starts checked, so by default everything is copied.
		/// </summary>
		private CheckBox m_matrix = Check("Matrix key frames");
		private CheckBox m_controlPoints = Check("Control point key frames");
		private CheckBox m_switches = Check("Switch key frames");
		private CheckBox m_elements = Check("Element key frames");
		private CheckBox m_drawings = Check("Drawings");

		public DuplicateInfoForm()
		{
			Text = "Duplicate Figure";
			m_name.Width = 200;
			AddRow("New Name", m_name);
			foreach (CheckBox box in new CheckBox[] { m_matrix, m_controlPoints, m_switches, m_elements, m_drawings })
				AddRow(null, box);
		}

		private static CheckBox Check(string text)
		{
			CheckBox box = new CheckBox();
			box.Text = text;
			box.Checked = true;
			return box;
		}

		/// <summary>
		/// The name must be new among the document's figures.
		/// </summary>
		protected override bool Accept()
		{
			string name = NewName;
			// NewName is trimmed, so a name of only spaces counts as empty; without a document
			// only emptiness is checked.
			if (name == "" || (m_doc != null && m_doc.GetFigure(name) != null))
			{
				MessageBox.Show("Please type a name that no other figure has.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			return true;
		}

		public StickmanDocument StickmanDocument
		{
			get { return m_doc; }
			set { m_doc = value; }
		}

		/// <summary>
		/// Setting it suggests a free name made from the figure's name.
		/// </summary>
		public string Figure
		{
			get { return m_figure; }
			set
			{
				m_figure = value;
				// Without a document the figure's own name is proposed as it is, and Accept then
				// lets it through since there is no document to check it against.
				m_name.Text = m_doc == null ? value : m_doc.GenerateStickmanName(value);
			}
		}

		public string NewName
		{
			// Trimming keeps surrounding spaces from making a different name or from passing the
			// emptiness check.
			get { return m_name.Text.Trim(); }
			set { m_name.Text = value; }
		}

		public bool DuplicateMatrix { get { return m_matrix.Checked; } set { m_matrix.Checked = value; } }
		public bool DuplicateControlPoints { get { return m_controlPoints.Checked; } set { m_controlPoints.Checked = value; } }
		public bool DuplicateSwitches { get { return m_switches.Checked; } set { m_switches.Checked = value; } }
		public bool DuplicateElements { get { return m_elements.Checked; } set { m_elements.Checked = value; } }
		public bool DuplicateDrawings { get { return m_drawings.Checked; } set { m_drawings.Checked = value; } }
	}
}

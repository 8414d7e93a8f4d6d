using System;
using System.Drawing;
using System.Windows.Forms;
using OdbLib;

namespace Documentation
{
	/// <summary>
	/// Edits a tutorial: its title and its slides' texts. Slides can be added and removed; a removed
	/// slide's recorded animation is deleted in the given transaction, which the caller commits on
	/// OK and rolls back otherwise.
	/// </summary>
	public class TutorialForm : Form
	{
		private Tutorial m_tutorial = new Tutorial();
		private Transaction m_transaction;
		private TextBox m_titleTextBox;
		private ListBox m_slideListBox;
		private TextBox m_slideTextBox;
		private Button m_addSlideButton;
		private Button m_removeSlideButton;
		private Button m_okButton;
		private Button m_cancelButton;

		public TutorialForm()
		{
			Text = "Tutorial";
			ClientSize = new Size(480, 360);
			StartPosition = FormStartPosition.CenterParent;

			Label titleLabel = new Label();
			titleLabel.Text = "Title";
			titleLabel.SetBounds(12, 15, 60, 20);
			m_titleTextBox = new TextBox();
			m_titleTextBox.SetBounds(80, 12, 388, 20);
			m_slideListBox = new ListBox();
			m_slideListBox.SetBounds(12, 44, 150, 260);
			m_slideListBox.SelectedIndexChanged += new EventHandler(m_slideListBox_SelectedIndexChanged);
			m_slideTextBox = new TextBox();
			m_slideTextBox.Multiline = true;
			m_slideTextBox.SetBounds(170, 44, 298, 260);
			m_slideTextBox.TextChanged += new EventHandler(m_slideTextBox_TextChanged);
			m_addSlideButton = new Button();
			m_addSlideButton.Text = "Add Slide";
			m_addSlideButton.SetBounds(12, 316, 72, 24);
			m_addSlideButton.Click += new EventHandler(m_addSlideButton_Click);
			m_removeSlideButton = new Button();
			m_removeSlideButton.Text = "Remove";
			m_removeSlideButton.SetBounds(90, 316, 72, 24);
			m_removeSlideButton.Click += new EventHandler(m_removeSlideButton_Click);
			m_okButton = new Button();
			m_okButton.Text = "OK";
			m_okButton.SetBounds(312, 316, 75, 24);
			m_okButton.Click += new EventHandler(m_okButton_Click);
			m_cancelButton = new Button();
			m_cancelButton.Text = "Cancel";
			m_cancelButton.SetBounds(393, 316, 75, 24);
			m_cancelButton.DialogResult = DialogResult.Cancel;
			AcceptButton = m_okButton;
			CancelButton = m_cancelButton;
			Controls.AddRange(new Control[] { titleLabel, m_titleTextBox, m_slideListBox, m_slideTextBox,
				m_addSlideButton, m_removeSlideButton, m_okButton, m_cancelButton });
		}

		public Transaction Transaction
		{
			get { return m_transaction; }
			set { m_transaction = value; }
		}

		/// <summary>
		/// The tutorial edited in place; a new form edits a new, empty tutorial.
		/// </summary>
		public Tutorial Tutorial
		{
			get { return m_tutorial; }
			set
			{
				m_tutorial = value;
				m_titleTextBox.Text = m_tutorial.Title;
				RefreshSlides();
			}
		}

		private void RefreshSlides()
		{
			m_slideListBox.Items.Clear();
			for (int i = 0; i < m_tutorial.SlideCount; i++)
				m_slideListBox.Items.Add("Slide " + (i + 1));
			m_slideTextBox.Enabled = false;
			m_slideTextBox.Text = "";
		}

		private void m_slideListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			Tutorial.Slide slide = m_tutorial.SlideAt(Math.Max(m_slideListBox.SelectedIndex, 0));
			m_slideTextBox.Enabled = m_slideListBox.SelectedIndex != -1 && slide != null;
			m_slideTextBox.Text = m_slideTextBox.Enabled ? slide.Text : "";
		}

		private void m_slideTextBox_TextChanged(object sender, EventArgs e)
		{
			if (m_slideTextBox.Enabled && m_slideListBox.SelectedIndex != -1)
				m_tutorial.SlideAt(m_slideListBox.SelectedIndex).Text = m_slideTextBox.Text;
		}

		private void m_addSlideButton_Click(object sender, EventArgs e)
		{
			m_tutorial.AddSlide(new Tutorial.Slide());
			RefreshSlides();
			m_slideListBox.SelectedIndex = m_tutorial.SlideCount - 1;
		}

		/// <summary>
		/// The slide's animation, if it has one, is deleted the way Tutorial.DeleteFromOdb does.
		/// </summary>
		private void m_removeSlideButton_Click(object sender, EventArgs e)
		{
			int index = m_slideListBox.SelectedIndex;
			if (index == -1)
				return;
			Tutorial.Slide slide = m_tutorial.SlideAt(index);
			if (slide.AnimationOID != -1 && m_transaction != null)
			{
				UserVideo video = new UserVideo(m_transaction);
				video.ContentOID = slide.AnimationOID;
				video.Start();
				video.Delete();
				m_transaction.Delete(slide.AnimationOID);
			}
			m_tutorial.RemoveAt(index);
			RefreshSlides();
		}

		private void m_okButton_Click(object sender, EventArgs e)
		{
			m_tutorial.Title = m_titleTextBox.Text;
			DialogResult = DialogResult.OK;
		}
	}
}

/*
 * Lists the camera names of the app's document in sorted order, with a caption above and New and
 * Delete buttons below. The buttons only raise NewCamera or DeleteCamera, and RefreshData rebuilds
 * the list from the document. The m_refreshing flag blocks SelectedCameraChanged while the list is
 * rebuilt or the selection is set from code, so the event reports only user picks. Rows are
 * owner-drawn with a swatch coloured from each camera's CameraFrameManager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxlaNex
{
	/// <summary>
	/// Caption, list of the document's cameras and New and Delete buttons. It only raises events;
	/// the app adds and deletes the cameras.
	/// </summary>
	public class CameraControl : UserControl
	{
		public delegate void NewCameraEventHandler(object sender, EventArgs evt);
		public delegate void DeleteCameraEventHandler(object sender, EventArgs evt);
		public delegate void SelectedCameraChangedEventHandler(object sender, EventArgs evt);
		public event NewCameraEventHandler NewCamera;
		public event DeleteCameraEventHandler DeleteCamera;
		public event SelectedCameraChangedEventHandler SelectedCameraChanged;

		private Label cameraesLabel;
		private ListBox cameraesListBox;
		private Panel buttonPanel;
		private Button newButton;
		private Button deleteButton;
		private IStickman m_app;
		/// <summary>
		/// While this is true, SelectedIndexChanged still updates the Delete button but does not
		/// raise SelectedCameraChanged.
		/// </summary>
		private bool m_refreshing = false;

		public CameraControl()
		{
			cameraesLabel = new Label();
			cameraesLabel.Dock = DockStyle.Top;
			cameraesLabel.Height = 16;
			cameraesLabel.BackColor = Color.Black;
			cameraesLabel.ForeColor = Color.White;
			cameraesLabel.BorderStyle = BorderStyle.Fixed3D;
			cameraesLabel.TextAlign = ContentAlignment.TopCenter;
			cameraesLabel.Font = new Font("Verdana", 8.25F, FontStyle.Bold);

			cameraesListBox = new ListBox();
			cameraesListBox.Dock = DockStyle.Fill;
			cameraesListBox.IntegralHeight = false;
			// OwnerDrawFixed hands each row to cameraesListBox_DrawItem, which adds the colour
			// swatch.
			cameraesListBox.DrawMode = DrawMode.OwnerDrawFixed;
			cameraesListBox.DrawItem += new DrawItemEventHandler(cameraesListBox_DrawItem);
			cameraesListBox.SelectedIndexChanged += new EventHandler(cameraesListBox_SelectedIndexChanged);

			newButton = new Button();
			newButton.FlatStyle = FlatStyle.Flat;
			newButton.Dock = DockStyle.Left;
			newButton.Width = 80;
			newButton.Click += new EventHandler(newButton_Click);

			deleteButton = new Button();
			deleteButton.FlatStyle = FlatStyle.Flat;
			deleteButton.Dock = DockStyle.Fill;
			deleteButton.Click += new EventHandler(deleteButton_Click);

			buttonPanel = new Panel();
			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Height = 23;
			// Delete is added before New, so New is laid out first and takes 80 pixels at the
			// left, and Delete fills the rest.
			buttonPanel.Controls.Add(deleteButton);
			buttonPanel.Controls.Add(newButton);

			// The Fill list is added first, so it is laid out last and gets the space between the
			// caption and the button panel.
			this.Controls.Add(cameraesListBox);
			this.Controls.Add(buttonPanel);
			this.Controls.Add(cameraesLabel);
			CameraesText = "Cameraes";
			NewText = "New";
			DeleteText = "Delete";
		}

		[Browsable(false)]
		public IStickman App
		{
			get { return m_app; }
			set { m_app = value; }
		}

		public string CameraesText
		{
			get { return cameraesLabel.Text; }
			set { cameraesLabel.Text = value; }
		}

		public string NewText
		{
			get { return newButton.Text; }
			set { newButton.Text = value; }
		}

		public string DeleteText
		{
			get { return deleteButton.Text; }
			set { deleteButton.Text = value; }
		}

		/// <summary>
		/// Name of the selected camera, or null. Setting it does not raise SelectedCameraChanged.
		/// </summary>
		public string SelectedCamera
		{
			get { return (string)cameraesListBox.SelectedItem; }
			set
			{
				// IndexOf returns -1 for a name not in the list, so an unknown name, like null,
				// clears the selection.
				m_refreshing = true;
				int index = value == null ? -1 : cameraesListBox.Items.IndexOf(value);
				cameraesListBox.SelectedIndex = index;
				m_refreshing = false;
				// The handler is muted by the flag, so Delete is enabled here as well.
				deleteButton.Enabled = index >= 0;
			}
		}

		/// <summary>
		/// Lists the cameras of the app's document. The selection is kept while its camera exists,
		/// else the first camera is selected.
		/// </summary>
		public void RefreshData()
		{
			// The selection is read before Clear, which would otherwise drop it.
			string selected = SelectedCamera;
			m_refreshing = true;
			cameraesListBox.BeginUpdate();
			cameraesListBox.Items.Clear();
			if (m_app != null && m_app.StickmanDocument != null)
			{
				string[] cameraes = m_app.StickmanDocument.GetCameraes();
				Array.Sort(cameraes);
				cameraesListBox.Items.AddRange(cameraes);
			}
			cameraesListBox.EndUpdate();
			m_refreshing = false;
			// These assignments go through the SelectedCamera setter, which raises no event. When
			// the old camera is gone and the first one is picked, listeners are not told.
			if (selected != null && cameraesListBox.Items.Contains(selected))
				SelectedCamera = selected;
			else if (cameraesListBox.Items.Count > 0)
				SelectedCamera = (string)cameraesListBox.Items[0];
			else
				SelectedCamera = null;
		}

		private void cameraesListBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			// Index is -1 when there is nothing to draw, for example in an empty list, so only the
			// background is painted.
			if (e.Index < 0)
				return;
			string name = (string)cameraesListBox.Items[e.Index];
			// A swatch in the camera's color goes before its name.
			Color color = Color.Blue;
			// Blue is kept when there is no document or no camera manager for this name.
			if (m_app != null && m_app.StickmanDocument != null)
			{
				CameraFrameManager manager = m_app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.CAMERA, name, false) as CameraFrameManager;
				if (manager != null)
					color = manager.Color;
			}
			// The swatch is a square inset 2 pixels. A row 13 pixels high gives a 9 by 9 box, and
			// the text starts 15 pixels from the row's left edge.
			Rectangle swatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, e.Bounds.Height - 4, e.Bounds.Height - 4);
			using (Brush brush = new SolidBrush(color))
				e.Graphics.FillRectangle(brush, swatch);
			using (Brush textBrush = new SolidBrush(e.ForeColor))
				e.Graphics.DrawString(name, e.Font, textBrush, swatch.Right + 4, e.Bounds.Y);
			e.DrawFocusRectangle();
		}

		private void cameraesListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			deleteButton.Enabled = cameraesListBox.SelectedIndex >= 0;
			if (!m_refreshing && SelectedCameraChanged != null)
				SelectedCameraChanged(this, new EventArgs());
		}

		private void newButton_Click(object sender, EventArgs e)
		{
			if (NewCamera != null)
				NewCamera(this, new EventArgs());
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			// The null check keeps the event from firing when nothing is selected.
			if (SelectedCamera != null && DeleteCamera != null)
				DeleteCamera(this, new EventArgs());
		}
	}
}

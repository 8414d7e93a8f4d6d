/*
 * Runs a Windows Forms editor that stores keyboard-bound poses of a set of control points. On load
 * it builds a working QuarinoDocument from the document it was given. The PointControl list picks
 * a control point path, and RefreshTool then starts either a ControlPointsTool on that collection
 * or a CameraTool. Add, Update and Delete read the tool's current point positions and write them
 * to the working document's KeyControlManager under the path and the typed key. After each change
 * RefreshButtonEnable, RefreshTool and keyboardControl.RefreshData resync the buttons, the tool
 * and the key display.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using RefreshLib;
using IxlaNex;

namespace IxlaNex
{
	public class KeyControlForm : System.Windows.Forms.Form, IBaseApp
	{
		internal System.Windows.Forms.PictureBox renderBox;
		private KeyboardControl keyboardControl;
		internal System.Windows.Forms.Button addButton;
		private System.Windows.Forms.TextBox keyTextBox;
		internal System.Windows.Forms.Button updateButton;
		internal System.Windows.Forms.Button deleteButton;
		private PointControl pointControl;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		internal System.Windows.Forms.ErrorProvider errorProvider;

		#region private member data

		/// <summary>
		/// Camera transform that CameraTool edits and renderBox_Paint applies to the back buffer.
		/// </summary>
		private MatrixElement m_cam = new MatrixElement();
		/// <summary>
		/// True while renderBox_Paint runs, so a tool's RequestDrawing during m_toolManager.Draw
		/// does not call renderBox.Refresh again.
		/// </summary>
		private bool m_isPainting = false;

		private STICKMAN_TOOL_TYPE m_toolType = STICKMAN_TOOL_TYPE.CONTROL_POINTS;

		/// <summary>
		/// Path of the selected control point collection; null means no collection is chosen, which
		/// stops the tool and disables editing.
		/// </summary>
		private string m_controlPointPath;
		#endregion
		/// <summary>
		/// Document passed in by the caller; m_current is a separate working document built from it
		/// in Load, and key poses are stored in m_current.
		/// </summary>
		private QuarinoDocument m_doc;
		private QuarinoDocument m_current;

		private ControlPointsTool m_controlPointsTool;

		private ToolManager m_toolManager;

		/// <summary>
		/// Held in a field so the same delegate can be detached from the previous ControlPointsTool
		/// when RefreshTool replaces it.
		/// </summary>
		private ControlPointsTool.SelectedPoseEventHandler m_controlPointsTool_SelectedPoseHandler;

		private Button cameraButton;
		private Label infoLabel;

		internal Label keyLabel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Fixed 720x576 canvas, created on the first paint and reused after that; its centre (360,
		/// 288) matches the translate in renderBox_Paint and the camera offset set in Load.
		/// </summary>
		private Bitmap m_backBuffer;

		public KeyControlForm()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			m_toolManager = new ToolManager(this, false);

			this.Closing += new System.ComponentModel.CancelEventHandler(KeyControlForm_Closing);

			addButton.Click += new EventHandler(addButton_Click);
			deleteButton.Click += new EventHandler(deleteButton_Click);

			m_toolManager.RequestDrawing += new RequestDrawingEventHandler(m_toolManager_RequestDrawing);

			renderBox.Paint += new PaintEventHandler(renderBox_Paint);
			updateButton.Click += new EventHandler(updateButton_Click);

			m_controlPointsTool_SelectedPoseHandler = new ControlPointsTool.SelectedPoseEventHandler(m_controlPointsTool_SelectedPose);
		}

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(KeyControlForm));
            this.addButton = new System.Windows.Forms.Button();
            this.updateButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.renderBox = new System.Windows.Forms.PictureBox();
            this.keyLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider();
            this.keyboardControl = new IxlaNex.KeyboardControl();
            this.keyTextBox = new System.Windows.Forms.TextBox();
            this.infoLabel = new System.Windows.Forms.Label();
            this.pointControl = new IxlaNex.PointControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cameraButton = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // addButton
            // 
            this.addButton.BackColor = System.Drawing.SystemColors.Control;
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.addButton.Location = new System.Drawing.Point(8, 120);
            this.addButton.Name = "addButton";
            this.addButton.TabIndex = 1;
            this.addButton.Text = "Add";
            // 
            // updateButton
            // 
            this.updateButton.BackColor = System.Drawing.SystemColors.Control;
            this.updateButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.updateButton.Location = new System.Drawing.Point(88, 120);
            this.updateButton.Name = "updateButton";
            this.updateButton.TabIndex = 2;
            this.updateButton.Text = "Update";
            // 
            // deleteButton
            // 
            this.deleteButton.BackColor = System.Drawing.SystemColors.Control;
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.deleteButton.Location = new System.Drawing.Point(176, 120);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.TabIndex = 3;
            this.deleteButton.Text = "Delete";
            // 
            // renderBox
            // 
            this.renderBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.renderBox.BackColor = System.Drawing.Color.White;
            this.renderBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.renderBox.Location = new System.Drawing.Point(8, 8);
            this.renderBox.Name = "renderBox";
            this.renderBox.Size = new System.Drawing.Size(560, 502);
            this.renderBox.TabIndex = 4;
            this.renderBox.TabStop = false;
            // 
            // keyLabel
            // 
            this.keyLabel.Location = new System.Drawing.Point(8, 8);
            this.keyLabel.Name = "keyLabel";
            this.keyLabel.Size = new System.Drawing.Size(56, 23);
            this.keyLabel.TabIndex = 14;
            this.keyLabel.Text = "Key";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // keyboardControl
            // 
            this.keyboardControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.keyboardControl.KeyControlManager = null;
            this.keyboardControl.Location = new System.Drawing.Point(8, 40);
            this.keyboardControl.Name = "keyboardControl";
            this.keyboardControl.Path = null;
            this.keyboardControl.Size = new System.Drawing.Size(240, 72);
            this.keyboardControl.TabIndex = 8;
            this.keyboardControl.KeyPoseSelected += new IxlaNex.KeyboardControl.KeyPoseEventHandler(this.keyboardControl_KeyPoseSelected);
            // 
            // keyTextBox
            // 
            this.keyTextBox.Location = new System.Drawing.Point(72, 8);
            this.keyTextBox.Name = "keyTextBox";
            this.keyTextBox.Size = new System.Drawing.Size(96, 21);
            this.keyTextBox.TabIndex = 10;
            this.keyTextBox.Text = "G";
            // 
            // infoLabel
            // 
            this.infoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.infoLabel.Location = new System.Drawing.Point(8, 152);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(248, 48);
            this.infoLabel.TabIndex = 15;
            // 
            // pointControl
            // 
            this.pointControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.pointControl.ControlPoints = null;
            this.pointControl.ControlPointsText = "Control Points";
            this.pointControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.pointControl.LabelText = "Control Points";
            this.pointControl.Location = new System.Drawing.Point(8, 208);
            this.pointControl.Name = "pointControl";
            this.pointControl.Path = null;
            this.pointControl.Size = new System.Drawing.Size(248, 232);
            this.pointControl.TabIndex = 12;
            this.pointControl.SelectedControlPointCollectionChanged += new IxlaNex.PointControl.SelectedControlPointCollectionChangedEventHandler(this.pointControl_SelectedControlPointCollectionChanged);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(256, 0);
            this.splitter1.MinSize = 256;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(8, 518);
            this.splitter1.TabIndex = 13;
            this.splitter1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cameraButton);
            this.panel1.Controls.Add(this.keyboardControl);
            this.panel1.Controls.Add(this.keyLabel);
            this.panel1.Controls.Add(this.pointControl);
            this.panel1.Controls.Add(this.infoLabel);
            this.panel1.Controls.Add(this.keyTextBox);
            this.panel1.Controls.Add(this.deleteButton);
            this.panel1.Controls.Add(this.updateButton);
            this.panel1.Controls.Add(this.addButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(256, 518);
            this.panel1.TabIndex = 14;
            // 
            // cameraButton
            // 
            this.cameraButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cameraButton.BackColor = System.Drawing.SystemColors.Control;
            this.cameraButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cameraButton.Image = ((System.Drawing.Image)(resources.GetObject("cameraButton.Image")));
            this.cameraButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cameraButton.Location = new System.Drawing.Point(8, 448);
            this.cameraButton.Name = "cameraButton";
            this.cameraButton.Size = new System.Drawing.Size(248, 64);
            this.cameraButton.TabIndex = 13;
            this.cameraButton.Text = "Camera Tool";
            this.cameraButton.Click += new System.EventHandler(this.cameraButton_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.renderBox);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(256, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(576, 518);
            this.panel2.TabIndex = 15;
            // 
            // KeyControlForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(832, 518);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "KeyControlForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Keyboard Control";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyControlForm_KeyDown);
            this.Resize += new System.EventHandler(this.KeyControlForm_Resize);
            this.Load += new System.EventHandler(this.KeyControlForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        #endregion
        }


		#region Methods
		/// <summary>
		/// Doc
		/// </summary>
		public QuarinoDocument Doc
		{
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;
			}
		}

		public string ControlPointPath
		{
			get
			{
				return m_controlPointPath;
			}
			set
			{
				m_controlPointPath = value;
			}
		}

		/// <summary>
		/// Reads m_current, which exists only after KeyControlForm_Load has run.
		/// </summary>
		public KeyControlManager SelectedKeyControlManager
		{
			get
			{
				return m_current.KeyControlManager;
			}
		}
		#endregion

		private void KeyControlForm_Load(object sender, System.EventArgs e)
		{
			
			// Set localized text
			this.Text = Language.Stickman.KEYBOARD_CONTROL;

			cameraButton.Text = Language.Stickman.CAMERA_TOOL;
			keyLabel.Text = Language.Quarino.KEY;
			infoLabel.Text = Language.Quarino.TYPE_THE_KEYBOARD;

			// The tool manager needs its control before RefreshTool starts a tool below.
			m_toolManager.Control = renderBox;

			// Working document with its own time server, drawing into renderBox, with m_doc passed
			// as its source; RunExpressions lets expressions run while poses are previewed.
			m_current = new QuarinoDocument(new QuarinoTimeServer(), renderBox, m_doc);
			m_current.RunExpressions = true;
			keyboardControl.KeyControlManager = m_current.KeyControlManager;
			keyboardControl.Path = m_controlPointPath;

			// The point list is built from the caller's document, while the tool in RefreshTool
			// reads collections from m_current.
			pointControl.ControlPoints = ControlPointCollection.FromDocument(m_doc);
			pointControl.RefreshData();
			pointControl.Path = m_controlPointPath;

			// Half of the 720x576 back buffer, so the camera starts centred.
			m_cam.Offset = new PointF(360, 288);

			// RefreshTool runs before RefreshButtonEnable because that method checks which tool is
			// active.
			RefreshTool();
			keyboardControl.RefreshData();

			RefreshButtonEnable();
			// Colors
			StickmanLayout.Colors.SetImportantButton (addButton);
			StickmanLayout.Colors.SetImportantButton (updateButton);

		}

		private void RefreshTool()
		{
			if(m_toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
			{
				// Without a path there is nothing to edit: the tool ends and m_controlPointsTool
				// becomes null, so renderBox_Paint draws nothing.
				if(m_controlPointPath == null)
				{
					m_toolManager.EndTool();
					m_controlPointsTool = null;
					return;
				}

				// A new tool is built on every refresh, so stored poses and the chosen path are
				// read again each time.
				ControlPointsTool controlPointTool = new ControlPointsTool(m_current);
				ControlPointCollection coll = ControlPointCollection.FromDocument(m_current);
				controlPointTool.ControlPoints = coll.GetCollection(m_controlPointPath);
				m_toolManager.StartTool(controlPointTool);
		
				// The handler is detached from the old tool before the field is replaced, so older
				// tools no longer drive keyTextBox.
				if(m_controlPointsTool != null)
				{
					m_controlPointsTool.SelectedPose -= m_controlPointsTool_SelectedPoseHandler;
				}
			
				m_controlPointsTool = controlPointTool;

				if(m_controlPointsTool != null)
				{
					m_controlPointsTool.SelectedPose += m_controlPointsTool_SelectedPoseHandler;
				}

				RefreshGraphics();
			}
			else if(m_toolType == STICKMAN_TOOL_TYPE.CAMERA_DESIGN)
			{
				// m_controlPointsTool is left as it is here, so paint still runs in camera mode as
				// long as a path was chosen earlier.
				CameraTool cameraTool = new CameraTool(m_cam);

				m_toolManager.StartTool(cameraTool);
				RefreshGraphics();
			}
		}

		private void renderBox_Paint(object sender, PaintEventArgs e)
		{
			
			// Painting depends on a ControlPointsTool having been created; until a path is chosen
			// the box stays empty.
			if(m_controlPointsTool != null)
			{
				m_isPainting = true;

				e.Graphics.Clear(Color.White);

				if(m_backBuffer == null)
				{
					m_backBuffer = new Bitmap(720, 576, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				}

				Graphics g = Graphics.FromImage(m_backBuffer);
				g.Clear(Color.White);

				Matrix center = new Matrix();
				// Moves the origin to the buffer centre: 720/2 = 360, 576/2 = 288.
				center.Translate(360, 288);

				Matrix preTR = e.Graphics.Transform.Clone();

				// 1. CAMERA
				g.MultiplyTransform(m_cam.Matrix);

				GDIGraphics gdi = new GDIGraphics(g, m_backBuffer, null, 1, m_doc, false, 0, false, center);
				m_current.Draw(gdi, true);

				// The camera transform is undone before the tool overlay and the final copy are
				// set up.
				g.Transform = preTR;

				// The helper steps are called in their numbered order to pass the control, tool,
				// document, camera matrix and work area to the tool manager before it draws.
				SetupToolManagerHelper step1 = new SetupToolManagerHelper();
				step1.Step1_SetControl(renderBox);
				step1.Step2_SetQuarinoTool(m_toolManager.Tool, center);
				step1.Step3_SetQuarinoDocument(m_doc);
				step1.Step4_SetCameraTransform(m_cam.Matrix);
				step1.Step5_SetWorkAreaFitStandardSize();
				step1.Step6_SetToolMatrix(m_toolManager);

				m_toolManager.Draw(gdi);
				// Copies the back buffer onto renderBox through e.Graphics, with black as the back
				// colour.
				RenderPictureHelper step2 = new RenderPictureHelper();

				step2.Step1_SetPicture(m_backBuffer);
				step2.Step2_SetControl(renderBox);
				step2.Step3_SetOutput(e.Graphics, false);
				step2.Step4_SetBackColor(Color.Black);
				step2.Step5_Render();

				m_isPainting = false;

				e.Graphics.Transform = preTR;
			}
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			bool b = true;
			// The key must be non-null and accepted by keyboardControl.IsValidKey, otherwise an
			// error is shown next to the text box and nothing is stored.
			if(keyTextBox.Text == null || keyboardControl.IsValidKey(keyTextBox.Text) == false)
			{
				b = false;
				errorProvider.SetError(keyTextBox, "Type a valid key (A-Z)");
			}
			if(b)
			{
				// RefreshButtonEnable only enables Add while a path is set and the active tool is
				// a ControlPointsTool.
				ControlPointsTool controlPointsTool = (ControlPointsTool)m_toolManager.Tool;
				ControlPointCollection coll = controlPointsTool.ControlPoints;
				PointElement[] points = coll.GetPoints();

				string keyName = keyTextBox.Text;
				KeyControlManager.ControlPointPose pose = new KeyControlManager.ControlPointPose(keyName);

				IVariable curve;
				// Each point is stored under its IVariable name with its current position, so the
				// pose is a snapshot of the collection.
				foreach(PointElement p in points)
				{
					curve = (IVariable)p;
					pose.AddPoint(curve.Name, p.Pos);
				}

				// Stored under both the collection path and the key, so the same key can hold
				// different poses for different collections.
				m_current.KeyControlManager.Add(m_controlPointPath, keyName, pose);

				RefreshButtonEnable();

				// RefreshTool builds the tool again so it picks up the new pose, and RefreshData
				// redraws the keyboard view.
				RefreshTool();
				keyboardControl.RefreshData();
			}
		}





		private void RefreshButtonEnable()
		{
			// With no path, or while the camera tool is active, all editing controls are disabled.
			if(m_controlPointPath == null || m_toolManager.Tool is ControlPointsTool == false)
			{
				addButton.Enabled = false;
				updateButton.Enabled = false;
				deleteButton.Enabled = false;
				keyboardControl.Enabled = false;
				return;
			}

			keyboardControl.Enabled = true;

			if(keyTextBox.Text != null && keyboardControl.IsValidKey(keyTextBox.Text))
			{
				string keyName = keyTextBox.Text;
				KeyControlManager.ControlPointPose pose = m_current.KeyControlManager.GetPose(m_controlPointPath, keyName);

				// Add is on only if the key has no pose for this path, Update and Delete only if
				// it has one; for example, key "G" with a stored pose enables Update and Delete
				// but not Add.
				addButton.Enabled = (pose == null);
				updateButton.Enabled = (pose != null);
				deleteButton.Enabled = (pose != null);

			}
			else
			{
				addButton.Enabled = false;
				updateButton.Enabled = false;
				deleteButton.Enabled = false;

				deleteButton.Enabled = false;

				// Resets the back colours that Load set on the Add and Update buttons.
				addButton.BackColor = System.Drawing.SystemColors.Control;
				updateButton.BackColor = System.Drawing.SystemColors.Control;


			}
		}

		private void keyComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			RefreshButtonEnable();
		}

		private void updateButton_Click(object sender, System.EventArgs e)
		{
			if(keyTextBox.Text != null && keyboardControl.IsValidKey(keyTextBox.Text))
			{
				string keyName = keyTextBox.Text;
				KeyControlManager.ControlPointPose pose = m_current.KeyControlManager.GetPose(m_controlPointPath, keyName);
				// The key text may have changed since the buttons were refreshed, so the pose can
				// be missing. It is cleared first so that points no longer in the collection do
				// not stay in the pose.
				if(pose == null)
				{
					return;
				}
				// Each point is then written again from the tool's current positions.
				pose.Clear();

				ControlPointsTool controlPointsTool = (ControlPointsTool)m_toolManager.Tool;
				ControlPointCollection coll = controlPointsTool.ControlPoints;
				PointElement[] points = coll.GetPoints();

				IVariable curve;
				foreach(PointElement p in points)
				{
					curve = (IVariable)p;
					pose.AddPoint(curve.Name, p.Pos);
				}
				RefreshTool();
				keyboardControl.RefreshData();
			}
		}



		private void m_controlPointsTool_SelectedPose(object sender, ControlPointsTool.SelectedPoseEventArgs evt)
		{
			// Clicking a pose in the tool loads its key into the text box, and the buttons follow
			// that key.
			keyTextBox.Text = evt.Key;
			RefreshButtonEnable();
		}

		private void deleteButton_Click(object sender, System.EventArgs e)
		{
			if(keyTextBox.Text != null && keyboardControl.IsValidKey(keyTextBox.Text))
			{
				string keyName = keyTextBox.Text;
				// Removes the pose for this path and key; RefreshButtonEnable then turns Add back
				// on for that key.
				m_current.KeyControlManager.Remove(m_controlPointPath, keyName);
				RefreshButtonEnable();

				RefreshTool();
				keyboardControl.RefreshData();
			}
		}

		private void KeyControlForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Any way of closing the form gives the caller DialogResult.OK.
			this.DialogResult = DialogResult.OK;
		}

		private void m_toolManager_RequestDrawing(object sender, EventArgs evt)
		{
			// Refresh is skipped during paint, because a request raised from inside
			// renderBox_Paint would start a nested paint.
			if(m_isPainting == false)
			{
				renderBox.Refresh();
			}
		}

		private void toolToolbar_SelectedModusChanged(object sender, System.EventArgs evt)
		{
			renderBox.Refresh();
		}

		private void keyboardControl_KeyPoseSelected(object sender, KeyboardControl.KeyPoseEventArgs e)
		{
			// Picking a key on the keyboard control selects it for Add, Update or Delete.
			keyTextBox.Text = e.Key;
			RefreshButtonEnable();
		}

		#region placeholder
		private void KeyControlForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is set, so the form sees every key press first and hands focus to the
			// render box.
			renderBox.Focus();
		}
		#endregion


		private void KeyControlForm_Resize(object sender, System.EventArgs e)
		{
		}

		#region IBaseApp Members

		public QuarinoDocument QuarinoDocument
		{
			// informal interface demand RefreshLib, DConnectLib
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;
			}
		}

		public RefreshLib.ViewState GetViewState()
		{
			// Returns null; this form keeps no view state.
			return null; // informal interface demand RefreshLib, DConnectLib
		}

		public void RefreshGraphics()
		{
			renderBox.Refresh();
		}

		public System.Windows.Forms.Control RenderBox
		{
			// informal interface demand RefreshLib, DConnectLib
			get
			{
				return renderBox;
			}
		}

		public OdbLib.PictureDatabase PictureDatabase
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		#endregion

		#region IBaseApp Members


		public void RefreshSelectedTool()
		{
		}

		#endregion

		private void pointControl_SelectedControlPointCollectionChanged(object sender, ControlPointCollectionEventArgs evt)
		{
			// The new path is copied to the form and to keyboardControl before RefreshTool, so the
			// new tool and the key view use the new collection.
			m_controlPointPath = pointControl.Path; // for controlpoint handling code
			keyboardControl.Path = m_controlPointPath;

			RefreshTool();
			keyboardControl.RefreshData();

			RefreshButtonEnable();

		}

		private void cameraButton_Click(object sender, System.EventArgs e)
		{
			// Toggles between the two tool types; the camera button is highlighted while camera
			// mode is on.
			if(m_toolType == STICKMAN_TOOL_TYPE.CONTROL_POINTS)
			{
				m_toolType = STICKMAN_TOOL_TYPE.CAMERA_DESIGN;
				StickmanLayout.Colors.RefreshButton (cameraButton, true);
			}
			else
			{
				m_toolType = STICKMAN_TOOL_TYPE.CONTROL_POINTS;
				StickmanLayout.Colors.RefreshButton (cameraButton, false);
			}

			RefreshTool();
			// Called after RefreshTool because the button state depends on which tool is now
			// active.
			RefreshButtonEnable();
		}
	}
}

/*
 * Runs a modal dialog that lets the user choose either a solid color or a two-color linear
 * gradient, and hands the result back as a QuarinoBrush through SelectedBrush. Assigning
 * SelectedBrush before showing the dialog loads that brush into the controls. The four start/end
 * text boxes hold the gradient geometry: the direction preview paints from them, clicks on the
 * preview rewrite them, and every edit to them re-checks whether OK may be enabled. OK builds a
 * new brush from whichever radio button is checked, stores it and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using StickmanLayout;
using SvenLib;

namespace IxlaNex {
	/// <summary>
	/// Dialog for selecting a solid or gradient brush.
	/// </summary>
	public class BrushEditorForm : System.Windows.Forms.Form {
		internal System.Windows.Forms.Button ok;
		internal System.Windows.Forms.Button cancel;
		private System.Windows.Forms.RadioButton solidRadioButton;
		private System.Windows.Forms.RadioButton gradientRadioButton;
		private System.Windows.Forms.Panel gradientPanel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox directionPictureBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label color1Label;
		private System.Windows.Forms.Label color2Label;
		private System.Windows.Forms.TextBox startXNumeric;
		private System.Windows.Forms.TextBox startYNumeric;
		private System.Windows.Forms.TextBox endXNumeric;
		private System.Windows.Forms.TextBox endYNumeric;
		private System.Windows.Forms.Button resetGradientButton;
		internal IxlaNex.ColorControl colorControl;
		/// <summary>
		/// Holds the brush assigned through SelectedBrush and is replaced only in ok_Click, so a
		/// cancelled dialog returns whatever was assigned, or null if nothing was.
		/// </summary>
		private QuarinoBrush m_selectedBrush;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public BrushEditorForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The OK button has no DialogResult of its own; ok_Click sets the result after
			// building the brush.
			ok.Click += new EventHandler(ok_Click);
			StickmanLayout.Colors.SetImportantButton(ok);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BrushEditorForm));
			this.colorControl = new IxlaNex.ColorControl();
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.solidRadioButton = new System.Windows.Forms.RadioButton();
			this.gradientRadioButton = new System.Windows.Forms.RadioButton();
			this.gradientPanel = new System.Windows.Forms.Panel();
			this.resetGradientButton = new System.Windows.Forms.Button();
			this.endYNumeric = new System.Windows.Forms.TextBox();
			this.endXNumeric = new System.Windows.Forms.TextBox();
			this.startYNumeric = new System.Windows.Forms.TextBox();
			this.startXNumeric = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.directionPictureBox = new System.Windows.Forms.PictureBox();
			this.color2Label = new System.Windows.Forms.Label();
			this.color1Label = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.gradientPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// colorControl
			// 
			this.colorControl.Color = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.colorControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.colorControl.Location = new System.Drawing.Point(16, 24);
			this.colorControl.Name = "colorControl";
			this.colorControl.Size = new System.Drawing.Size(272, 200);
			this.colorControl.TabIndex = 0;
			// 
			// ok
			// 
			this.ok.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.ok.BackColor = System.Drawing.Color.Black;
			this.ok.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ok.ForeColor = System.Drawing.Color.White;
			this.ok.Location = new System.Drawing.Point(136, 230);
			this.ok.Name = "ok";
			this.ok.TabIndex = 1;
			this.ok.Text = "OK";
			// 
			// cancel
			// 
			this.cancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cancel.BackColor = System.Drawing.SystemColors.Control;
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cancel.Location = new System.Drawing.Point(216, 230);
			this.cancel.Name = "cancel";
			this.cancel.TabIndex = 2;
			this.cancel.Text = "Cancel";
			// 
			// solidRadioButton
			// 
			this.solidRadioButton.Checked = true;
			this.solidRadioButton.Location = new System.Drawing.Point(32, 0);
			this.solidRadioButton.Name = "solidRadioButton";
			this.solidRadioButton.Size = new System.Drawing.Size(64, 24);
			this.solidRadioButton.TabIndex = 3;
			this.solidRadioButton.TabStop = true;
			this.solidRadioButton.Text = "Solid";
			this.solidRadioButton.Visible = false;
			// 
			// gradientRadioButton
			// 
			this.gradientRadioButton.Location = new System.Drawing.Point(104, 0);
			this.gradientRadioButton.Name = "gradientRadioButton";
			this.gradientRadioButton.Size = new System.Drawing.Size(80, 24);
			this.gradientRadioButton.TabIndex = 4;
			this.gradientRadioButton.Text = "Gradient";
			this.gradientRadioButton.Visible = false;
			this.gradientRadioButton.CheckedChanged += new System.EventHandler(this.gradientRadioButton_CheckedChanged);
			// 
			// gradientPanel
			// 
			this.gradientPanel.Controls.Add(this.resetGradientButton);
			this.gradientPanel.Controls.Add(this.endYNumeric);
			this.gradientPanel.Controls.Add(this.endXNumeric);
			this.gradientPanel.Controls.Add(this.startYNumeric);
			this.gradientPanel.Controls.Add(this.startXNumeric);
			this.gradientPanel.Controls.Add(this.label7);
			this.gradientPanel.Controls.Add(this.label6);
			this.gradientPanel.Controls.Add(this.label5);
			this.gradientPanel.Controls.Add(this.directionPictureBox);
			this.gradientPanel.Controls.Add(this.color2Label);
			this.gradientPanel.Controls.Add(this.color1Label);
			this.gradientPanel.Controls.Add(this.label2);
			this.gradientPanel.Controls.Add(this.label1);
			this.gradientPanel.Location = new System.Drawing.Point(24, 24);
			this.gradientPanel.Name = "gradientPanel";
			this.gradientPanel.Size = new System.Drawing.Size(272, 192);
			this.gradientPanel.TabIndex = 5;
			this.gradientPanel.Visible = false;
			// 
			// resetGradientButton
			// 
			this.resetGradientButton.BackColor = System.Drawing.SystemColors.Control;
			this.resetGradientButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.resetGradientButton.Location = new System.Drawing.Point(200, 128);
			this.resetGradientButton.Name = "resetGradientButton";
			this.resetGradientButton.Size = new System.Drawing.Size(64, 23);
			this.resetGradientButton.TabIndex = 12;
			this.resetGradientButton.Text = "Reset";
			this.resetGradientButton.Click += new System.EventHandler(this.resetGradientButton_Click);
			// 
			// endYNumeric
			// 
			this.endYNumeric.Location = new System.Drawing.Point(136, 152);
			this.endYNumeric.Name = "endYNumeric";
			this.endYNumeric.Size = new System.Drawing.Size(56, 21);
			this.endYNumeric.TabIndex = 11;
			this.endYNumeric.Text = "0";
			this.endYNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.endYNumeric.TextChanged += new System.EventHandler(this.endYNumeric_TextChanged);
			// 
			// endXNumeric
			// 
			this.endXNumeric.Location = new System.Drawing.Point(72, 152);
			this.endXNumeric.Name = "endXNumeric";
			this.endXNumeric.Size = new System.Drawing.Size(56, 21);
			this.endXNumeric.TabIndex = 10;
			this.endXNumeric.Text = "100";
			this.endXNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.endXNumeric.TextChanged += new System.EventHandler(this.endXNumeric_TextChanged);
			// 
			// startYNumeric
			// 
			this.startYNumeric.Location = new System.Drawing.Point(136, 128);
			this.startYNumeric.Name = "startYNumeric";
			this.startYNumeric.Size = new System.Drawing.Size(56, 21);
			this.startYNumeric.TabIndex = 9;
			this.startYNumeric.Text = "0";
			this.startYNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.startYNumeric.TextChanged += new System.EventHandler(this.startYNumeric_TextChanged);
			// 
			// startXNumeric
			// 
			this.startXNumeric.Location = new System.Drawing.Point(72, 128);
			this.startXNumeric.Name = "startXNumeric";
			this.startXNumeric.Size = new System.Drawing.Size(56, 21);
			this.startXNumeric.TabIndex = 8;
			this.startXNumeric.Text = "-100";
			this.startXNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.startXNumeric.TextChanged += new System.EventHandler(this.startXNumeric_TextChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 152);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(56, 23);
			this.label7.TabIndex = 7;
			this.label7.Text = "End";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 128);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(56, 23);
			this.label6.TabIndex = 6;
			this.label6.Text = "Start";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 40);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 23);
			this.label5.TabIndex = 5;
			this.label5.Text = "Direction";
			// 
			// directionPictureBox
			// 
			this.directionPictureBox.BackColor = System.Drawing.Color.White;
			this.directionPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.directionPictureBox.Location = new System.Drawing.Point(72, 40);
			this.directionPictureBox.Name = "directionPictureBox";
			this.directionPictureBox.Size = new System.Drawing.Size(96, 80);
			this.directionPictureBox.TabIndex = 4;
			this.directionPictureBox.TabStop = false;
			this.directionPictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.directionPictureBox_Paint);
			this.directionPictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.directionPictureBox_MouseMove);
			this.directionPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.directionPictureBox_MouseDown);
			// 
			// color2Label
			// 
			this.color2Label.BackColor = System.Drawing.Color.Lime;
			this.color2Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.color2Label.Location = new System.Drawing.Point(184, 8);
			this.color2Label.Name = "color2Label";
			this.color2Label.Size = new System.Drawing.Size(32, 24);
			this.color2Label.TabIndex = 3;
			this.color2Label.Click += new System.EventHandler(this.color2Label_Click);
			// 
			// color1Label
			// 
			this.color1Label.BackColor = System.Drawing.Color.Blue;
			this.color1Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.color1Label.Location = new System.Drawing.Point(72, 8);
			this.color1Label.Name = "color1Label";
			this.color1Label.Size = new System.Drawing.Size(32, 24);
			this.color1Label.TabIndex = 2;
			this.color1Label.Click += new System.EventHandler(this.color1Label_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(120, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "Color 2";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Color 1";
			// 
			// BrushEditorForm
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(306, 264);
			this.Controls.Add(this.gradientRadioButton);
			this.Controls.Add(this.solidRadioButton);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.Controls.Add(this.colorControl);
			this.Controls.Add(this.gradientPanel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BrushEditorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Brush";
			this.gradientPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		public QuarinoBrush SelectedBrush {
			// Checking the gradient radio button fires gradientRadioButton_CheckedChanged, which
			// shows the gradient panel. Writing the text boxes fires their TextChanged handlers,
			// which re-check OK and repaint the preview. A value of any other type, or null,
			// changes no control but is still stored.
			set {
				if(value is QuarinoSolidBrush) {
					solidRadioButton.Checked = true;
					QuarinoSolidBrush sb = (QuarinoSolidBrush)value;
					colorControl.Color = sb.Color;
				} else if(value is QuarinoGradientBrush) {
					gradientRadioButton.Checked = true;
					QuarinoGradientBrush gb = (QuarinoGradientBrush) value;
					
					color1Label.BackColor = gb.FromColor;
					color2Label.BackColor = gb.ToColor;

					float dx0 = gb.FromPoint.X;
					float dy0 = gb.FromPoint.Y;
					float dx1 = gb.ToPoint.X;
					float dy1 = gb.ToPoint.Y;

					// Coordinates are shown rounded to two decimals, e.g. 33.3333 appears as
					// 33.33, so pressing OK saves the rounded value rather than the original.
					startXNumeric.Text = Math.Round(dx0, 2).ToString();
					startYNumeric.Text = Math.Round(dy0, 2).ToString();
					endXNumeric.Text = Math.Round(dx1, 2).ToString();
					endYNumeric.Text = Math.Round(dy1, 2).ToString();
				}
				m_selectedBrush = value;
			}
			get {
				return m_selectedBrush;
			}
		}

		private void ok_Click(object sender, EventArgs e) {
			// Exactly one radio button is checked, with Solid checked by default, so one of these
			// branches always replaces the stored brush.
			if(solidRadioButton.Checked) {
				m_selectedBrush = new QuarinoSolidBrush(colorControl.Color);
			} else if(gradientRadioButton.Checked) {
				Color color0 = color1Label.BackColor;
				Color color1 = color2Label.BackColor;
				// UpdateOKEnable disables OK whenever any box fails float.Parse, so a click only
				// reaches these parses with numeric text. Parsing uses the current culture.
				float dx0 = float.Parse(startXNumeric.Text);
				float dy0 = float.Parse(startYNumeric.Text);
				float dx1 = float.Parse(endXNumeric.Text);
				float dy1 = float.Parse(endYNumeric.Text);
				QuarinoGradientBrush gb = new QuarinoGradientBrush(color0, color1, 
					new PointF(dx0, dy0), new PointF(dx1, dy1),
					IxlaNex.GradientBrushElement.SPREAD_MODE.REFLECT);
				m_selectedBrush = gb;
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void gradientRadioButton_CheckedChanged(object sender, EventArgs e) {
			if(gradientRadioButton.Checked) {
				gradientPanel.Visible = true;
			} else {
				gradientPanel.Visible = false;
			}
		}

		/// <summary>
		/// Draws a 60-by-10 color bar rotated to the gradient's direction about the preview's
		/// center, a circle of radius 30 around it, and a tick at each of the four compass points,
		/// which are the snap targets used by the mouse handlers. If any box fails to parse,
		/// nothing is drawn.
		/// </summary>
		private void directionPictureBox_Paint(object sender, PaintEventArgs e) {
			Color color0 = color1Label.BackColor;
			Color color1 = color2Label.BackColor;

			float dx0, dy0, dx1, dy1;
			try {
				dx0 = float.Parse(startXNumeric.Text);
				dy0 = float.Parse(startYNumeric.Text);
				dx1 = float.Parse(endXNumeric.Text);
				dy1 = float.Parse(endYNumeric.Text);
			} catch {
				return;
			}

			PointF p0 = new PointF(dx0, dy0);
			PointF p1 = new PointF(dx1, dy1);
			float diameter = 30;
			// Despite its name, this holds the direction's angle in radians, which is converted to
			// degrees below; e.g. pi/2 becomes 90 and the bar points down, because y grows
			// downward.
			float len = Vecmath.Angle(new PointF(p1.X - p0.X, p1.Y - p0.Y));
			
			PointF gCenter = new PointF(directionPictureBox.Width / 2f, directionPictureBox.Height / 2f);

			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			
			Matrix rotationMatrix = new Matrix();
			rotationMatrix.Translate(gCenter.X, gCenter.Y);
			rotationMatrix.Rotate(len * 180 / (float)Math.PI);

			// The transform is saved and restored so that the circle and ticks that follow are
			// drawn unrotated.
			Matrix savedMatrix = e.Graphics.Transform.Clone();
			e.Graphics.MultiplyTransform(rotationMatrix);
			// The rectangle is centered on the origin, spanning x -30 to 30 and y -5 to 5, and the
			// transform places it at the box center. With a brush angle of 0, color 1 sits at the
			// start end and color 2 at the end end of the rotated bar.
			Rectangle rect = new Rectangle(-(int)diameter,
				-5, (int)diameter * 2, 10);
			LinearGradientBrush tempBrush =
				new LinearGradientBrush(rect, color0, color1, 0f);
			tempBrush.GammaCorrection = true;
			e.Graphics.FillRectangle(
				tempBrush, rect);
			e.Graphics.Transform = savedMatrix;

			e.Graphics.DrawEllipse(Pens.LightGray, gCenter.X - diameter, gCenter.Y - diameter,
				diameter * 2, diameter * 2);

			e.Graphics.DrawLine(Pens.LightGray, gCenter.X - diameter - 3, gCenter.Y,
				gCenter.X - diameter + 6, gCenter.Y);
			e.Graphics.DrawLine(Pens.LightGray, gCenter.X + diameter - 3, gCenter.Y,
				gCenter.X + diameter + 6, gCenter.Y);
			e.Graphics.DrawLine(Pens.LightGray, gCenter.X, gCenter.Y - diameter - 3,
				gCenter.X, gCenter.Y - diameter + 6);
			e.Graphics.DrawLine(Pens.LightGray, gCenter.X, gCenter.Y + diameter - 3,
				gCenter.X, gCenter.Y + diameter + 6);
		}

		/// <summary>
		/// Shows Cross within 3 pixels of a tick, Hand at or beyond 30 pixels from the center, and
		/// Default inside the circle, using the same hit tests as MouseDown.
		/// </summary>
		private void directionPictureBox_MouseMove(object sender, MouseEventArgs e) {
			PointF gCenter = new PointF(directionPictureBox.Width / 2f, directionPictureBox.Height / 2f);
			float diameter = 30;
			PointF[] gStops = new PointF[4];
			gStops[0] = new PointF(gCenter.X - diameter, gCenter.Y);
			gStops[1] = new PointF(gCenter.X + diameter, gCenter.Y);
			gStops[2] = new PointF(gCenter.X, gCenter.Y - diameter);
			gStops[3] = new PointF(gCenter.X, gCenter.Y + diameter);
			
			bool hasoverstop = false;
			for(int i = 0; i < 4; i++) {
				if(Math.Sqrt((gStops[i].X - e.X) * (gStops[i].X - e.X) +
					(gStops[i].Y - e.Y) * (gStops[i].Y - e.Y)) <= 3) {
					directionPictureBox.Cursor = Cursors.Cross;
					hasoverstop = true;
					break;
				}
			}
			if(!hasoverstop) {
				if(Math.Sqrt((gCenter.X - e.X) * (gCenter.X - e.X) +
					(gCenter.Y - e.Y) * (gCenter.Y - e.Y)) >= diameter) {
					directionPictureBox.Cursor = Cursors.Hand;
					return;
				}
				directionPictureBox.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Rotates the gradient about its midpoint while keeping its length. Example: with start
		/// (-100,0) and end (100,0), the midpoint is (0,0) and the half-length is 100. Clicking the
		/// top tick sets the angle to -pi/2, which gives start (0,100) and end (0,-100). A click
		/// inside the circle but not on a tick keeps the current angle.
		/// </summary>
		private void directionPictureBox_MouseDown(object sender, MouseEventArgs e) {
			PointF gCenter = new PointF(directionPictureBox.Width / 2f, directionPictureBox.Height / 2f);
			
			float dx0, dy0, dx1, dy1;
			try {
				dx0 = float.Parse(startXNumeric.Text);
				dy0 = float.Parse(startYNumeric.Text);
				dx1 = float.Parse(endXNumeric.Text);
				dy1 = float.Parse(endYNumeric.Text);
			} catch {
				return;
			}

			PointF p0 = new PointF(dx0, dy0);
			PointF p1 = new PointF(dx1, dy1);
			PointF center = new PointF(p1.X * .5f + p0.X * .5f,
				p1.Y * .5f + p0.Y * .5f);
			float centerToCorner = Vecmath.Length(new PointF(p1.X - center.X, 
				p1.Y - center.Y));
			float angle = Vecmath.Angle(new PointF(p1.X - p0.X, p1.Y - p0.Y));

			float diameter = 30;
			PointF[] gStops = new PointF[4];
			gStops[0] = new PointF(gCenter.X - diameter, gCenter.Y);
			gStops[1] = new PointF(gCenter.X + diameter, gCenter.Y);
			gStops[2] = new PointF(gCenter.X, gCenter.Y - diameter);
			gStops[3] = new PointF(gCenter.X, gCenter.Y + diameter);

			bool hasoverstop = false;
			for(int i = 0; i < 4; i++) {
				if(Math.Sqrt((gStops[i].X - e.X) * (gStops[i].X - e.X) +
					(gStops[i].Y - e.Y) * (gStops[i].Y - e.Y)) <= 3) {
					switch(i) {
						case 0: 
							angle = (float)Math.PI; 
							break;
						case 1: 
							angle = 0; 
							break;
						case 2: 
							angle = (float)(-0.5 * Math.PI); 
							break;
						case 3: 
							angle = (float)(0.5 * Math.PI); 
							break;
					}
					hasoverstop = true;
					break;
				}
			}
			// Outside the circle, the gradient is turned to point from the box center toward the
			// pointer.
			if(!hasoverstop && Math.Sqrt((gCenter.X - e.X) * (gCenter.X - e.X) +
				(gCenter.Y - e.Y) * (gCenter.Y - e.Y)) >= diameter) {
				angle = Vecmath.Angle(new PointF(e.X - gCenter.X, e.Y - gCenter.Y));
			}

			// Each assignment fires TextChanged, so OK is re-checked after every coordinate; the
			// final Refresh repaints once all four have been written.
			startXNumeric.Text = Math.Round(center.X - centerToCorner * Math.Cos(angle), 2).ToString();
			startYNumeric.Text = Math.Round(center.Y - centerToCorner * Math.Sin(angle), 2).ToString();
			endXNumeric.Text = Math.Round(center.X + centerToCorner * Math.Cos(angle),2).ToString();
			endYNumeric.Text = Math.Round(center.Y + centerToCorner * Math.Sin(angle),2).ToString();

			directionPictureBox.Refresh();
		}

		private void color1Label_Click(object sender, EventArgs e) {
			// The color dialog opens on the current swatch color. Cancelling it keeps the old
			// color, and the preview is repainted in either case.
			ColorEditorForm color1Dialog = new ColorEditorForm();
			color1Dialog.SelectedColor = color1Label.BackColor;
			if(color1Dialog.ShowDialog() == DialogResult.OK) {
				color1Label.BackColor = color1Dialog.SelectedColor;
			}

			directionPictureBox.Refresh();
		}

		private void color2Label_Click(object sender, EventArgs e) {
			ColorEditorForm color2Dialog = new ColorEditorForm();
			color2Dialog.SelectedColor = color2Label.BackColor;
			if(color2Dialog.ShowDialog() == DialogResult.OK) {
				color2Label.BackColor = color2Dialog.SelectedColor;
			}
			directionPictureBox.Refresh();
		}

		private void resetGradientButton_Click(object sender, EventArgs e) {
			// Restores the designer defaults, a horizontal gradient from (-100,0) to (100,0). Each
			// assignment fires TextChanged, which repaints the preview.
			startXNumeric.Text = "-100";
			startYNumeric.Text = "0";
			endXNumeric.Text = "100";
			endYNumeric.Text = "0";
		}

		/// <summary>
		/// OK is enabled only when all four boxes parse and the start differs from the end; e.g.
		/// (5,5) to (5,5) disables it, because a zero-length gradient has no direction. The check
		/// runs in solid mode too.
		/// </summary>
		private void UpdateOKEnable() {
			bool enabled;
			try {
				float dx0 = (float)float.Parse(startXNumeric.Text);
				float dy0 = (float)float.Parse(startYNumeric.Text);
				float dx1 = (float)float.Parse(endXNumeric.Text);
				float dy1 = (float)float.Parse(endYNumeric.Text);
				enabled = (dx0 != dx1 || dy0 != dy1);
			} catch {
				enabled = false;
			}
			ok.Enabled = enabled;
		}

		/// <summary>
		/// All four TextChanged handlers do the same work: re-check OK, then repaint the preview
		/// from the new text.
		/// </summary>
		private void startXNumeric_TextChanged(object sender, EventArgs e) {
			UpdateOKEnable();
			directionPictureBox.Refresh();
		}

		private void startYNumeric_TextChanged(object sender, EventArgs e) {
			UpdateOKEnable();
			directionPictureBox.Refresh();
		}

		private void endXNumeric_TextChanged(object sender, EventArgs e) {
			UpdateOKEnable();
			directionPictureBox.Refresh();
		}

		private void endYNumeric_TextChanged(object sender, EventArgs e) {
			UpdateOKEnable();
			directionPictureBox.Refresh();
		}
	}
}

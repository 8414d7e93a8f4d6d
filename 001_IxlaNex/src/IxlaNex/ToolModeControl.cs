/*
 * A user control that shows the current tool's mode and switches that mode when clicked. It gets
 * the app's ToolManager and does nothing when there is no app, no current tool or no mode manager.
 * Otherwise it hands painting and mode changes to the tool's ToolModeManager. After a click it
 * asks the app to redraw and returns focus to the render box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace IxlaNex
{
	public class ToolModeControl : UserControl
	{
		#region fields

		// the application
		IBaseApp m_app;
		Bitmap m_bmp;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip tip;
		
		#endregion
		#region properties
		
		public IBaseApp App
		{
			get
			{
				return m_app;
			}
			set
			{
				m_app = value;
			}
		}
		
		#endregion
		#region ctor
		public ToolModeControl()
		{
            InitializeComponent();
		}
        
        #endregion

		#region private methods
		private void Draw(Graphics g)
		{
	
			if (m_app == null)
			{
				return;
			}
			
			// An app that is not an IQuarino is cast to IStickman to reach its ToolManager.
			ToolManager tlManager = m_app is IQuarino ? ((IQuarino)m_app).ToolManager : ((IStickman)m_app).ToolManager;

			ITool tl = tlManager.Tool;

			if (tl == null)
			{
				return;
			}

            if (tl.ToolModeManager == null)
            {
                return;
            }

            // The control and its tooltip are passed along, so the mode manager draws on this
            // control and can set hover text.
            tl.ToolModeManager.Draw(g, this, tip);
		}
		
		private void ChangeToolMode()
		{
			if (m_app == null)
			{
				return;
			}
			
			ToolManager tlManager = m_app is IQuarino ? ((IQuarino)m_app).ToolManager : ((IStickman)m_app).ToolManager;

			ITool tl = tlManager.Tool;

			if (tl == null)
			{
				return;
			}

            if (tl.ToolModeManager == null)
            {
                return;
            }

            // The tool itself is passed so the mode manager can change that tool's mode.
            tl.ToolModeManager.ChangeMode(this, tl);
		}

		#endregion
		#region methods
		
		private void ToolModeControlPaint(object sender, PaintEventArgs e)
		{
			if (m_bmp == null ||
				m_bmp.Width != this.Width ||
				m_bmp.Height != this.Height)
			{
				// create new panel bitmap
				m_bmp = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			}

			// get graphics

			Graphics g = Graphics.FromImage(m_bmp);

			// draw
			this.Draw(e.Graphics);

		}

		private void ToolModeControlMouseMove(object sender, MouseEventArgs e)
		{
            // Repainting on every mouse move lets the mode manager's drawing and tooltip follow
            // the pointer.
            this.Refresh();
		}

		private void ToolModeControlClick(object sender, EventArgs e)
		{
			ChangeToolMode();

			if (m_app == null)
			{
				return;
			}

			// The app redraws so the new tool mode shows at once, and focus returns to the render
			// box so keyboard input goes there again.
			m_app.RefreshGraphics();

			m_app.RenderBox.Focus();
        }

		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// ToolModeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = "ToolModeControl";
			this.Size = new System.Drawing.Size(43, 222);
			this.Click += new System.EventHandler(this.ToolModeControlClick);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ToolModeControlPaint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ToolModeControlMouseMove);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

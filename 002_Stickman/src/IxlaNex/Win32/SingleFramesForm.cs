/*
 * Shows a dialog that exports a stickman animation as single frames by hosting a
 * SingleFramesRenderControl. The caller sets the document, frame range, camera, output folder,
 * render box size and other options through the public properties before the form loads. When the
 * form loads, it creates the render control, copies those values into it and docks it to fill the
 * window. The properties only hold values until then, so they must be set before the form is
 * shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Management;
using System.Xml.Serialization;

using IxlaNex;
using IxlaNex.Win32;
using System.Drawing.Imaging;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Summary description for SigleFramesForm.
	/// </summary>
	public class SingleFramesForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Stays null until SingleFramesForm_Load runs, because the control is created there rather
		/// than in the constructor.
		/// </summary>
		private SingleFramesRenderControl m_singleFrames;

		/// <summary>
		/// These fields only hold the caller's settings until Load copies them into m_singleFrames,
		/// so changes made after the form has loaded do not reach the control.
		/// </summary>
		private StickmanDocument m_stickmanDocument;
		private bool m_useAntigrain;
		private int m_startFrame;
		private int m_endFrame;
		private StickmanRenderInfo m_stickmanRenderInfo;
		private string m_selectedCamera;
		private string m_outputFolder;
		private int m_renderBoxWidth;
		private int m_renderBoxHeight;
		private MatrixElement m_designCamera;
		private AnimationInfo m_animationInfo;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Builds only the designer layout; the render control is added later, when the form loads.
		/// </summary>
		public SingleFramesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only when Dispose is called directly; on the finalizer
			// path only the base class cleans up.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SingleFramesForm));
			// 
			// SingleFramesForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(392, 334);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SingleFramesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export As Single Frames";
			this.Load += new System.EventHandler(this.SingleFramesForm_Load);

		}
		#endregion

		#region Members

		// --- expose StickmanDocument ---
		public StickmanDocument StickmanDocument
		{
			get
			{
				return m_stickmanDocument;
			}
			set
			{
				m_stickmanDocument = value;
			}
		}

		// --- expose UseAntigrain ---
		public bool UseAntigrain
		{
			get
			{
				return m_useAntigrain;
			}
			set
			{
				m_useAntigrain = value;
			}
		}

		// --- expose StartFrame ---
		public int StartFrame
		{
			get
			{
				return m_startFrame;
			}
			set
			{
				m_startFrame = value;
			}
		}
		
		// --- expose EndFrame ---
		public int EndFrame
		{
			get
			{
				return m_endFrame;
			}
			set
			{
				m_endFrame = value;
			}
		}

		// --- expose StickmanRenderInfo ---
		public StickmanRenderInfo StickmanRenderInfo
		{
			get
			{
				return m_stickmanRenderInfo;
			}
			set
			{
				m_stickmanRenderInfo = value;
			}
		}
		
		// --- expose SelectedCamera ---
		public string SelectedCamera
		{
			get
			{
				return m_selectedCamera;
			}
			set
			{
				m_selectedCamera = value;
			}
		}
		
		// --- expose OutputFolder ---
		public string OutputFolder
		{
			get
			{
				return m_outputFolder;
			}
			set
			{
				m_outputFolder = value;
			}
		}

		// --- expose RenderBoxWidth ---
		public int RenderBoxWidth
		{
			get
			{
				return m_renderBoxWidth;
			}
			set
			{
				m_renderBoxWidth = value;
			}
		}

		// --- expose RenderBoxHeight ---
		public int RenderBoxHeight
		{
			get
			{
				return m_renderBoxHeight;
			}
			set
			{
				m_renderBoxHeight = value;
			}
		}

		// --- expose DesignCamera ---
		public MatrixElement DesignCamera
		{
			get
			{
				return m_designCamera;
			}
			set
			{
				m_designCamera = value;
			}
		}

		// --- expose AnimationInfo ---
		public AnimationInfo AnimationInfo
		{
			get
			{
				return m_animationInfo;
			}
			set
			{
				m_animationInfo = value;
			}
		}
		#endregion

		/// <summary>
		/// Copies each setting to the new control once, so the property values must already be set
		/// when the form is shown.
		/// </summary>
		private void SingleFramesForm_Load(object sender, System.EventArgs e)
		{
			m_singleFrames = new SingleFramesRenderControl();
			m_singleFrames.StickmanDocument = m_stickmanDocument;
			m_singleFrames.UseAntigrain = m_useAntigrain;
			m_singleFrames.StartFrame = m_startFrame;
			m_singleFrames.EndFrame = m_endFrame;
			m_singleFrames.StickmanRenderInfo = m_stickmanRenderInfo;
			m_singleFrames.SelectedCamera = m_selectedCamera;
			m_singleFrames.OutputFolder = m_outputFolder;
			m_singleFrames.RenderBoxWidth = m_renderBoxWidth;
			m_singleFrames.RenderBoxHeight = m_renderBoxHeight;
			m_singleFrames.DesignCamera = m_designCamera;
			// Fill makes the control take the whole client area, which starts at 392 by 334, and
			// resize along with the form.
			m_singleFrames.Dock = DockStyle.Fill;
			this.Controls.Add(m_singleFrames);
			// Repaints the form at once so the newly added control is drawn.
			Refresh();
		}
	}
}

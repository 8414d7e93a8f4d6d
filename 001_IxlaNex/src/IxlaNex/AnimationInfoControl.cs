/*
 * Edits a document's animation settings in a WinForms panel: start and end frames, one of four
 * animation types, and a set of video formats to convert to. Setting App copies the current
 * AnimationInfo into the controls through UpdateAnimationInfo(true). When the user edits the frame
 * boxes or the type buttons, the handlers run ValidateForm, write back through
 * UpdateAnimationInfo(false) and then raise AnimationTypeChanged. The m_updating flag is shared
 * state that stops those handlers from writing back while the control itself is filling the boxes.
 * The format check boxes skip that path and write each flag straight into the document.
 */
namespace IxlaNex
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class AnimationInfoControl : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.Label animationLimitsLabel;
		private System.Windows.Forms.Label startLabel;
		private System.Windows.Forms.RadioButton cinemaRadioButton;
		private System.Windows.Forms.RadioButton smallMovieRadioButton;
		private System.Windows.Forms.RadioButton webContentRadioButton;
		private System.Windows.Forms.RadioButton advancedRadioButton;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.TextBox startNumeric;
		private System.Windows.Forms.TextBox endNumeric;
		internal System.Windows.Forms.Label outputFormatLabel;
		private System.Windows.Forms.GroupBox convertAviGroupBox;
		private System.Windows.Forms.CheckBox mp4;
		private System.Windows.Forms.CheckBox mov;
		private System.Windows.Forms.CheckBox mpeg;
		private System.Windows.Forms.CheckBox asf;
		private System.Windows.Forms.CheckBox flv;
		private System.Windows.Forms.CheckBox m4v;
		private System.Windows.Forms.CheckBox vob;
		private System.Windows.Forms.CheckBox vcd;
		private System.Windows.Forms.CheckBox swf;
		private System.Windows.Forms.Label label1;
		
		private IStickman m_app;
		/// <summary>
		/// Set for the length of UpdateAnimationInfo. While it is true, the text and radio handlers
		/// return at once, so values the code loads into controls are not parsed, written back or
		/// announced as user changes.
		/// </summary>
		private bool m_updating = false;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public AnimationInfoControl()
		{
			InitializeComponent();

			// Captions come from Language and overwrite the designer text, so these lines must
			// follow InitializeComponent, which creates the controls.
			startLabel.Text = Language.Stickman.START;
			advancedRadioButton.Text = Language.Rendering.ADVANCED;
			smallMovieRadioButton.Text = Language.Rendering.SMALL_MOVIE;
			cinemaRadioButton.Text= Language.Rendering.CINEMA;
			webContentRadioButton.Text = Language.Rendering.WEB_FLASH;
			animationLimitsLabel.Text = Language.Stickman.ANIMATION_LIMITS;
			outputFormatLabel.Text = Language.Stickman.OUTPUT_FORMAT;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.animationLimitsLabel = new System.Windows.Forms.Label();
			this.startLabel = new System.Windows.Forms.Label();
			this.cinemaRadioButton = new System.Windows.Forms.RadioButton();
			this.smallMovieRadioButton = new System.Windows.Forms.RadioButton();
			this.webContentRadioButton = new System.Windows.Forms.RadioButton();
			this.advancedRadioButton = new System.Windows.Forms.RadioButton();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.startNumeric = new System.Windows.Forms.TextBox();
			this.endNumeric = new System.Windows.Forms.TextBox();
			this.outputFormatLabel = new System.Windows.Forms.Label();
			this.convertAviGroupBox = new System.Windows.Forms.GroupBox();
			this.vob = new System.Windows.Forms.CheckBox();
			this.vcd = new System.Windows.Forms.CheckBox();
			this.swf = new System.Windows.Forms.CheckBox();
			this.asf = new System.Windows.Forms.CheckBox();
			this.flv = new System.Windows.Forms.CheckBox();
			this.m4v = new System.Windows.Forms.CheckBox();
			this.mov = new System.Windows.Forms.CheckBox();
			this.mp4 = new System.Windows.Forms.CheckBox();
			this.mpeg = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.convertAviGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// animationLimitsLabel
			// 
			this.animationLimitsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.animationLimitsLabel.BackColor = System.Drawing.Color.Black;
			this.animationLimitsLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.animationLimitsLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.animationLimitsLabel.ForeColor = System.Drawing.Color.White;
			this.animationLimitsLabel.Location = new System.Drawing.Point(0, 0);
			this.animationLimitsLabel.Name = "animationLimitsLabel";
			this.animationLimitsLabel.Size = new System.Drawing.Size(160, 16);
			this.animationLimitsLabel.TabIndex = 0;
			this.animationLimitsLabel.Text = "Animation Limits";
			this.animationLimitsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// startLabel
			// 
			this.startLabel.Location = new System.Drawing.Point(12, 24);
			this.startLabel.Name = "startLabel";
			this.startLabel.Size = new System.Drawing.Size(46, 23);
			this.startLabel.TabIndex = 1;
			this.startLabel.Text = "Start";
			// 
			// cinemaRadioButton
			// 
			this.cinemaRadioButton.Location = new System.Drawing.Point(16, 136);
			this.cinemaRadioButton.Name = "cinemaRadioButton";
			this.cinemaRadioButton.Size = new System.Drawing.Size(120, 16);
			this.cinemaRadioButton.TabIndex = 7;
			this.cinemaRadioButton.Text = "Cinema";
			this.cinemaRadioButton.CheckedChanged += new System.EventHandler(this.cinemaRadioButton_CheckedChanged);
			// 
			// smallMovieRadioButton
			// 
			this.smallMovieRadioButton.Location = new System.Drawing.Point(16, 120);
			this.smallMovieRadioButton.Name = "smallMovieRadioButton";
			this.smallMovieRadioButton.Size = new System.Drawing.Size(120, 16);
			this.smallMovieRadioButton.TabIndex = 6;
			this.smallMovieRadioButton.Text = "Small Movie";
			this.smallMovieRadioButton.CheckedChanged += new System.EventHandler(this.smallMovieRadioButton_CheckedChanged);
			// 
			// webContentRadioButton
			// 
			this.webContentRadioButton.Location = new System.Drawing.Point(16, 152);
			this.webContentRadioButton.Name = "webContentRadioButton";
			this.webContentRadioButton.Size = new System.Drawing.Size(136, 16);
			this.webContentRadioButton.TabIndex = 8;
			this.webContentRadioButton.Text = "Web (Flash)";
			this.webContentRadioButton.CheckedChanged += new System.EventHandler(this.webContentRadioButton_CheckedChanged);
			// 
			// advancedRadioButton
			// 
			this.advancedRadioButton.Checked = true;
			this.advancedRadioButton.Location = new System.Drawing.Point(16, 104);
			this.advancedRadioButton.Name = "advancedRadioButton";
			this.advancedRadioButton.Size = new System.Drawing.Size(120, 16);
			this.advancedRadioButton.TabIndex = 5;
			this.advancedRadioButton.TabStop = true;
			this.advancedRadioButton.Text = "Advanced";
			this.advancedRadioButton.CheckedChanged += new System.EventHandler(this.advancedRadioButton_CheckedChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// startNumeric
			// 
			this.startNumeric.Location = new System.Drawing.Point(64, 24);
			this.startNumeric.Name = "startNumeric";
			this.startNumeric.Size = new System.Drawing.Size(96, 21);
			this.startNumeric.TabIndex = 9;
			this.startNumeric.Text = "";
			this.startNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.startNumeric.TextChanged += new System.EventHandler(this.startNumeric_TextChanged);
			// 
			// endNumeric
			// 
			this.endNumeric.Location = new System.Drawing.Point(64, 48);
			this.endNumeric.Name = "endNumeric";
			this.endNumeric.Size = new System.Drawing.Size(96, 21);
			this.endNumeric.TabIndex = 10;
			this.endNumeric.Text = "";
			this.endNumeric.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.endNumeric.TextChanged += new System.EventHandler(this.endNumeric_TextChanged);
			// 
			// outputFormatLabel
			// 
			this.outputFormatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.outputFormatLabel.BackColor = System.Drawing.Color.Black;
			this.outputFormatLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.outputFormatLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.outputFormatLabel.ForeColor = System.Drawing.Color.White;
			this.outputFormatLabel.Location = new System.Drawing.Point(0, 80);
			this.outputFormatLabel.Name = "outputFormatLabel";
			this.outputFormatLabel.Size = new System.Drawing.Size(160, 16);
			this.outputFormatLabel.TabIndex = 11;
			this.outputFormatLabel.Text = "Output Format";
			this.outputFormatLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// convertAviGroupBox
			// 
			this.convertAviGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.convertAviGroupBox.Controls.Add(this.vob);
			this.convertAviGroupBox.Controls.Add(this.vcd);
			this.convertAviGroupBox.Controls.Add(this.swf);
			this.convertAviGroupBox.Controls.Add(this.asf);
			this.convertAviGroupBox.Controls.Add(this.flv);
			this.convertAviGroupBox.Controls.Add(this.m4v);
			this.convertAviGroupBox.Controls.Add(this.mov);
			this.convertAviGroupBox.Controls.Add(this.mp4);
			this.convertAviGroupBox.Controls.Add(this.mpeg);
			this.convertAviGroupBox.Location = new System.Drawing.Point(0, 176);
			this.convertAviGroupBox.Name = "convertAviGroupBox";
			this.convertAviGroupBox.Size = new System.Drawing.Size(160, 0);
			this.convertAviGroupBox.TabIndex = 12;
			this.convertAviGroupBox.TabStop = false;
			this.convertAviGroupBox.Text = "Convert Video";
			this.convertAviGroupBox.Visible = false;
			// 
			// vob
			// 
			this.vob.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.vob.Location = new System.Drawing.Point(56, 48);
			this.vob.Name = "vob";
			this.vob.Size = new System.Drawing.Size(48, 16);
			this.vob.TabIndex = 7;
			this.vob.Text = "VOB";
			this.vob.CheckedChanged += new System.EventHandler(this.vob_CheckedChanged);
			// 
			// vcd
			// 
			this.vcd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.vcd.Location = new System.Drawing.Point(8, 48);
			this.vcd.Name = "vcd";
			this.vcd.Size = new System.Drawing.Size(48, 16);
			this.vcd.TabIndex = 6;
			this.vcd.Text = "VCD";
			this.vcd.CheckedChanged += new System.EventHandler(this.vcd_CheckedChanged);
			// 
			// swf
			// 
			this.swf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.swf.Location = new System.Drawing.Point(104, 48);
			this.swf.Name = "swf";
			this.swf.Size = new System.Drawing.Size(52, 16);
			this.swf.TabIndex = 8;
			this.swf.Text = "SWF";
			this.swf.CheckedChanged += new System.EventHandler(this.swf_CheckedChanged);
			// 
			// asf
			// 
			this.asf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.asf.Location = new System.Drawing.Point(56, 32);
			this.asf.Name = "asf";
			this.asf.Size = new System.Drawing.Size(48, 16);
			this.asf.TabIndex = 4;
			this.asf.Text = "ASF";
			this.asf.CheckedChanged += new System.EventHandler(this.asf_CheckedChanged);
			// 
			// flv
			// 
			this.flv.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.flv.Location = new System.Drawing.Point(8, 32);
			this.flv.Name = "flv";
			this.flv.Size = new System.Drawing.Size(48, 16);
			this.flv.TabIndex = 3;
			this.flv.Text = "FLV";
			this.flv.CheckedChanged += new System.EventHandler(this.flv_CheckedChanged);
			// 
			// m4v
			// 
			this.m4v.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m4v.Location = new System.Drawing.Point(104, 32);
			this.m4v.Name = "m4v";
			this.m4v.Size = new System.Drawing.Size(52, 16);
			this.m4v.TabIndex = 5;
			this.m4v.Text = "M4V";
			this.m4v.CheckedChanged += new System.EventHandler(this.m4v_CheckedChanged);
			// 
			// mov
			// 
			this.mov.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.mov.Location = new System.Drawing.Point(56, 16);
			this.mov.Name = "mov";
			this.mov.Size = new System.Drawing.Size(48, 16);
			this.mov.TabIndex = 1;
			this.mov.Text = "MOV";
			this.mov.CheckedChanged += new System.EventHandler(this.mov_CheckedChanged);
			// 
			// mp4
			// 
			this.mp4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.mp4.Location = new System.Drawing.Point(8, 16);
			this.mp4.Name = "mp4";
			this.mp4.Size = new System.Drawing.Size(48, 16);
			this.mp4.TabIndex = 0;
			this.mp4.Text = "MP4";
			this.mp4.CheckedChanged += new System.EventHandler(this.mp4_CheckedChanged);
			// 
			// mpeg
			// 
			this.mpeg.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.mpeg.Location = new System.Drawing.Point(104, 16);
			this.mpeg.Name = "mpeg";
			this.mpeg.Size = new System.Drawing.Size(52, 16);
			this.mpeg.TabIndex = 2;
			this.mpeg.Text = "MPEG";
			this.mpeg.CheckedChanged += new System.EventHandler(this.mpeg_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 48);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 23);
			this.label1.TabIndex = 13;
			this.label1.Text = "End";
			// 
			// AnimationInfoControl
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.convertAviGroupBox);
			this.Controls.Add(this.outputFormatLabel);
			this.Controls.Add(this.endNumeric);
			this.Controls.Add(this.startNumeric);
			this.Controls.Add(this.advancedRadioButton);
			this.Controls.Add(this.webContentRadioButton);
			this.Controls.Add(this.smallMovieRadioButton);
			this.Controls.Add(this.cinemaRadioButton);
			this.Controls.Add(this.startLabel);
			this.Controls.Add(this.animationLimitsLabel);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "AnimationInfoControl";
			this.Size = new System.Drawing.Size(160, 168);
			this.convertAviGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		public IStickman App
		{
			get{return m_app;}
			set
			{
				m_app = value;
				// Every assignment loads from the document. With a null app or a null document the
				// call returns without touching any control.
				this.UpdateAnimationInfo(true);
			}
		}


		#endregion

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_updating)
				return;

			if(this.ValidateForm() == false)
			{
				return;
			}

			this.UpdateAnimationInfo(false);
			if(AnimationTypeChanged != null)
			{
				AnimationTypeChanged(this,new EventArgs());
			}
		}

		/// <summary>
		/// Needs App, its document and the AnimationInfo to be non-null, since nothing here checks
		/// them. Every type except WEB_CONTENT enables the format group. Setting each Checked fires
		/// the matching handler, which writes the same value back into the document. That also
		/// happens while m_updating is set, because those handlers ignore the flag.
		/// </summary>
		public void RefreshConvertAviTo()
		{
			AnimationInfo animationInfo = m_app.StickmanDocument.AnimationInfo;

			if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.ADVANCED)
			{
				convertAviGroupBox.Enabled = true;
			}
			else if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.SMALL_MOVIE)
			{
				convertAviGroupBox.Enabled = true;
			}
			else if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.CINEMA)
			{
				convertAviGroupBox.Enabled = true;
			}
			else if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.WEB_CONTENT)
			{
				convertAviGroupBox.Enabled = false;
			}

			mp4.Checked = animationInfo.MP4;
			m4v.Checked = animationInfo.M4V;
			mov.Checked = animationInfo.MOV;
			swf.Checked = animationInfo.SWF;
			mpeg.Checked = animationInfo.MPEG;
			vob.Checked = animationInfo.VOB;
			vcd.Checked = animationInfo.VCD;
			flv.Checked = animationInfo.FLV;
			asf.Checked = animationInfo.ASF;


		}
		/// <summary>
		/// Only the end box is flagged, never the start box. Any parse failure, such as empty text,
		/// letters or a number outside int range, is caught and treated like End before Start. For
		/// example, start "10" with end "5" fails, and start "5" with end "5" passes.
		/// </summary>
		private bool ValidateForm()
		{
			bool isOk = true;

			errorProvider.SetError(this.endNumeric, null);
			// Resetting the colour first clears the red left by an earlier failed check, so a pair
			// that is now valid looks normal again.
			endNumeric.BackColor = startNumeric.BackColor;

			try
			{
				int intStart = int.Parse(startNumeric.Text);
				int intEnd   = int.Parse(endNumeric.Text);
				if(intEnd < intStart)
				{
					errorProvider.SetError(this.endNumeric, "End must be greater or equal than Start");
					isOk = false;
					endNumeric.BackColor = Color.Red;
				}
			}
			catch
			{
				errorProvider.SetError(this.endNumeric, "End must be greater or equal than Start");
				isOk = false;
				endNumeric.BackColor = Color.Red;
			}

			return isOk;

		}

		/// <summary>
		/// Raised only after a validated write-back from a frame box or a type button, not from the
		/// format boxes or from a load.
		/// </summary>
		public event EventHandler AnimationTypeChanged;

	
		#region Public Methods
		/// <summary>
		/// With updateControls true it copies the document into the controls. With false it parses
		/// the boxes and stores them, plus the checked type, in the document. Both run under
		/// m_updating, so control changes made here do not re-enter through the handlers.
		/// </summary>
		public void UpdateAnimationInfo(bool updateControls)
		{
			if (m_app == null)
				return;

			if (m_updating)
				return;

			m_updating = true;

			if (m_app.StickmanDocument == null)
			{
				// Clearing the flag before this early return keeps it from blocking every later
				// call.
				this.m_updating = false;
				return;
			}


			AnimationInfo animationInfo = m_app.StickmanDocument.AnimationInfo;

			
			if(updateControls)
			{
				if(animationInfo != null)
				{	
					startNumeric.Text = animationInfo.Start.ToString();
					endNumeric.Text = animationInfo.End.ToString();
					if(animationInfo.AnimationType ==AnimationInfo.ANIMATION_TYPE.ADVANCED)
					{
						advancedRadioButton.Checked = true;
						convertAviGroupBox.Enabled = true;
					}
					else if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.SMALL_MOVIE)
					{
						smallMovieRadioButton.Checked = true;
						convertAviGroupBox.Enabled = true;
					}
					else if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.CINEMA)
					{
						cinemaRadioButton.Checked = true;
						convertAviGroupBox.Enabled = true;
					}
					else if(animationInfo.AnimationType == AnimationInfo.ANIMATION_TYPE.WEB_CONTENT)
					{
						// When web output has been switched off through WebContentEnable, a stored
						// WEB_CONTENT type is rewritten in the document to ADVANCED instead of
						// selecting a disabled button.
						if(webContentRadioButton.Enabled)
						{
							webContentRadioButton.Checked = true;
						}
						else
						{
							animationInfo.AnimationType = AnimationInfo.ANIMATION_TYPE.ADVANCED;
							advancedRadioButton.Checked = true;
						}
						
						convertAviGroupBox.Enabled = false;
					}
					RefreshConvertAviTo();
				}
			}
			else
			{
				// Validated again here because this branch does not depend on the handler having
				// checked first. On failure the document keeps its old values. animationInfo is
				// used here without a null check.
				if(this.ValidateForm())
				{
					animationInfo.Start = int.Parse(startNumeric.Text);
					animationInfo.End = int.Parse(endNumeric.Text);
					// Every successful write-back marks the animation as having an end, even when
					// End did not change.
					animationInfo.HasEnding = true;
					if(advancedRadioButton.Checked)
					{
						animationInfo.AnimationType =AnimationInfo.ANIMATION_TYPE.ADVANCED;
					}
					else if(smallMovieRadioButton.Checked)
					{
						animationInfo.AnimationType =AnimationInfo.ANIMATION_TYPE.SMALL_MOVIE;
					}
					else if(cinemaRadioButton.Checked)
					{
						animationInfo.AnimationType =AnimationInfo.ANIMATION_TYPE.CINEMA;
					}
					else if(webContentRadioButton.Checked)
					{
						animationInfo.AnimationType =AnimationInfo.ANIMATION_TYPE.WEB_CONTENT;
					}
				}
			}
			this.m_updating = false;
		}

		
		#endregion

		/// <summary>
		/// Changing this does not refresh the buttons. The WEB_CONTENT fallback only takes effect
		/// on the next UpdateAnimationInfo(true).
		/// </summary>
		public bool WebContentEnable
		{
			get{return webContentRadioButton.Enabled;}
			set{webContentRadioButton.Enabled = value;}
		}

		private void advancedRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_updating)
				return;

			// Switching radio buttons fires CheckedChanged on both the button losing the check and
			// the one gaining it. Returning here lets only the gaining button write back, so the
			// event is raised once per switch.
			if(advancedRadioButton.Checked == false) 
				return;
			
			if(this.ValidateForm() == false)
			{
				return;
			}
			
			this.UpdateAnimationInfo(false);
			if(AnimationTypeChanged != null)
			{
				AnimationTypeChanged(this,new EventArgs());
			}			
		}

		/// <summary>
		/// Same pattern as the advanced handler: act only on the newly checked button, validate,
		/// write back, then notify.
		/// </summary>
		private void smallMovieRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_updating)
				return;

			if(smallMovieRadioButton.Checked == false) 
				return;
			
			if(this.ValidateForm() == false)
			{
				return;
			}
			
			this.UpdateAnimationInfo(false);
			if(AnimationTypeChanged != null)
			{
				AnimationTypeChanged(this,new EventArgs());
			}						
		}

		private void cinemaRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_updating)
				return;

			if(cinemaRadioButton.Checked == false) 
				return;
			
			if(this.ValidateForm() == false)
			{
				return;
			}
			
			this.UpdateAnimationInfo(false);
			if(AnimationTypeChanged != null)
			{
				AnimationTypeChanged(this,new EventArgs());
			}						
		}

		private void webContentRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_updating)
				return;

			if(webContentRadioButton.Checked == false) 
				return;
			
			if(this.ValidateForm() == false)
			{
				return;
			}
			
			this.UpdateAnimationInfo(false);
			if(AnimationTypeChanged != null)
			{
				AnimationTypeChanged(this,new EventArgs());
			}						
		}

		/// <summary>
		/// Fires on every keystroke. Partial input such as an empty box fails validation, so
		/// nothing is written until both boxes parse and End is at least Start.
		/// </summary>
		private void startNumeric_TextChanged(object sender, System.EventArgs e)
		{
			if (m_updating)
				return;

			if(this.ValidateForm() == false)
			{
				return;
			}
			
			this.UpdateAnimationInfo(false);
			if(AnimationTypeChanged != null)
			{
				AnimationTypeChanged(this,new EventArgs());
			}									
		}

		/// <summary>
		/// Mirrors the start handler, so an edit to either box rechecks the whole pair.
		/// </summary>
		private void endNumeric_TextChanged(object sender, System.EventArgs e)
		{
			if (m_updating)
				return;

			if(this.ValidateForm() == false)
			{
				return;
			}
			
			this.UpdateAnimationInfo(false);
			if(AnimationTypeChanged != null)
			{
				AnimationTypeChanged(this,new EventArgs());
			}			
		}

		/// <summary>
		/// The format handlers write straight to the document, with no m_updating guard or
		/// validation, and assume App and its document are already set. RefreshConvertAviTo
		/// triggers them too when it sets Checked.
		/// </summary>
		private void mp4_CheckedChanged(object sender, System.EventArgs e)
		{		
			m_app.StickmanDocument.AnimationInfo.MP4 = mp4.Checked;
		}

		private void mov_CheckedChanged(object sender, System.EventArgs e)
		{
			m_app.StickmanDocument.AnimationInfo.MOV = mov.Checked;
		}

		private void mpeg_CheckedChanged(object sender, System.EventArgs e)
		{
			m_app.StickmanDocument.AnimationInfo.MPEG = mpeg.Checked;		
		}

		private void flv_CheckedChanged(object sender, System.EventArgs e)
		{
			m_app.StickmanDocument.AnimationInfo.FLV = flv.Checked;			
		}

		private void asf_CheckedChanged(object sender, System.EventArgs e)
		{
			m_app.StickmanDocument.AnimationInfo.ASF = asf.Checked;
		}

		private void m4v_CheckedChanged(object sender, System.EventArgs e)
		{
			m_app.StickmanDocument.AnimationInfo.M4V = m4v.Checked;
		}

		private void vcd_CheckedChanged(object sender, System.EventArgs e)
		{
			m_app.StickmanDocument.AnimationInfo.VCD = vcd.Checked;
		}

		private void vob_CheckedChanged(object sender, System.EventArgs e)
		{
			m_app.StickmanDocument.AnimationInfo.VOB = vob.Checked;
		}

		private void swf_CheckedChanged(object sender, System.EventArgs e)
		{
			m_app.StickmanDocument.AnimationInfo.SWF = swf.Checked;
		}



	}
}

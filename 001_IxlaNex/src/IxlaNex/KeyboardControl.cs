/*
 * A WinForms user control that shows the 26 letters A to Z as buttons. The constructor maps each
 * letter string to its button and sends every button's Click to one handler, which raises
 * KeyPoseSelected with that letter. Callers set KeyControlManager and Path and then call
 * RefreshData. RefreshData asks the manager for a pose for each letter under that path and
 * recolors each button by whether one exists. IsValidKey checks a string against the same letter
 * table.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace IxlaNex
{

	/// <summary>
	/// InitializeComponent lays the buttons out in three rows of 24x24 buttons at y 0, 24 and 48.
	/// Each row starts 8 pixels further right than the one above (Q at x 0, A at 8, Z at 16), so
	/// ten keys fill the 240-pixel width and three rows fill the 72-pixel height.
	/// </summary>
	public class KeyboardControl : UserControl
	{
        /// <summary>
        /// Carries the letter of the clicked button, taken from its Text, which matches that
        /// button's key in the letter table.
        /// </summary>
        public class KeyPoseEventArgs : System.EventArgs
        {
            private string m_key;
            public string Key{get{return m_key;}}
            public KeyPoseEventArgs(string key)
            {
                m_key = key;
            }
        }
        public delegate void KeyPoseEventHandler(object sender, KeyPoseEventArgs e);

        private System.Windows.Forms.Button nButton;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Maps a single uppercase letter string to its button; RefreshData, IsValidKey and the
		/// constructor all read this one table.
		/// </summary>
		private System.Collections.Hashtable m_buttons = new Hashtable();
        
        public KeyboardControl()
		{
            // The button fields are first assigned here, so the table can only be filled after
            // this call.
            InitializeComponent();
            m_buttons.Add("A", aButton);
            m_buttons.Add("B", bButton);
            m_buttons.Add("C", cButton);
            m_buttons.Add("D", dButton);
            m_buttons.Add("E", eButton);
            m_buttons.Add("F", fButton);
            m_buttons.Add("G", gButton);
            m_buttons.Add("H", hButton);
            m_buttons.Add("I", iButton);
            m_buttons.Add("J", jButton);
            m_buttons.Add("K", kButton);
            m_buttons.Add("L", lButton);
            m_buttons.Add("M", mButton);
            m_buttons.Add("N", nButton);
            m_buttons.Add("O", oButton);
            m_buttons.Add("P", pButton);
            m_buttons.Add("Q", qButton);
            m_buttons.Add("R", rButton);
            m_buttons.Add("S", sButton);
            m_buttons.Add("T", tButton);
            m_buttons.Add("U", uButton);
            m_buttons.Add("V", vButton);
            m_buttons.Add("W", wButton);
            m_buttons.Add("X", xButton);
            m_buttons.Add("Y", yButton);
            m_buttons.Add("Z", zButton);
            
            // Hashtable.Add throws on a duplicate key, so each button appears once and gets
            // exactly one Click handler; the enumeration order is not defined.
            foreach(DictionaryEntry e in m_buttons)
            {
                Button b = (Button)e.Value;
                b.Click += new EventHandler(button_Click);
            }
		}
        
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
            this.nButton = new System.Windows.Forms.Button();
            this.bButton = new System.Windows.Forms.Button();
            this.vButton = new System.Windows.Forms.Button();
            this.cButton = new System.Windows.Forms.Button();
            this.xButton = new System.Windows.Forms.Button();
            this.zButton = new System.Windows.Forms.Button();
            this.lButton = new System.Windows.Forms.Button();
            this.kButton = new System.Windows.Forms.Button();
            this.jButton = new System.Windows.Forms.Button();
            this.hButton = new System.Windows.Forms.Button();
            this.gButton = new System.Windows.Forms.Button();
            this.fButton = new System.Windows.Forms.Button();
            this.dButton = new System.Windows.Forms.Button();
            this.sButton = new System.Windows.Forms.Button();
            this.aButton = new System.Windows.Forms.Button();
            this.pButton = new System.Windows.Forms.Button();
            this.oButton = new System.Windows.Forms.Button();
            this.iButton = new System.Windows.Forms.Button();
            this.uButton = new System.Windows.Forms.Button();
            this.yButton = new System.Windows.Forms.Button();
            this.tButton = new System.Windows.Forms.Button();
            this.rButton = new System.Windows.Forms.Button();
            this.eButton = new System.Windows.Forms.Button();
            this.wButton = new System.Windows.Forms.Button();
            this.qButton = new System.Windows.Forms.Button();
            this.mButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // nButton
            // 
            this.nButton.BackColor = System.Drawing.SystemColors.Control;
            this.nButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.nButton.Location = new System.Drawing.Point(136, 48);
            this.nButton.Name = "nButton";
            this.nButton.Size = new System.Drawing.Size(24, 24);
            this.nButton.TabIndex = 58;
            this.nButton.Text = "N";
            // 
            // bButton
            // 
            this.bButton.BackColor = System.Drawing.SystemColors.Control;
            this.bButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.bButton.Location = new System.Drawing.Point(112, 48);
            this.bButton.Name = "bButton";
            this.bButton.Size = new System.Drawing.Size(24, 24);
            this.bButton.TabIndex = 57;
            this.bButton.Text = "B";
            // 
            // vButton
            // 
            this.vButton.BackColor = System.Drawing.SystemColors.Control;
            this.vButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.vButton.Location = new System.Drawing.Point(88, 48);
            this.vButton.Name = "vButton";
            this.vButton.Size = new System.Drawing.Size(24, 24);
            this.vButton.TabIndex = 56;
            this.vButton.Text = "V";
            // 
            // cButton
            // 
            this.cButton.BackColor = System.Drawing.SystemColors.Control;
            this.cButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cButton.Location = new System.Drawing.Point(64, 48);
            this.cButton.Name = "cButton";
            this.cButton.Size = new System.Drawing.Size(24, 24);
            this.cButton.TabIndex = 55;
            this.cButton.Text = "C";
            // 
            // xButton
            // 
            this.xButton.BackColor = System.Drawing.SystemColors.Control;
            this.xButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.xButton.Location = new System.Drawing.Point(40, 48);
            this.xButton.Name = "xButton";
            this.xButton.Size = new System.Drawing.Size(24, 24);
            this.xButton.TabIndex = 54;
            this.xButton.Text = "X";
            // 
            // zButton
            // 
            this.zButton.BackColor = System.Drawing.SystemColors.Control;
            this.zButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.zButton.Location = new System.Drawing.Point(16, 48);
            this.zButton.Name = "zButton";
            this.zButton.Size = new System.Drawing.Size(24, 24);
            this.zButton.TabIndex = 53;
            this.zButton.Text = "Z";
            // 
            // lButton
            // 
            this.lButton.BackColor = System.Drawing.SystemColors.Control;
            this.lButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lButton.Location = new System.Drawing.Point(200, 24);
            this.lButton.Name = "lButton";
            this.lButton.Size = new System.Drawing.Size(24, 24);
            this.lButton.TabIndex = 52;
            this.lButton.Text = "L";
            // 
            // kButton
            // 
            this.kButton.BackColor = System.Drawing.SystemColors.Control;
            this.kButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.kButton.Location = new System.Drawing.Point(176, 24);
            this.kButton.Name = "kButton";
            this.kButton.Size = new System.Drawing.Size(24, 24);
            this.kButton.TabIndex = 51;
            this.kButton.Text = "K";
            // 
            // jButton
            // 
            this.jButton.BackColor = System.Drawing.SystemColors.Control;
            this.jButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.jButton.Location = new System.Drawing.Point(152, 24);
            this.jButton.Name = "jButton";
            this.jButton.Size = new System.Drawing.Size(24, 24);
            this.jButton.TabIndex = 50;
            this.jButton.Text = "J";
            // 
            // hButton
            // 
            this.hButton.BackColor = System.Drawing.SystemColors.Control;
            this.hButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.hButton.Location = new System.Drawing.Point(128, 24);
            this.hButton.Name = "hButton";
            this.hButton.Size = new System.Drawing.Size(24, 24);
            this.hButton.TabIndex = 49;
            this.hButton.Text = "H";
            // 
            // gButton
            // 
            this.gButton.BackColor = System.Drawing.SystemColors.Control;
            this.gButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.gButton.Location = new System.Drawing.Point(104, 24);
            this.gButton.Name = "gButton";
            this.gButton.Size = new System.Drawing.Size(24, 24);
            this.gButton.TabIndex = 48;
            this.gButton.Text = "G";
            // 
            // fButton
            // 
            this.fButton.BackColor = System.Drawing.SystemColors.Control;
            this.fButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.fButton.Location = new System.Drawing.Point(80, 24);
            this.fButton.Name = "fButton";
            this.fButton.Size = new System.Drawing.Size(24, 24);
            this.fButton.TabIndex = 47;
            this.fButton.Text = "F";
            // 
            // dButton
            // 
            this.dButton.BackColor = System.Drawing.SystemColors.Control;
            this.dButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.dButton.Location = new System.Drawing.Point(56, 24);
            this.dButton.Name = "dButton";
            this.dButton.Size = new System.Drawing.Size(24, 24);
            this.dButton.TabIndex = 46;
            this.dButton.Text = "D";
            // 
            // sButton
            // 
            this.sButton.BackColor = System.Drawing.SystemColors.Control;
            this.sButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.sButton.Location = new System.Drawing.Point(32, 24);
            this.sButton.Name = "sButton";
            this.sButton.Size = new System.Drawing.Size(24, 24);
            this.sButton.TabIndex = 45;
            this.sButton.Text = "S";
            // 
            // aButton
            // 
            this.aButton.BackColor = System.Drawing.SystemColors.Control;
            this.aButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.aButton.Location = new System.Drawing.Point(8, 24);
            this.aButton.Name = "aButton";
            this.aButton.Size = new System.Drawing.Size(24, 24);
            this.aButton.TabIndex = 44;
            this.aButton.Text = "A";
            // 
            // pButton
            // 
            this.pButton.BackColor = System.Drawing.SystemColors.Control;
            this.pButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.pButton.Location = new System.Drawing.Point(216, 0);
            this.pButton.Name = "pButton";
            this.pButton.Size = new System.Drawing.Size(24, 24);
            this.pButton.TabIndex = 43;
            this.pButton.Text = "P";
            // 
            // oButton
            // 
            this.oButton.BackColor = System.Drawing.SystemColors.Control;
            this.oButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.oButton.Location = new System.Drawing.Point(192, 0);
            this.oButton.Name = "oButton";
            this.oButton.Size = new System.Drawing.Size(24, 24);
            this.oButton.TabIndex = 42;
            this.oButton.Text = "O";
            // 
            // iButton
            // 
            this.iButton.BackColor = System.Drawing.SystemColors.Control;
            this.iButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.iButton.Location = new System.Drawing.Point(168, 0);
            this.iButton.Name = "iButton";
            this.iButton.Size = new System.Drawing.Size(24, 24);
            this.iButton.TabIndex = 41;
            this.iButton.Text = "I";
            // 
            // uButton
            // 
            this.uButton.BackColor = System.Drawing.SystemColors.Control;
            this.uButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.uButton.Location = new System.Drawing.Point(144, 0);
            this.uButton.Name = "uButton";
            this.uButton.Size = new System.Drawing.Size(24, 24);
            this.uButton.TabIndex = 40;
            this.uButton.Text = "U";
            // 
            // yButton
            // 
            this.yButton.BackColor = System.Drawing.SystemColors.Control;
            this.yButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.yButton.Location = new System.Drawing.Point(120, 0);
            this.yButton.Name = "yButton";
            this.yButton.Size = new System.Drawing.Size(24, 24);
            this.yButton.TabIndex = 39;
            this.yButton.Text = "Y";
            // 
            // tButton
            // 
            this.tButton.BackColor = System.Drawing.SystemColors.Control;
            this.tButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.tButton.Location = new System.Drawing.Point(96, 0);
            this.tButton.Name = "tButton";
            this.tButton.Size = new System.Drawing.Size(24, 24);
            this.tButton.TabIndex = 38;
            this.tButton.Text = "T";
            // 
            // rButton
            // 
            this.rButton.BackColor = System.Drawing.SystemColors.Control;
            this.rButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.rButton.Location = new System.Drawing.Point(72, 0);
            this.rButton.Name = "rButton";
            this.rButton.Size = new System.Drawing.Size(24, 24);
            this.rButton.TabIndex = 37;
            this.rButton.Text = "R";
            // 
            // eButton
            // 
            this.eButton.BackColor = System.Drawing.SystemColors.Control;
            this.eButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.eButton.Location = new System.Drawing.Point(48, 0);
            this.eButton.Name = "eButton";
            this.eButton.Size = new System.Drawing.Size(24, 24);
            this.eButton.TabIndex = 36;
            this.eButton.Text = "E";
            // 
            // wButton
            // 
            this.wButton.BackColor = System.Drawing.SystemColors.Control;
            this.wButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.wButton.Location = new System.Drawing.Point(24, 0);
            this.wButton.Name = "wButton";
            this.wButton.Size = new System.Drawing.Size(24, 24);
            this.wButton.TabIndex = 35;
            this.wButton.Text = "W";
            // 
            // qButton
            // 
            this.qButton.BackColor = System.Drawing.SystemColors.Control;
            this.qButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.qButton.Location = new System.Drawing.Point(0, 0);
            this.qButton.Name = "qButton";
            this.qButton.Size = new System.Drawing.Size(24, 24);
            this.qButton.TabIndex = 34;
            this.qButton.Text = "Q";
            // 
            // mButton
            // 
            this.mButton.BackColor = System.Drawing.SystemColors.Control;
            this.mButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.mButton.Location = new System.Drawing.Point(160, 48);
            this.mButton.Name = "mButton";
            this.mButton.Size = new System.Drawing.Size(24, 24);
            this.mButton.TabIndex = 59;
            this.mButton.Text = "M";
            // 
            // KeyboardControl
            // 
            this.Controls.Add(this.mButton);
            this.Controls.Add(this.nButton);
            this.Controls.Add(this.bButton);
            this.Controls.Add(this.vButton);
            this.Controls.Add(this.cButton);
            this.Controls.Add(this.xButton);
            this.Controls.Add(this.zButton);
            this.Controls.Add(this.lButton);
            this.Controls.Add(this.kButton);
            this.Controls.Add(this.jButton);
            this.Controls.Add(this.hButton);
            this.Controls.Add(this.gButton);
            this.Controls.Add(this.fButton);
            this.Controls.Add(this.dButton);
            this.Controls.Add(this.sButton);
            this.Controls.Add(this.aButton);
            this.Controls.Add(this.pButton);
            this.Controls.Add(this.oButton);
            this.Controls.Add(this.iButton);
            this.Controls.Add(this.uButton);
            this.Controls.Add(this.yButton);
            this.Controls.Add(this.tButton);
            this.Controls.Add(this.rButton);
            this.Controls.Add(this.eButton);
            this.Controls.Add(this.wButton);
            this.Controls.Add(this.qButton);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Name = "KeyboardControl";
            this.Size = new System.Drawing.Size(240, 72);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button bButton;
        private System.Windows.Forms.Button vButton;
        private System.Windows.Forms.Button cButton;
        private System.Windows.Forms.Button xButton;
        private System.Windows.Forms.Button zButton;
        private System.Windows.Forms.Button lButton;
        private System.Windows.Forms.Button kButton;
        private System.Windows.Forms.Button jButton;
        private System.Windows.Forms.Button hButton;
        private System.Windows.Forms.Button gButton;
        private System.Windows.Forms.Button fButton;
        private System.Windows.Forms.Button dButton;
        private System.Windows.Forms.Button sButton;
        private System.Windows.Forms.Button aButton;
        private System.Windows.Forms.Button pButton;
        private System.Windows.Forms.Button oButton;
        private System.Windows.Forms.Button iButton;
        private System.Windows.Forms.Button uButton;
        private System.Windows.Forms.Button yButton;
        private System.Windows.Forms.Button tButton;
        private System.Windows.Forms.Button rButton;
        private System.Windows.Forms.Button eButton;
        private System.Windows.Forms.Button wButton;
        private System.Windows.Forms.Button qButton;
        private System.Windows.Forms.Button mButton;
        
		/// <summary>
		/// Read only by RefreshData; it must be set before that call, or kcm.GetPose throws on a
		/// null reference.
		/// </summary>
		private KeyControlManager m_manager;
        private string m_path;

        public event KeyPoseEventHandler KeyPoseSelected;
        
        public KeyControlManager KeyControlManager
        {
            get{return m_manager;}
            set{m_manager = value;}
        }
        
        public string Path
        {
            get{return m_path;}
            set{m_path = value;}
        }
        
        /// <summary>
        /// For example, if GetPose(path, "Q") returns a pose, the Q button is refreshed with true,
        /// and letters with no pose are refreshed with false.
        /// </summary>
        public void RefreshData()
        {
            KeyControlManager kcm = m_manager;
            string path = m_path;
            foreach(DictionaryEntry de in m_buttons)
            {
                string key = (string)de.Key;
                Button button = (Button)de.Value;
                KeyControlManager.ControlPointPose pose = 
                    kcm.GetPose(path, key);
                if(pose != null)
                {
                    StickmanLayout.Colors.RefreshButton(button, true);
                }
                else
                {
                    StickmanLayout.Colors.RefreshButton(button, false);
                }
            }
        }
        
        /// <summary>
        /// Hashtable compares string keys case-sensitively, so "a" returns false while "A" returns
        /// true.
        /// </summary>
        public bool IsValidKey(string key)
        {
            if(m_buttons.Contains(key))
            {
                return true;
            }
            return false;
        }
        
        private void button_Click(object sender, EventArgs e)
        {
            // The check skips raising the event when no handler is attached, which would otherwise
            // throw.
            if(KeyPoseSelected != null)
            {
                KeyPoseSelected(this, new KeyPoseEventArgs(((Button)sender).Text));
            }
        }
	}
}

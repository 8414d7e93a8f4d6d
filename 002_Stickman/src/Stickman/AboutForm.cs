/*
 * A fixed-size about dialog. InitializeComponent builds four white labels on a steel-blue
 * background and loads the icon from the form's resources. The Load handler then replaces the
 * creator line, the window caption and the product label, so the designer texts for those three
 * are seen only until the form loads.
 */
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using IxlaNex;

namespace Stickman
{
  public class AboutForm : System.Windows.Forms.Form
  {
    private System.ComponentModel.IContainer components = null;

    public AboutForm()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Releases the designer container only on an explicit dispose, not from the finalizer path,
    /// then lets the base form finish.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    internal System.Windows.Forms.Label productLabel;
    internal System.Windows.Forms.Label createdLabel;
    internal System.Windows.Forms.Label Label3;
    internal System.Windows.Forms.LinkLabel LinkLabel1;
    
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
      this.productLabel = new System.Windows.Forms.Label();
      this.createdLabel = new System.Windows.Forms.Label();
      this.Label3 = new System.Windows.Forms.Label();
      this.LinkLabel1 = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // productLabel
      // 
      this.productLabel.BackColor = System.Drawing.Color.Transparent;
      this.productLabel.Font = new System.Drawing.Font("Verdana", 27.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.productLabel.ForeColor = System.Drawing.Color.White;
      this.productLabel.Location = new System.Drawing.Point(8, 32);
      this.productLabel.Name = "productLabel";
      this.productLabel.Size = new System.Drawing.Size(288, 64);
      this.productLabel.TabIndex = 0;
      this.productLabel.Text = "Stickman 4.2";
      // 
      // createdLabel
      // 
      this.createdLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.createdLabel.ForeColor = System.Drawing.Color.White;
      this.createdLabel.Location = new System.Drawing.Point(48, 104);
      this.createdLabel.Name = "createdLabel";
      this.createdLabel.Size = new System.Drawing.Size(224, 16);
      this.createdLabel.TabIndex = 1;
      this.createdLabel.Text = "created by Zalrotra Caltania, Foldline Studio";
      // 
      // Label3
      // 
      this.Label3.BackColor = System.Drawing.Color.Transparent;
      this.Label3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Label3.ForeColor = System.Drawing.Color.White;
      this.Label3.Location = new System.Drawing.Point(32, 8);
      this.Label3.Name = "Label3";
      this.Label3.Size = new System.Drawing.Size(216, 16);
      this.Label3.TabIndex = 2;
      this.Label3.Text = "Stickman© All Rights Reserved";
      // 
      // LinkLabel1
      // 
      this.LinkLabel1.ActiveLinkColor = System.Drawing.Color.White;
      this.LinkLabel1.LinkColor = System.Drawing.Color.White;
      this.LinkLabel1.Location = new System.Drawing.Point(88, 120);
      this.LinkLabel1.Name = "LinkLabel1";
      this.LinkLabel1.Size = new System.Drawing.Size(136, 23);
      this.LinkLabel1.TabIndex = 3;
      this.LinkLabel1.TabStop = true;
      this.LinkLabel1.Text = "www.foldline.example";
      this.LinkLabel1.VisitedLinkColor = System.Drawing.Color.White;
      // 
      // AboutForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
      this.BackColor = System.Drawing.Color.SteelBlue;
      this.ClientSize = new System.Drawing.Size(290, 152);
      this.Controls.Add(this.LinkLabel1);
      this.Controls.Add(this.Label3);
      this.Controls.Add(this.createdLabel);
      this.Controls.Add(this.productLabel);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AboutForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "About Stickman";
      this.Load += new System.EventHandler(this.AboutForm_Load);
      this.ResumeLayout(false);
      
    }

    /// <summary>
    /// Runs after InitializeComponent, so these assignments override the designer texts; each
    /// string array supplies the values Language.RequiredFields combines with its template.
    /// </summary>
    private void AboutForm_Load(object sender, System.EventArgs e)
    {
      createdLabel.Text = Language.RequiredFields(Language.About.CREATED_BY, new String[2]
        {
          "Alex Example",
          "Brightframe Studio"
        });
      this.Text = Language.RequiredFields(Language.About.ABOUT_STICKMAN, new String[1]
        {
          "Stickman"
        });
      // String concatenation converts both integers, giving the product name, a space and a dotted
      // number.
      productLabel.Text = "Stickman " + 4 + "." + 9;
    }
    /// <summary>
    /// Any exception from Process.Start is swallowed, so a failed launch leaves the dialog open and
    /// silent.
    /// </summary>
    private void LinkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        System.Diagnostics.Process.Start("http://www.foldline.example");
      }
      catch
      {

      }
    }
  }
}

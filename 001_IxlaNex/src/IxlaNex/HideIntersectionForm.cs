/*
 * Builds a text expression that excludes the intersection of user-chosen shapes from an infinite
 * region, optionally wrapped in a transform. The user picks elements in a draw-order tree. A
 * matrix element sets the outer transform, and shape elements are added to a list, each carrying
 * the matrix names found above it in the tree. When OK is clicked, the list and the outer
 * transform are turned into nested Exclude, Transform, Intersect and InvTransform calls, which are
 * exposed through Expression. The form also acts as the IBaseApp host for its DrawOrderControl.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using OdbLib;

namespace IxlaNex
{
	/// <summary>
	/// Dialog that builds an expression hiding the intersection of selected shapes.
	/// </summary>
	public class HideIntersectionForm : System.Windows.Forms.Form, IBaseApp
	{
		/// <summary>
		/// Pairs a chosen draw operation with the names of the matrix operations found on its tree
		/// node and above it, ordered from the node up to the root; ToString supplies the list
		/// box's display text.
		/// </summary>
		private class ShapeListItem
		{
			private IDrawOperation m_op;
			/// <summary>
			/// Non-empty only when the shape sits under a matrix operation; okButton_Click then
			/// wraps its region in InvTransform followed by these names in this order.
			/// </summary>
			private ArrayList m_transform;

			public string Name
			{
				get { return m_op.Tag.Name; }
			}

			public IDrawOperation Op
			{
				get { return m_op; }
			}

			public ArrayList Transform
			{
				get { return m_transform; }
			}

			public override string ToString()
			{
				return m_op.Tag.Name;
			}

			public ShapeListItem(IDrawOperation op, ArrayList transform)
			{
				m_op = op;
				m_transform = transform;
			}
		}

		internal DrawOrderControl drawOrderControl;
		internal System.Windows.Forms.Button setTransformButton;
		internal System.Windows.Forms.Button addShapeButton;
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.ListBox shapesListBox;
		internal System.Windows.Forms.Button okButton;
		internal System.Windows.Forms.Button cancel;
		internal System.Windows.Forms.Button unionButton;
		private System.Windows.Forms.ContextMenu shapeMenu;
		private System.Windows.Forms.MenuItem removeShapeMenuItem;
        internal System.Windows.Forms.Button clearTransformButton;
        internal System.Windows.Forms.Label transformLabel;
		/// <summary>
		/// Shared by both the Doc and QuarinoDocument properties; SetSuggestedTransform reads it,
		/// so it must be set before that call.
		/// </summary>
		private QuarinoDocument m_doc;
        /// <summary>
        /// Stays null until OK is clicked, so callers should read Expression only after a
        /// DialogResult of OK.
        /// </summary>
        private string m_expression;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Names of matrix operations from the chosen transform's node up to the root; an empty
		/// list means no outer Transform wrapper is emitted.
		/// </summary>
		private ArrayList m_transformMatrices = new ArrayList();

		public HideIntersectionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Load += new System.EventHandler(HideIntersectionForm_Load);
			this.addShapeButton.Click += new System.EventHandler(this.addShapeButton_Click);
            drawOrderControl.SelectedDrawOperationChanged += new DrawOrderControl.SelectedDrawOperationChangedEventHandler(this.drawOrderControl_SelectedDrawOperationChanged);
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.setTransformButton.Click += new System.EventHandler(this.setTransformButton_Click);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) 
				{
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
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HideIntersectionForm));
            this.drawOrderControl = new IxlaNex.DrawOrderControl();
            this.setTransformButton = new System.Windows.Forms.Button();
            this.addShapeButton = new System.Windows.Forms.Button();
            this.Label1 = new System.Windows.Forms.Label();
            this.transformLabel = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.shapesListBox = new System.Windows.Forms.ListBox();
            this.shapeMenu = new System.Windows.Forms.ContextMenu();
            this.removeShapeMenuItem = new System.Windows.Forms.MenuItem();
            this.okButton = new System.Windows.Forms.Button();
            this.unionButton = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.clearTransformButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // drawOrderControl
            // 
            this.drawOrderControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.drawOrderControl.App = null;
            this.drawOrderControl.ButtonColor = System.Drawing.SystemColors.Control;
            this.drawOrderControl.Editable = false;
            this.drawOrderControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.drawOrderControl.Location = new System.Drawing.Point(8, 8);
            this.drawOrderControl.Name = "drawOrderControl";
            this.drawOrderControl.SelectedDrawOperation = null;
            this.drawOrderControl.ShowDelete = false;
            this.drawOrderControl.ShowDuplicate = false;
            this.drawOrderControl.ShowUnParent = false;
            this.drawOrderControl.Size = new System.Drawing.Size(312, 200);
            this.drawOrderControl.TabIndex = 0;
            // 
            // setTransformButton
            // 
            this.setTransformButton.BackColor = System.Drawing.SystemColors.Control;
            this.setTransformButton.Enabled = false;
            this.setTransformButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.setTransformButton.Location = new System.Drawing.Point(16, 184);
            this.setTransformButton.Name = "setTransformButton";
            this.setTransformButton.Size = new System.Drawing.Size(136, 23);
            this.setTransformButton.TabIndex = 1;
            this.setTransformButton.Text = "Set Transform";
            // 
            // addShapeButton
            // 
            this.addShapeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addShapeButton.BackColor = System.Drawing.SystemColors.Control;
            this.addShapeButton.Enabled = false;
            this.addShapeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.addShapeButton.Location = new System.Drawing.Point(176, 184);
            this.addShapeButton.Name = "addShapeButton";
            this.addShapeButton.Size = new System.Drawing.Size(136, 23);
            this.addShapeButton.TabIndex = 2;
            this.addShapeButton.Text = "Add Shape";
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(16, 216);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(96, 23);
            this.Label1.TabIndex = 3;
            this.Label1.Text = "Transform";
            // 
            // transformLabel
            // 
            this.transformLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.transformLabel.BackColor = System.Drawing.Color.White;
            this.transformLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.transformLabel.Location = new System.Drawing.Point(120, 216);
            this.transformLabel.Name = "transformLabel";
            this.transformLabel.Size = new System.Drawing.Size(144, 23);
            this.transformLabel.TabIndex = 4;
            // 
            // Label3
            // 
            this.Label3.Location = new System.Drawing.Point(16, 248);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(96, 23);
            this.Label3.TabIndex = 5;
            this.Label3.Text = "Shapes";
            // 
            // shapesListBox
            // 
            this.shapesListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.shapesListBox.ContextMenu = this.shapeMenu;
            this.shapesListBox.IntegralHeight = false;
            this.shapesListBox.Location = new System.Drawing.Point(120, 248);
            this.shapesListBox.Name = "shapesListBox";
            this.shapesListBox.Size = new System.Drawing.Size(192, 88);
            this.shapesListBox.TabIndex = 6;
            // 
            // shapeMenu
            // 
            this.shapeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.removeShapeMenuItem});
            // 
            // removeShapeMenuItem
            // 
            this.removeShapeMenuItem.Index = 0;
            this.removeShapeMenuItem.Text = "Remove Shape";
            this.removeShapeMenuItem.Click += new System.EventHandler(this.removeShapeMenuItem_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.BackColor = System.Drawing.SystemColors.Control;
            this.okButton.Enabled = false;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.okButton.Location = new System.Drawing.Point(160, 344);
            this.okButton.Name = "okButton";
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            // 
            // unionButton
            // 
            this.unionButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unionButton.BackColor = System.Drawing.SystemColors.Control;
            this.unionButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.unionButton.Location = new System.Drawing.Point(16, 344);
            this.unionButton.Name = "unionButton";
            this.unionButton.Size = new System.Drawing.Size(72, 23);
            this.unionButton.TabIndex = 8;
            this.unionButton.Text = "Union >>";
            this.unionButton.Visible = false;
            // 
            // cancel
            // 
            this.cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel.BackColor = System.Drawing.SystemColors.Control;
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancel.Location = new System.Drawing.Point(240, 344);
            this.cancel.Name = "cancel";
            this.cancel.TabIndex = 9;
            this.cancel.Text = "Cancel";
            // 
            // clearTransformButton
            // 
            this.clearTransformButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.clearTransformButton.BackColor = System.Drawing.SystemColors.Control;
            this.clearTransformButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.clearTransformButton.Location = new System.Drawing.Point(264, 216);
            this.clearTransformButton.Name = "clearTransformButton";
            this.clearTransformButton.Size = new System.Drawing.Size(48, 23);
            this.clearTransformButton.TabIndex = 10;
            this.clearTransformButton.Text = "Clear";
            this.clearTransformButton.Click += new System.EventHandler(this.clearTransformButton_Click);
            // 
            // HideIntersectionForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(328, 382);
            this.Controls.Add(this.clearTransformButton);
            this.Controls.Add(this.cancel);
            this.Controls.Add(this.unionButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.shapesListBox);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.transformLabel);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.addShapeButton);
            this.Controls.Add(this.setTransformButton);
            this.Controls.Add(this.drawOrderControl);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "HideIntersectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hide Intersection";
            this.ResumeLayout(false);

        }
		#endregion

        public string Expression
        {
            get { return m_expression; }
        }

        public QuarinoDocument Doc
        {
            get { return m_doc; }
            set { m_doc = value; }
        }

		private void HideIntersectionForm_Load(object sender, System.EventArgs e)
		{
			// The form serves as the control's IBaseApp host, whose stub members appear further
			// down.
			drawOrderControl.App = this;

            // This is a messy solution for internationalisation
            this.Text = Language.Quarino.HIDE_INTERSECTION;
            setTransformButton.Text = Language.Quarino.SET_TRANSFORM;
            addShapeButton.Text = Language.Quarino.ADD_SHAPE;
            Label1.Text = Language.Quarino.TRANSFORM;
            Label3.Text = Language.Quarino.SHAPES;
            okButton.Text = Language.Common.OK;
            cancel.Text = Language.Common.CANCEL;
            removeShapeMenuItem.Text = Language.Quarino.REMOVE_SHAPE;

            StickmanLayout.Colors.SetImportantButton(addShapeButton);
		}

        private void drawOrderControl_SelectedDrawOperationChanged(object sender, System.EventArgs evt)
        {
            // Both buttons are reset first, so selecting nothing, an element with no tag or any
            // other element type leaves both disabled.
            setTransformButton.Enabled = false;
            addShapeButton.Enabled = false;

            if (drawOrderControl.SelectedDrawOperation != null)
            {
                object op = drawOrderControl.SelectedDrawOperation.Tag;

                if (op != null)
                {
                    if (op is MatrixElement)
                    {
                        setTransformButton.Enabled = true;
                    }
                    else if (
                        op is CurveElement ||
                        op is PolygonElement ||
                        op is CurveBorderElement ||
                        op is PolygonBorderElement ||
                        op is EllipseElement ||
                        op is RectangleElement ||
                        op is EllipseBorderElement ||
                        op is RectangleBorderElement)
                    {
                        addShapeButton.Enabled = true;
                    }
                }
            }
        }

        private void setTransformButton_Click(object sender, System.EventArgs e)
        {
            // The walk starts at the selected node itself and climbs through Parent until the
            // root, collecting each MatrixDrawOperation name; the starting node counts if it is
            // one. It relies on FindNode locating the selection in the tree.
            transformLabel.Text = drawOrderControl.SelectedDrawOperation.Tag.Name;
            m_transformMatrices.Clear();
            TreeNode node = drawOrderControl.FindNode(drawOrderControl.SelectedDrawOperation, drawOrderControl.drawOrderTree.Nodes);
            do
            {
                if (node.Tag is MatrixDrawOperation)
                {
                    m_transformMatrices.Add(((MatrixDrawOperation)node.Tag).Tag.Name);
                }
                node = node.Parent;
            }
            while (node != null);
        }

        private void addShapeButton_Click(object sender, System.EventArgs e)
        {
            if (drawOrderControl.SelectedDrawOperation != null)
            {
                bool found = false;
                // Entries are matched by reference to the operation, so the same shape cannot be
                // listed twice; the scan always visits every item.
                foreach (ShapeListItem item in shapesListBox.Items)
                {
                    if (item.Op == drawOrderControl.SelectedDrawOperation)
                    {
                        found = true;
                    }
                }

                if (!found)
                {

                    // Same upward walk as setTransformButton_Click, but kept per shape rather than
                    // in the shared transform list.
                    ArrayList transform = new ArrayList();
                    TreeNode node = drawOrderControl.FindNode(drawOrderControl.SelectedDrawOperation, drawOrderControl.drawOrderTree.Nodes);
                    do
                    {
                        if (node.Tag is MatrixDrawOperation)
                        {
                            transform.Add(((IDrawOperation)node.Tag).Tag.Name);
                        }
                        node = node.Parent;
                    }
                    while (node != null);

                    shapesListBox.Items.Add(new ShapeListItem(drawOrderControl.SelectedDrawOperation, transform));
                    // OK becomes usable once at least one shape is listed;
                    // removeShapeMenuItem_Click turns it off again when the list empties.
                    okButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Example: shapes A and B, where B lies under matrices M1 then M0, and no outer transform,
        /// give Exclude(InfiniteRegion(); Intersect( Region(A); InvTransform(Region(B); M1;M0) ) ),
        /// with CRLF line breaks in place of some spaces.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            m_expression = "Exclude(InfiniteRegion();\r\n";
            if (m_transformMatrices.Count > 0)
            {
                m_expression += "Transform(\r\n";
            }
            // Intersect is only emitted for two or more shapes; with one shape its Region call
            // sits directly inside Exclude or Transform.
            if (shapesListBox.Items.Count > 1)
            {
                m_expression += "Intersect(\r\n";
            }
            foreach (ShapeListItem item in shapesListBox.Items)
            {
                if (item.Transform.Count > 0)
                {
                    m_expression += "InvTransform(";
                }
                m_expression += "Region(" + item.Name + ");\r\n";
                if (item.Transform.Count > 0)
                {
                    foreach (string matrix in item.Transform)
                    {
                        m_expression += matrix + ";";
                    }
                    // Removes the semicolon left after the last matrix name, so "M1;M0;" becomes
                    // "M1;M0".
                    m_expression = m_expression.Substring(0, m_expression.Length - 1);
                    m_expression += ");\r\n";
                }
            }
            // Trim strips the trailing CRLF, and the Substring then drops the semicolon that ended
            // the last entry, for example "Region(A);" becomes "Region(A)".
            m_expression = m_expression.Trim();
            m_expression = m_expression.Substring(0, m_expression.Length - 1);
            if (shapesListBox.Items.Count > 1)
            {
                m_expression += ")\r\n";
            }
            if (m_transformMatrices.Count > 0)
            {
                // The wrapped body gets a semicolon back to separate it from the matrix arguments
                // that follow.
                m_expression = m_expression.Trim() + ";\r\n";
                // Walks the list backwards, so names stored as ["T1","T0"] are written root first
                // as "T0;T1", the reverse of the per-shape InvTransform order.
                for (int i = m_transformMatrices.Count - 1; i >= 0; i--)
                {
                    string matrix = (string)m_transformMatrices[i];
                    m_expression += matrix + ";";
                }
                m_expression = m_expression.Substring(0, m_expression.Length - 1);
                m_expression += ")\r\n";
            }
            // Closes the Exclude call opened at the start.
            m_expression += ")";

            // Setting DialogResult before Close lets the caller of ShowDialog see OK and then read
            // Expression.
            DialogResult = DialogResult.OK;
            Close();
        }

		/// <summary>
		/// This and the following IBaseApp members are minimal: no refresh work, no render box, and
		/// a picture database that is always null and ignores assignment.
		/// </summary>
		public void RefreshGraphics()
		{
		}

		public QuarinoDocument QuarinoDocument
		{
            get { return m_doc; }
            set { m_doc = value; }
		}

		public Control RenderBox
		{
			get { return null; }
		}

		public PictureDatabase PictureDatabase
		{
			get { return null; }
			set {}
		}

		public void RefreshSelectedTool()
		{
		}

        private void removeShapeMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.shapesListBox.SelectedIndex != -1)
            {
                shapesListBox.Items.RemoveAt(this.shapesListBox.SelectedIndex);
                // Keeps OK disabled whenever no shapes remain, so okButton_Click always has at
                // least one Region to emit.
                okButton.Enabled = shapesListBox.Items.Count > 0;
            }
        }

        private void clearTransformButton_Click(object sender, System.EventArgs e)
        {
            // Clearing both the label and the list removes the outer Transform wrapper from the
            // next expression.
            transformLabel.Text = "";
            m_transformMatrices.Clear();
        }

        /// <summary>
        /// Preloads the outer transform from a draw-order path, collecting names the same way as
        /// setTransformButton_Click; it needs Doc set beforehand.
        /// </summary>
        public void SetSuggestedTransform(string path)
        {
            IDrawOperation op = m_doc.DrawOrderManager.FindByPath(path);

            // The App is assigned here as well as in Load, so the control is attached to this form
            // even when this method runs before the form loads.
            drawOrderControl.App = this;

            transformLabel.Text = op.Tag.Name;
            m_transformMatrices.Clear();
            TreeNode node = drawOrderControl.FindNode(op, drawOrderControl.drawOrderTree.Nodes);
            do
            {
                if (node.Tag is MatrixDrawOperation)
                {
                    m_transformMatrices.Add(((MatrixDrawOperation)node.Tag).Tag.Name);
                }
                node = node.Parent;
            }
            while (node != null);

            // The looked-up operation also becomes the tree's current selection.
            drawOrderControl.SelectedDrawOperation = op;
        }
    }
}

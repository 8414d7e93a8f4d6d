/*
 * Shows the variables of an ExpressionLib.VariableSet as a flat, alphabetically sorted tree with
 * one icon per element type, and lets the user inspect and edit the selected variable in a
 * PropertyGrid. Assigning VariableSet rebuilds the tree. Selecting a node, by clicking it or
 * through the prefix search box, puts its variable into the grid. Picking a grid row builds a
 * dotted key from the variable name and the property path, shows it in keyLabel and raises
 * SelectedPropertyChanged. The node Tag is the shared link: FillTree stores each variable there,
 * and the selection code reads it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace IxlaNex
{   
	/// <summary>
	/// A control for Editing a Variable and its Properties. Includes a tree for Variables and a PropertyGrid.
	/// </summary>
	public class VariableControl : UserControl
	{
		#region Variables
		/// <summary>
		/// Owns the ImageList so that Dispose releases it together with the control.
		/// </summary>
		private IContainer components = null;
		/// <summary>
		/// Icon strip loaded from the resources; FillTree picks icons from it by index.
		/// </summary>
		internal ImageList images;
		internal PropertyGrid propertyGrid;
		internal TreeView variableTree;
		internal Label keyLabel,
			variablesLabel;
		internal TextBox searchTextBox;
		#endregion

		/// <summary>
		/// Creates a new VariableControl.
		/// </summary>
		public VariableControl()
		{
            // The handlers are attached after InitializeComponent because the controls they hook
            // are created there.
            InitializeComponent();
			// Grid row selection drives the key label and the SelectedPropertyChanged event.
			propertyGrid.SelectedGridItemChanged += new SelectedGridItemChangedEventHandler(propertyGrid_SelectedGridItemChanged);
            searchTextBox.TextChanged += new EventHandler(searchTextBox_TextChanged);
			// Fires for clicks and for programmatic selection, including selection made by the
			// search box.
			variableTree.AfterSelect += new TreeViewEventHandler(variableTree_AfterSelect);
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed children are released only on an explicit Dispose, not from a finalizer.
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
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IxlaNex.VariableControl));
			this.images = new System.Windows.Forms.ImageList(components);
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.variableTree = new System.Windows.Forms.TreeView();
			this.keyLabel = new System.Windows.Forms.Label();
			this.searchTextBox = new System.Windows.Forms.TextBox();
			this.variablesLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// images
			// 
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// propertyGrid
			// 
			this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.propertyGrid.CommandsVisibleIfAvailable = true;
			this.propertyGrid.HelpVisible = false;
			this.propertyGrid.LargeButtons = false;
			this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid.Location = new System.Drawing.Point(8, 184);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
			this.propertyGrid.Size = new System.Drawing.Size(152, 88);
			this.propertyGrid.TabIndex = 2;
			this.propertyGrid.Text = "Properties";
			this.propertyGrid.ToolbarVisible = false;
			this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// variableTree
			// 
			this.variableTree.AllowDrop = true;
			this.variableTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.variableTree.BackColor = System.Drawing.Color.White;
			this.variableTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.variableTree.HideSelection = false;
			this.variableTree.ImageList = this.images;
			this.variableTree.Location = new System.Drawing.Point(8, 48);
			this.variableTree.Name = "variableTree";
			this.variableTree.Size = new System.Drawing.Size(152, 128);
			this.variableTree.Sorted = true;
			this.variableTree.TabIndex = 1;
			// 
			// keyLabel
			// 
			this.keyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.keyLabel.Location = new System.Drawing.Point(0, 272);
			this.keyLabel.Name = "keyLabel";
			this.keyLabel.Size = new System.Drawing.Size(168, 23);
			this.keyLabel.TabIndex = 3;
			// 
			// searchTextBox
			// 
			this.searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.searchTextBox.Location = new System.Drawing.Point(8, 24);
			this.searchTextBox.Name = "searchTextBox";
			this.searchTextBox.Size = new System.Drawing.Size(152, 21);
			this.searchTextBox.TabIndex = 0;
			this.searchTextBox.Text = "";
			// 
			// variablesLabel
			// 
			this.variablesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.variablesLabel.BackColor = System.Drawing.Color.Black;
			this.variablesLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.variablesLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.variablesLabel.ForeColor = System.Drawing.Color.White;
			this.variablesLabel.Location = new System.Drawing.Point(8, 8);
			this.variablesLabel.Name = "variablesLabel";
			this.variablesLabel.Size = new System.Drawing.Size(152, 16);
			this.variablesLabel.TabIndex = 4;
			this.variablesLabel.Text = "Variables";
			this.variablesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// VariableControl
			// 
			this.Controls.Add(this.variablesLabel);
			this.Controls.Add(this.searchTextBox);
			this.Controls.Add(this.keyLabel);
			this.Controls.Add(this.variableTree);
			this.Controls.Add(this.propertyGrid);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "VariableControl";
			this.Size = new System.Drawing.Size(168, 296);
			this.ResumeLayout(false);

		}
		#endregion

		#region SelectedPropertyChanged
		/// <summary>
		/// A delegate type for hooking up SelectedPropertyChanged events.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="evt">A EventArgs that contains the event data.</param>
		public delegate void SelectedPropertyChangedEventHandler(object sender, EventArgs evt);

		/// <summary>
		/// Occurs when the Selected Property has been changed.
		/// </summary>
		[Category("Actions"),Description("Occurs when the Selected Property has been changed.")]
		public event SelectedPropertyChangedEventHandler SelectedPropertyChanged;
		#endregion

		#region VariableSet
		/// <summary>
		/// The VariableSet of which the Variables are displayed.
		/// </summary>
		[Description("The VariableSet of which the Variables are displayed.")]
		public ExpressionLib.VariableSet VariableSet
		{
			get
			{
				return m_variableSet;
			}
			set
			{
				// Every assignment rebuilds the tree, even when the same set is assigned again;
				// null leaves the tree empty.
				m_variableSet=value;
				RefreshData();
			}
		}
		private ExpressionLib.VariableSet m_variableSet;
		#endregion
		#region SelectedVariable
		/// <summary>
		/// The Selected Variable.
		/// </summary>
		[Description("The Selected Variable.")]
		public IVariable SelectedVariable
		{
			get
			{
				// Returns null when nothing is selected, for example right after RefreshData
				// clears the nodes.
				if(variableTree.SelectedNode==null)
					return null;
				// Safe to cast because FillTree stores the IVariable in each node's Tag.
				return (IVariable)variableTree.SelectedNode.Tag;
			}
		}
		#endregion
		#region SelectedProperty
		/// <summary>
		/// The Selected Property.
		/// </summary>
		[Description("The Selected Property.")]
		public string SelectedProperty
		{
			get
			{
				return m_selectedProperty;
			}
		}
		/// <summary>
		/// Name of the last grid row picked, without its parent path; set in
		/// propertyGrid_SelectedGridItemChanged.
		/// </summary>
		private string m_selectedProperty;
		#endregion

		/// <summary>
		/// Refreshes the Variable List.
		/// </summary>
		public void RefreshData()
		{
			// Old nodes are dropped first, so a refresh never mixes the previous and the current
			// set.
			variableTree.Nodes.Clear();
			if(m_variableSet!=null)
			{
				FillTree(variableTree.Nodes,m_variableSet);
			}
			// The grid is cleared so it never keeps showing a variable that is no longer listed.
			propertyGrid.SelectedObject=null;
		}
		private void FillTree(TreeNodeCollection nodes, ExpressionLib.VariableSet variables)
		{
			// Only top-level nodes are added, so each node's FullPath is just the variable name.
			IVariable[] vars=variables.GetVariables();
			TreeNode node;
			foreach(IVariable variable in vars)
			{
				// Insertion order does not matter for display, because the tree's Sorted flag
				// keeps the nodes alphabetical.
				node=nodes.Add(variable.Name);
				// The checks are tried in order and the first matching type wins, so a type that
				// derives from another listed type must appear before it to get its own icon. A
				// variable that matches none keeps the tree's default image.
				if(variable is AbsoluteElement)
				{
					node.SelectedImageIndex=50;
					node.ImageIndex=50;
				}
				else if(variable is BitmapElement)
				{
					node.SelectedImageIndex=27;
					node.ImageIndex=27;
				}
				else if(variable is BoneElement)
				{
					node.SelectedImageIndex=16;
					node.ImageIndex=16;
				}
				else if(variable is ClipElement)
				{
					node.SelectedImageIndex=15;
					node.ImageIndex=15;
				}
				else if(variable is BrushElement)
				{
					node.SelectedImageIndex=14;
					node.ImageIndex=14;
				}
				else if(variable is ColorElement)
				{
					node.SelectedImageIndex=11;
					node.ImageIndex=11;
				}
				else if(variable is ColorTransformElement)
				{
					node.SelectedImageIndex=51;
					node.ImageIndex=51;
				}
				else if(variable is CurveBorderElement)
				{
					node.SelectedImageIndex=6;
					node.ImageIndex=6;
				}
				else if(variable is CurveElement)
				{
					node.SelectedImageIndex=5;
					node.ImageIndex=5;
				}
				else if(variable is DeformElement)
				{
					node.SelectedImageIndex=34;
					node.ImageIndex=34;
				}
				else if(variable is DesignElement)
				{
					node.SelectedImageIndex=32;
					node.ImageIndex=32;
				}
				else if(variable is GradientBrushElement)
				{
					node.SelectedImageIndex=41;
					node.ImageIndex=41;
				}
				else if(variable is GrayScaleElement)
				{
					node.SelectedImageIndex=42;
					node.ImageIndex=42;
				}
				else if(variable is JitterEffectElement)
				{
					node.SelectedImageIndex=49;
					node.ImageIndex=49;
				}
				else if(variable is OpenCurveElement)
				{
					node.SelectedImageIndex=17;
					node.ImageIndex=17;
				}
				else if(variable is EllipseElement)
				{
					node.SelectedImageIndex=2;
					node.ImageIndex=2;
				}
				else if(variable is EllipseBorderElement)
				{
					node.SelectedImageIndex=3;
					node.ImageIndex=3;
				}
				else if(variable is EmitterElement)
				{
					node.SelectedImageIndex=30;
					node.ImageIndex=30;
				}
				else if(variable is LayerElement)
				{
					node.SelectedImageIndex=43;
					node.ImageIndex=43;
				}
				else if(variable is LineElement)
				{
					node.SelectedImageIndex=4;
					node.ImageIndex=4;
				}
				else if(variable is ImageElement)
				{
					node.SelectedImageIndex=39;
					node.ImageIndex=39;
				}
				else if(variable is MatrixElement)
				{
					node.SelectedImageIndex=9;
					node.ImageIndex=9;
				}
				else if(variable is NumberElement)
				{
					node.SelectedImageIndex=12;
					node.ImageIndex=12;
				}
				else if(variable is PenElement)
				{
					node.SelectedImageIndex=13;
					node.ImageIndex=13;
				}
				else if(variable is PointElement)
				{
					node.SelectedImageIndex=10;
					node.ImageIndex=10;
				}
				else if(variable is FeedbackElement)
				{
					node.SelectedImageIndex=21;
					node.ImageIndex=21;
				}
				else if(variable is PolygonBorderElement)
				{
					node.SelectedImageIndex=8;
					node.ImageIndex=8;
				}
				else if(variable is PolygonElement)
				{
					node.SelectedImageIndex=7;
					node.ImageIndex=7;
				}
				else if(variable is RectangleBorderElement)
				{
					node.SelectedImageIndex=1;
					node.ImageIndex=1;
				}
				else if(variable is RectangleElement)
				{
					node.SelectedImageIndex=0;
					node.ImageIndex=0;
				}
				else if(variable is RecursiveElement)
				{
					node.SelectedImageIndex=55;
					node.ImageIndex=55;
				}
				else if(variable is RevolveElement)
				{
					node.SelectedImageIndex=19;
					node.ImageIndex=19;
				}
				else if(variable is RepeatElement)
				{
					node.SelectedImageIndex=20;
					node.ImageIndex=20;
				}
				else if(variable is RigidElement)
				{
					node.SelectedImageIndex=35;
					node.ImageIndex=35;
				}
				else if(variable is RopeElement)
				{
					node.SelectedImageIndex=36;
					node.ImageIndex=36;
				}
				else if(variable is SkewElement)
				{
					node.SelectedImageIndex=38;
					node.ImageIndex=38;
				}
				else if(variable is SphereEffectElement)
				{
					node.SelectedImageIndex=47;
					node.ImageIndex=47;
				}
				else if(variable is StrokeElement)
				{
					node.SelectedImageIndex=31;
					node.ImageIndex=31;
				}
				else if(variable is SwirlEffectElement)
				{
					node.SelectedImageIndex=45;
					node.ImageIndex=45;
				}
				else if(variable is SwitchElement)
				{
					node.SelectedImageIndex=22;
					node.ImageIndex=22;
				}
				else if(variable is TagElement)
				{
					node.SelectedImageIndex=52;
					node.ImageIndex=52;
				}
				else if(variable is TagFilterElement)
				{
					node.SelectedImageIndex=53;
					node.ImageIndex=53;
				}
				else if(variable is TextElement)
				{
					node.SelectedImageIndex=28;
					node.ImageIndex=28;
				}
				else if(variable is TextBorderElement)
				{
					node.SelectedImageIndex=54;
					node.ImageIndex=54;
				}
				else if(variable is TimeWarpEffectElement)
				{
					node.SelectedImageIndex=48;
					node.ImageIndex=48;
				}
				else if(variable is UnderWaterEffectElement)
				{
					node.SelectedImageIndex=46;
					node.ImageIndex=46;
				}
				else if(variable is ViewElement)
				{
					node.SelectedImageIndex=33;
					node.ImageIndex=33;
				}
				else if(variable is VisibilityElement)
				{
					node.SelectedImageIndex=37;
					node.ImageIndex=37;
				}
				else if(variable is WaterEffectElement)
				{
					node.SelectedImageIndex=44;
					node.ImageIndex=44;
				}
				else if(variable is ZOrderElement)
				{
					node.SelectedImageIndex=40;
					node.ImageIndex=40;
				}
				// Read back by SelectedVariable and the selection handlers.
				node.Tag=variable;
			}
		}
		private void variableTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Guards against an event arriving with no node selected; the grid then keeps its
			// current object.
			if(variableTree.SelectedNode!=null)
			{
				IVariable variable=(IVariable)variableTree.SelectedNode.Tag;
				propertyGrid.SelectedObject=variable;
				// Forces the grid to redraw so that it shows current values for the newly selected
				// variable.
				propertyGrid.Refresh();
			}
		}
		private void propertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			// Records only the leaf name. The event below still fires even when the same row is
			// picked again.
			m_selectedProperty=e.NewSelection.PropertyDescriptor.Name;
			// When the same row is picked again, the previously computed key label is kept.
			if(!object.ReferenceEquals(e.NewSelection,e.OldSelection))
			{
				// A key is built for a leaf row under a selected variable, or for a PointF or
				// RectangleF row itself, whose nested fields are not addressable.
				if((variableTree.SelectedNode!=null && !e.NewSelection.Expandable)
					|| object.ReferenceEquals(e.NewSelection.PropertyDescriptor.PropertyType,typeof(PointF))
					|| object.ReferenceEquals(e.NewSelection.PropertyDescriptor.PropertyType,typeof(RectangleF)))
				{
					string key;
					// calculate the Key of the selected field
					GridItem current=e.NewSelection;
					// Example: selecting Width under a Pen property of variable Ball produces
					// "Pen.Width", then "Ball.Pen.Width".
					key=e.NewSelection.PropertyDescriptor.Name;
					// Walks up through the nested grid rows, prepending each parent name, until
					// the root row is reached.
					while(current.Parent.GridItemType!=GridItemType.Root)
					{
						key=current.Parent.PropertyDescriptor.Name+"."+key;
						// if any of the parent properties is a Point or Rectangle the Key cannot be generated
						if(object.ReferenceEquals(current.Parent.PropertyDescriptor.PropertyType,typeof(PointF))
							|| object.ReferenceEquals(current.Parent.PropertyDescriptor.PropertyType,typeof(RectangleF)))
						{
							// Fields nested inside a PointF or RectangleF, such as Position.X, get
							// no key, so the label is cleared.
							keyLabel.Text=null;
							return;
						}
						current=current.Parent;
					}
					// The variable's node name is prefixed to the property path to form the full
					// key.
					key=variableTree.SelectedNode.FullPath+"."+key;
					keyLabel.Text=key;
				}
				else
				{
					// Expandable rows other than PointF and RectangleF get no key.
					keyLabel.Text=null;
				}
			}
			// Raised on every grid selection change, whether or not the key label changed.
			if(SelectedPropertyChanged!=null)
				SelectedPropertyChanged(this,new EventArgs());
		}

		private void searchTextBox_TextChanged(object sender, EventArgs e)
		{
			if(searchTextBox.Text!=null || searchTextBox.Text=="")
			{
				// Nodes are visited in their sorted order, so the alphabetically first match is
				// chosen.
				foreach(TreeNode node in variableTree.Nodes)
				{
					// Matching is a case-insensitive prefix test. Empty text matches every name,
					// so it selects the first node.
					if(node.Text.ToLower().StartsWith(searchTextBox.Text.ToLower()))
					{
						// Setting SelectedNode raises AfterSelect, which loads the match into the
						// property grid.
						variableTree.SelectedNode=node;
						break;
					}
				}
			}
		}
	}
}

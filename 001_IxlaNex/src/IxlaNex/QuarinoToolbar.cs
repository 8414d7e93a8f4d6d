/*
 * A toolbox control that offers creatable items in four lists, only one of which is visible at a
 * time. The list is chosen by one of four buttons or by the hidden category combo box.
 * Double-clicking an item, or passing the string a drag from a list carries to AddFromToolBox,
 * sends the item's text to AddElement. AddElement builds the matching object and raises NewElement
 * or NewVariable. The mouse handlers share press state across calls, and m_changingLists stops the
 * buttons and the combo box from triggering each other.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using SvenLib;

namespace IxlaNex {
	public partial class QuarinoToolbar : System.Windows.Forms.UserControl {
        /// <summary>
        /// Owns smallIcons, so disposing it in Dispose also releases the image list.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label toolbarLabel;
        /// <summary>
        /// Shared by all four lists; each item's image index refers to a position in this one list.
        /// </summary>
        internal System.Windows.Forms.ImageList smallIcons;
        /// <summary>
        /// All four lists sit at the same place (8,72) with the same size, and only one is visible,
        /// so they appear as a single panel.
        /// </summary>
        internal System.Windows.Forms.ListView elementsListView;
        internal System.Windows.Forms.ListView nodesListView;
        internal System.Windows.Forms.ListView miscListView;
        private System.Windows.Forms.Button elementsButton;
        private System.Windows.Forms.Button nodesButton;
        private System.Windows.Forms.Button effectsButton;
        private System.Windows.Forms.Button miscButton;
        /// <summary>
        /// Hidden and placed at the lists' position; choosing a category in it clicks the matching
        /// button.
        /// </summary>
        private System.Windows.Forms.ComboBox categoryComboBox;
        internal System.Windows.Forms.ListView effectsListView;

		/// <summary>
		/// Pairs the newly built object with the item text it was built from, so handlers can tell
		/// which kind was chosen.
		/// </summary>
		public class ElementEventargs {
			IVariable		m_element;
			string			m_type;

			public IVariable Element { get { return m_element; } }
			public string Type { get { return m_type; } }

			public ElementEventargs(IVariable element, string type) {
				m_element = element;
				m_type = type;
			}
		}
		public delegate void StartClickedEventHandler(object sender, EventArgs evt);
		public delegate void NewElementEventHandler(object sender, ElementEventargs evt);
		public delegate void NewVariableEventHandler(object sender, ElementEventargs evt);
		/// <summary>
		/// NewElement carries node items; NewVariable carries pen, brush, number, color, bone,
		/// feedback, rigid and rope.
		/// </summary>
		public event NewElementEventHandler NewElement;
		public event NewVariableEventHandler NewVariable;
		
		/// <summary>
		/// True while ShowByButton runs, so the SelectedIndexChanged that its own SelectedItem
		/// assignment can raise does not call PerformClick and re-enter ShowByButton.
		/// </summary>
		bool m_changingLists;
		/// <summary>
		/// Set on press and cleared on release; with m_mouseDownPos (list client coordinates) and
		/// m_item it decides in MouseMove whether a drag starts.
		/// </summary>
		bool m_mouseDown;
		PointF m_mouseDownPos;
		/// <summary>
		/// Cleared on MouseLeave, so moving out of a list with the button held cannot start a drag
		/// until the next press.
		/// </summary>
		ListViewItem m_item;


		/// <summary>
		/// Builds the toolbox with its four lists; the elements list shows first.
		/// </summary>
		public QuarinoToolbar() {
			// The designer leaves elementsListView visible and the other three hidden, with
			// elementsButton drawn black as the selected tab.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && (components != null) ) {
				components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("curve", 5);
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("curveBorder", 6);
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("ellipse", 2);
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("ellipseBorder", 3);
			System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem(new string[] {
																														"image"}, 45, System.Drawing.Color.Empty, System.Drawing.Color.White, null);
			System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem("line", 4);
			System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem("openCurve", 21);
			System.Windows.Forms.ListViewItem listViewItem8 = new System.Windows.Forms.ListViewItem("polygon", 7);
			System.Windows.Forms.ListViewItem listViewItem9 = new System.Windows.Forms.ListViewItem("polygonBorder", 8);
			System.Windows.Forms.ListViewItem listViewItem10 = new System.Windows.Forms.ListViewItem("rect", 0);
			System.Windows.Forms.ListViewItem listViewItem11 = new System.Windows.Forms.ListViewItem("rectBorder", 1);
			System.Windows.Forms.ListViewItem listViewItem12 = new System.Windows.Forms.ListViewItem("text", 34);
			System.Windows.Forms.ListViewItem listViewItem13 = new System.Windows.Forms.ListViewItem("textBorder", 60);
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QuarinoToolbar));
			System.Windows.Forms.ListViewItem listViewItem14 = new System.Windows.Forms.ListViewItem("clip", 17);
			System.Windows.Forms.ListViewItem listViewItem15 = new System.Windows.Forms.ListViewItem("deform", 40);
			System.Windows.Forms.ListViewItem listViewItem16 = new System.Windows.Forms.ListViewItem("matrix", 9);
			System.Windows.Forms.ListViewItem listViewItem17 = new System.Windows.Forms.ListViewItem("recursive", 61);
			System.Windows.Forms.ListViewItem listViewItem18 = new System.Windows.Forms.ListViewItem("repeat", 24);
			System.Windows.Forms.ListViewItem listViewItem19 = new System.Windows.Forms.ListViewItem("revolve", 23);
			System.Windows.Forms.ListViewItem listViewItem20 = new System.Windows.Forms.ListViewItem("skew", 44);
			System.Windows.Forms.ListViewItem listViewItem21 = new System.Windows.Forms.ListViewItem("stroke", 37);
			System.Windows.Forms.ListViewItem listViewItem22 = new System.Windows.Forms.ListViewItem("switch", 27);
			System.Windows.Forms.ListViewItem listViewItem23 = new System.Windows.Forms.ListViewItem("visibility", 43);
			System.Windows.Forms.ListViewItem listViewItem24 = new System.Windows.Forms.ListViewItem("zorder", 46);
			System.Windows.Forms.ListViewItem listViewItem25 = new System.Windows.Forms.ListViewItem("absolute", 56);
			System.Windows.Forms.ListViewItem listViewItem26 = new System.Windows.Forms.ListViewItem("bone", 19);
			System.Windows.Forms.ListViewItem listViewItem27 = new System.Windows.Forms.ListViewItem("brush", 16);
			System.Windows.Forms.ListViewItem listViewItem28 = new System.Windows.Forms.ListViewItem("color", 13);
			System.Windows.Forms.ListViewItem listViewItem29 = new System.Windows.Forms.ListViewItem("colorTransform", 57);
			System.Windows.Forms.ListViewItem listViewItem30 = new System.Windows.Forms.ListViewItem("design", 38);
			System.Windows.Forms.ListViewItem listViewItem31 = new System.Windows.Forms.ListViewItem("feedback", 25);
			System.Windows.Forms.ListViewItem listViewItem32 = new System.Windows.Forms.ListViewItem(new string[] {
																														 "gradientBrush"}, 47, System.Drawing.Color.Empty, System.Drawing.Color.White, null);
			System.Windows.Forms.ListViewItem listViewItem33 = new System.Windows.Forms.ListViewItem("number", 14);
			System.Windows.Forms.ListViewItem listViewItem34 = new System.Windows.Forms.ListViewItem("pen", 15);
			System.Windows.Forms.ListViewItem listViewItem35 = new System.Windows.Forms.ListViewItem("point", 10);
			System.Windows.Forms.ListViewItem listViewItem36 = new System.Windows.Forms.ListViewItem("rigid", 41);
			System.Windows.Forms.ListViewItem listViewItem37 = new System.Windows.Forms.ListViewItem("rope", 42);
			System.Windows.Forms.ListViewItem listViewItem38 = new System.Windows.Forms.ListViewItem("tag", 58);
			System.Windows.Forms.ListViewItem listViewItem39 = new System.Windows.Forms.ListViewItem("tagFilter", 59);
			System.Windows.Forms.ListViewItem listViewItem40 = new System.Windows.Forms.ListViewItem("view", 39);
			System.Windows.Forms.ListViewItem listViewItem41 = new System.Windows.Forms.ListViewItem("grayScaleEffect", 48);
			System.Windows.Forms.ListViewItem listViewItem42 = new System.Windows.Forms.ListViewItem("jitterEffect", 55);
			System.Windows.Forms.ListViewItem listViewItem43 = new System.Windows.Forms.ListViewItem("layer", 49);
			System.Windows.Forms.ListViewItem listViewItem44 = new System.Windows.Forms.ListViewItem("sphereEffect", 53);
			System.Windows.Forms.ListViewItem listViewItem45 = new System.Windows.Forms.ListViewItem("swirlEffect", 51);
			System.Windows.Forms.ListViewItem listViewItem46 = new System.Windows.Forms.ListViewItem("timeWarpEffect", 54);
			System.Windows.Forms.ListViewItem listViewItem47 = new System.Windows.Forms.ListViewItem("underWaterEffect", 52);
			System.Windows.Forms.ListViewItem listViewItem48 = new System.Windows.Forms.ListViewItem("waterEffect", 50);
			this.toolbarLabel = new System.Windows.Forms.Label();
			this.elementsListView = new System.Windows.Forms.ListView();
			this.smallIcons = new System.Windows.Forms.ImageList(this.components);
			this.nodesListView = new System.Windows.Forms.ListView();
			this.miscListView = new System.Windows.Forms.ListView();
			this.elementsButton = new System.Windows.Forms.Button();
			this.nodesButton = new System.Windows.Forms.Button();
			this.effectsButton = new System.Windows.Forms.Button();
			this.miscButton = new System.Windows.Forms.Button();
			this.effectsListView = new System.Windows.Forms.ListView();
			this.categoryComboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// toolbarLabel
			// 
			this.toolbarLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.toolbarLabel.BackColor = System.Drawing.Color.Black;
			this.toolbarLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.toolbarLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.toolbarLabel.ForeColor = System.Drawing.Color.White;
			this.toolbarLabel.Location = new System.Drawing.Point(0, 0);
			this.toolbarLabel.Name = "toolbarLabel";
			this.toolbarLabel.Size = new System.Drawing.Size(168, 16);
			this.toolbarLabel.TabIndex = 1;
			this.toolbarLabel.Text = "Toolbox";
			this.toolbarLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// elementsListView
			// 
			this.elementsListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.elementsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.elementsListView.AutoArrange = false;
			this.elementsListView.BackColor = System.Drawing.Color.White;
			this.elementsListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.elementsListView.FullRowSelect = true;
			listViewItem1.Checked = true;
			listViewItem1.StateImageIndex = 5;
			listViewItem3.StateImageIndex = 0;
			listViewItem4.StateImageIndex = 0;
			listViewItem6.StateImageIndex = 0;
			listViewItem10.StateImageIndex = 0;
			listViewItem11.StateImageIndex = 0;
			this.elementsListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																							 listViewItem1,
																							 listViewItem2,
																							 listViewItem3,
																							 listViewItem4,
																							 listViewItem5,
																							 listViewItem6,
																							 listViewItem7,
																							 listViewItem8,
																							 listViewItem9,
																							 listViewItem10,
																							 listViewItem11,
																							 listViewItem12,
																							 listViewItem13});
			this.elementsListView.Location = new System.Drawing.Point(8, 72);
			this.elementsListView.MultiSelect = false;
			this.elementsListView.Name = "elementsListView";
			this.elementsListView.Size = new System.Drawing.Size(144, 536);
			this.elementsListView.SmallImageList = this.smallIcons;
			this.elementsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.elementsListView.TabIndex = 0;
			this.elementsListView.View = System.Windows.Forms.View.SmallIcon;
			this.elementsListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
			this.elementsListView.DoubleClick += new System.EventHandler(this.elementsListView_DoubleClick);
			this.elementsListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
			this.elementsListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView_MouseMove);
			this.elementsListView.MouseLeave += new System.EventHandler(this.listView_MouseLeave);
			// 
			// smallIcons
			// 
			this.smallIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.smallIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("smallIcons.ImageStream")));
			this.smallIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// nodesListView
			// 
			this.nodesListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.nodesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.nodesListView.AutoArrange = false;
			this.nodesListView.BackColor = System.Drawing.Color.White;
			this.nodesListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nodesListView.FullRowSelect = true;
			this.nodesListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																						  listViewItem14,
																						  listViewItem15,
																						  listViewItem16,
																						  listViewItem17,
																						  listViewItem18,
																						  listViewItem19,
																						  listViewItem20,
																						  listViewItem21,
																						  listViewItem22,
																						  listViewItem23,
																						  listViewItem24});
			this.nodesListView.Location = new System.Drawing.Point(8, 72);
			this.nodesListView.MultiSelect = false;
			this.nodesListView.Name = "nodesListView";
			this.nodesListView.Size = new System.Drawing.Size(144, 536);
			this.nodesListView.SmallImageList = this.smallIcons;
			this.nodesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.nodesListView.TabIndex = 0;
			this.nodesListView.View = System.Windows.Forms.View.SmallIcon;
			this.nodesListView.Visible = false;
			this.nodesListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
			this.nodesListView.DoubleClick += new System.EventHandler(this.nodesListView_DoubleClick);
			this.nodesListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
			this.nodesListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView_MouseMove);
			this.nodesListView.MouseLeave += new System.EventHandler(this.listView_MouseLeave);
			// 
			// miscListView
			// 
			this.miscListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.miscListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.miscListView.AutoArrange = false;
			this.miscListView.BackColor = System.Drawing.Color.White;
			this.miscListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.miscListView.FullRowSelect = true;
			this.miscListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																						 listViewItem25,
																						 listViewItem26,
																						 listViewItem27,
																						 listViewItem28,
																						 listViewItem29,
																						 listViewItem30,
																						 listViewItem31,
																						 listViewItem32,
																						 listViewItem33,
																						 listViewItem34,
																						 listViewItem35,
																						 listViewItem36,
																						 listViewItem37,
																						 listViewItem38,
																						 listViewItem39,
																						 listViewItem40});
			this.miscListView.Location = new System.Drawing.Point(8, 72);
			this.miscListView.MultiSelect = false;
			this.miscListView.Name = "miscListView";
			this.miscListView.Size = new System.Drawing.Size(144, 536);
			this.miscListView.SmallImageList = this.smallIcons;
			this.miscListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.miscListView.TabIndex = 0;
			this.miscListView.View = System.Windows.Forms.View.SmallIcon;
			this.miscListView.Visible = false;
			this.miscListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
			this.miscListView.DoubleClick += new System.EventHandler(this.miscListView_DoubleClick);
			this.miscListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
			this.miscListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView_MouseMove);
			this.miscListView.MouseLeave += new System.EventHandler(this.listView_MouseLeave);
			// 
			// elementsButton
			// 
			this.elementsButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.elementsButton.BackColor = System.Drawing.Color.Black;
			this.elementsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.elementsButton.Location = new System.Drawing.Point(8, 24);
			this.elementsButton.Name = "elementsButton";
			this.elementsButton.Size = new System.Drawing.Size(72, 24);
			this.elementsButton.TabIndex = 8;
			this.elementsButton.Text = "Drawing";
			this.elementsButton.Click += new System.EventHandler(this.elementsButton_Click);
			// 
			// nodesButton
			// 
			this.nodesButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.nodesButton.BackColor = System.Drawing.SystemColors.Control;
			this.nodesButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.nodesButton.Location = new System.Drawing.Point(80, 24);
			this.nodesButton.Name = "nodesButton";
			this.nodesButton.Size = new System.Drawing.Size(72, 24);
			this.nodesButton.TabIndex = 9;
			this.nodesButton.Text = "Layers";
			this.nodesButton.Click += new System.EventHandler(this.nodesButton_Click);
			// 
			// effectsButton
			// 
			this.effectsButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.effectsButton.BackColor = System.Drawing.SystemColors.Control;
			this.effectsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.effectsButton.Location = new System.Drawing.Point(8, 48);
			this.effectsButton.Name = "effectsButton";
			this.effectsButton.Size = new System.Drawing.Size(72, 24);
			this.effectsButton.TabIndex = 10;
			this.effectsButton.Text = "Effects";
			this.effectsButton.Click += new System.EventHandler(this.effectsButton_Click);
			// 
			// miscButton
			// 
			this.miscButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.miscButton.BackColor = System.Drawing.SystemColors.Control;
			this.miscButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.miscButton.Location = new System.Drawing.Point(80, 48);
			this.miscButton.Name = "miscButton";
			this.miscButton.Size = new System.Drawing.Size(72, 24);
			this.miscButton.TabIndex = 11;
			this.miscButton.Text = "Misc";
			this.miscButton.Click += new System.EventHandler(this.miscButton_Click);
			// 
			// effectsListView
			// 
			this.effectsListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.effectsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.effectsListView.AutoArrange = false;
			this.effectsListView.BackColor = System.Drawing.Color.White;
			this.effectsListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.effectsListView.FullRowSelect = true;
			this.effectsListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																							listViewItem41,
																							listViewItem42,
																							listViewItem43,
																							listViewItem44,
																							listViewItem45,
																							listViewItem46,
																							listViewItem47,
																							listViewItem48});
			this.effectsListView.Location = new System.Drawing.Point(8, 72);
			this.effectsListView.MultiSelect = false;
			this.effectsListView.Name = "effectsListView";
			this.effectsListView.Size = new System.Drawing.Size(144, 536);
			this.effectsListView.SmallImageList = this.smallIcons;
			this.effectsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.effectsListView.TabIndex = 12;
			this.effectsListView.View = System.Windows.Forms.View.SmallIcon;
			this.effectsListView.Visible = false;
			this.effectsListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
			this.effectsListView.DoubleClick += new System.EventHandler(this.effectsListView_DoubleClick);
			this.effectsListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
			this.effectsListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listView_MouseMove);
			this.effectsListView.MouseLeave += new System.EventHandler(this.listView_MouseLeave);
			// 
			// categoryComboBox
			// 
			this.categoryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.categoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.categoryComboBox.Location = new System.Drawing.Point(8, 72);
			this.categoryComboBox.Name = "categoryComboBox";
			this.categoryComboBox.Size = new System.Drawing.Size(144, 21);
			this.categoryComboBox.TabIndex = 13;
			this.categoryComboBox.Visible = false;
			this.categoryComboBox.SelectedIndexChanged += new System.EventHandler(this.categoryComboBox_SelectedIndexChanged);
			// 
			// QuarinoToolbar
			// 
			this.Controls.Add(this.categoryComboBox);
			this.Controls.Add(this.miscButton);
			this.Controls.Add(this.effectsButton);
			this.Controls.Add(this.nodesButton);
			this.Controls.Add(this.elementsButton);
			this.Controls.Add(this.toolbarLabel);
			this.Controls.Add(this.miscListView);
			this.Controls.Add(this.effectsListView);
			this.Controls.Add(this.elementsListView);
			this.Controls.Add(this.nodesListView);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "QuarinoToolbar";
			this.Size = new System.Drawing.Size(168, 608);
			this.Resize += new System.EventHandler(this.QuarinoToolbar_Resize);
			this.Load += new System.EventHandler(this.QuarinoToolbar_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Maps an item's text to a new object; texts such as "bitmap", "grayScale" and "emitter"
		/// have no list item and arrive only through AddFromToolBox. Any unlisted text, including
		/// null, reaches default and throws.
		/// </summary>
		void AddElement(string text) {
			IVariable element = null;
			bool isNode = false;
			switch(text) {
				case "rect": element = new RectangleElement(); isNode = true; break;
				case "rectBorder": element = new RectangleBorderElement(); isNode = true; break;
				case "ellipse": element = new EllipseElement(); isNode = true; break; 
				case "ellipseBorder": element = new EllipseBorderElement(); isNode = true; break; 
				case "line": element = new LineElement(); isNode = true; break; 
				case "curve": element = new CurveElement(); isNode = true; break;
				case "curveBorder": element = new CurveBorderElement(); isNode = true; break; 
				case "openCurve": element = new OpenCurveElement(); isNode = true; break; 
				case "polygon": element = new PolygonElement(); isNode = true; break; 
				case "polygonBorder": element = new PolygonBorderElement(); isNode = true; break; 
				case "bitmap": element = new BitmapElement(); isNode = true; break; 
				case "text": element = new TextElement(); isNode = true; break; 
				case "textBorder": element = new TextBorderElement(); isNode = true; break; 
				case "image": element = new ImageElement(); isNode = true; break; 
				case "absolute": element = new AbsoluteElement(); isNode = true; break; 
				case "colorTransform": element = new ColorTransformElement(); isNode = true; break; 
				case "deform": element = new DeformElement(); isNode = true; break; 
				// Both "grayScale" and "grayScaleEffect" build the same GrayScaleElement type.
				case "grayScale": element = new GrayScaleElement(); isNode = true; break; 
				case "matrix": element = new MatrixElement(); isNode = true; break; 
				case "clip": element = new ClipElement(); isNode = true; break; 
				case "gradientBrush": element = new GradientBrushElement(); isNode = true; break;
				case "point": element = new PointElement(); isNode = true; break;
				case "recursive": element = new RecursiveElement(); isNode = true; break; 
				case "revolve": element = new RevolveElement(); isNode = true; break; 
				case "repeat": element = new RepeatElement(); isNode = true; break; 
				case "emitter": element = new EmitterElement(); isNode = true; break; 
				case "stroke": element = new StrokeElement(); isNode = true; break; 
				case "switch": element = new SwitchElement(); isNode = true; break; 
				case "design": element = new DesignElement(); isNode = true; break; 
				case "tag": element = new TagElement(); isNode = true; break; 
				case "tagFilter": element = new TagFilterElement(); isNode = true; break; 
				case "view": element = new ViewElement(); isNode = true; break; 
				case "visibility": element = new VisibilityElement(); isNode = true; break; 
				case "skew": element = new SkewElement(); isNode = true; break; 
				case "zorder": element = new ZOrderElement(); isNode = true; break; 
				case "grayScaleEffect": element = new GrayScaleElement(); isNode = true; break; 
				case "jitterEffect": element = new JitterEffectElement(); isNode = true; break; 
				case "layer": element = new LayerElement(); isNode = true; break; 
				case "sphereEffect": element = new SphereEffectElement(); isNode = true; break; 
				case "swirlEffect": element = new SwirlEffectElement(); isNode = true; break;
				case "timeWarpEffect": element = new TimeWarpEffectElement(); isNode = true; break; 
				case "underWaterEffect": element = new UnderWaterEffectElement(); isNode = true; break; 
				case "waterEffect": element = new WaterEffectElement(); isNode = true; break;
				case "pen": element = new PenElement(); break;
				case "brush": element = new BrushElement(); break; 
				case "number": element = new NumberElement(); break; 
				case "color": element = new ColorElement(); break; 
				case "bone": element = new BoneElement(); break; 
				case "feedback": element = new FeedbackElement(); break; 
				case "rigid": element = new RigidElement(); break; 
				case "rope": element = new RopeElement(); break; 
				default: throw new Exception("Unsupported element"); 
			}
			// With no subscriber to the chosen event, the new object is simply dropped.
			if(isNode) {
				if(NewElement != null)	NewElement(this, new ElementEventargs(element, text));
			} else {
				if(NewVariable != null)	NewVariable(this, new ElementEventargs(element, text));
			}
		}

		/// <summary>
		/// A double-click may leave nothing selected, hence the count check; MultiSelect is off, so
		/// index 0 is the only selection.
		/// </summary>
		private void elementsListView_DoubleClick(object sender, System.EventArgs e) {
			if(elementsListView.SelectedItems.Count > 0) {
				string element = elementsListView.SelectedItems[0].Text;
				AddElement(element);
			}
		}

		private void nodesListView_DoubleClick(object sender, System.EventArgs e) {
			if(nodesListView.SelectedItems.Count > 0) {
				string element = nodesListView.SelectedItems[0].Text;
				AddElement(element);
			}
		}

		private void miscListView_DoubleClick(object sender, System.EventArgs e) {
			if(miscListView.SelectedItems.Count > 0) {
				string element = miscListView.SelectedItems[0].Text;
				AddElement(element);
			}
		}

		private void elementsButton_Click(object sender, System.EventArgs e) {
			ShowByButton(elementsButton);
		}

		private void nodesButton_Click(object sender, System.EventArgs e) {
			ShowByButton(nodesButton);
		}

		private void miscButton_Click(object sender, System.EventArgs e) {
			ShowByButton(miscButton);
		}

		private void effectsListView_DoubleClick(object sender, System.EventArgs e) {
			if(effectsListView.SelectedItems.Count > 0) {
				string element = effectsListView.SelectedItems[0].Text;
				AddElement(element);
			}
		}

		private void effectsButton_Click(object sender, System.EventArgs e) {
			ShowByButton(effectsButton);
		}

		/// <summary>
		/// Each of the four blocks shows and highlights its list only when its own button was
		/// passed; any other button hides every list and resets every button's colours.
		/// </summary>
		private void ShowByButton(Button button) {
			Color colorTop = Color.Black;
			Color colorRight = Color.White;

			m_changingLists = true;
			// Under Mono anchoring sizes only the visible list, and a list hidden while the toolbar
			// is first laid out keeps its designer size; every list takes the place of the one shown.
			Rectangle bounds = (elementsListView.Visible ? elementsListView : nodesListView.Visible ? nodesListView : effectsListView.Visible ? effectsListView : miscListView).Bounds;
			// Copies the currently visible list's bounds to all four; if none is visible,
			// miscListView's bounds are used.
			foreach(ListView list in new ListView[] { elementsListView, nodesListView, effectsListView, miscListView })
				list.Bounds = bounds;
			if(button==elementsButton) {
				// Assigning SelectedItem can raise SelectedIndexChanged; m_changingLists, set
				// above, makes that handler return without acting.
				categoryComboBox.SelectedItem = Language.Quarino.ELEMENTS;
				elementsListView.Visible = true;
				elementsButton.BackColor = colorTop;
				elementsButton.ForeColor = colorRight;
			} else {
				elementsListView.Visible = false;
				elementsButton.BackColor = SystemColors.Control;
				elementsButton.ForeColor = SystemColors.ControlText;
			}
			if(button==nodesButton) {
				categoryComboBox.SelectedItem = Language.Quarino.NODES;
				nodesListView.Visible = true;
				nodesButton.BackColor = colorTop;
				nodesButton.ForeColor = colorRight;
			} else {
				nodesButton.BackColor = SystemColors.Control;
				nodesButton.ForeColor = SystemColors.ControlText;
				nodesListView.Visible = false;
			}
			if(button==effectsButton) {
				categoryComboBox.SelectedItem = Language.Quarino.EFFECTS;
				effectsListView.Visible = true;
				effectsButton.BackColor = colorTop;
				effectsButton.ForeColor = colorRight;
			} else {
				effectsListView.Visible = false;
				effectsButton.BackColor = SystemColors.Control;
				effectsButton.ForeColor = SystemColors.ControlText;
			}
			if(button==miscButton) {
				categoryComboBox.SelectedItem = Language.Quarino.MISC;
				miscListView.Visible = true;
				miscButton.BackColor = colorTop;
				miscButton.ForeColor = colorRight;
			} else {
				miscListView.Visible = false;
				miscButton.BackColor = SystemColors.Control;
				miscButton.ForeColor = SystemColors.ControlText;
			}
			// Reset only after all four blocks run; an exception in between would leave the flag
			// set and block the combo box.
			m_changingLists = false;
		}

		/// <summary>
		/// The label shows the designer text "Toolbox" until Load replaces it with the localized
		/// string.
		/// </summary>
		private void QuarinoToolbar_Load(object sender, System.EventArgs e) {
			toolbarLabel.Text = Language.Quarino.TOOLBOX;
		}

		/// <summary>
		/// Compares the selected string with the localized category names; a category matching none
		/// of them leaves the lists unchanged.
		/// </summary>
		private void categoryComboBox_SelectedIndexChanged(object sender, System.EventArgs e) {
			if(!m_changingLists) {
				string category = (string)categoryComboBox.SelectedItem;
				if(category==Language.Quarino.ELEMENTS) {
					elementsButton.PerformClick();
					return;
				}
				if(category==Language.Quarino.NODES) {
					nodesButton.PerformClick();
					return;
				}
				if(category==Language.Quarino.EFFECTS) {
					effectsButton.PerformClick();
					return;
				}
				if(category==Language.Quarino.MISC) {
					miscButton.PerformClick();
				}
			}
		}

		/// <summary>
		/// Records the press and the element under it, from which a drag may start.
		/// </summary>
		private void listView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			// GetItemAt returns null over empty space, and MouseMove then never starts a drag from
			// this press.
			m_mouseDown = true;
			m_mouseDownPos = new PointF(e.X, e.Y);
			m_item = ((ListView)sender).GetItemAt(e.X, e.Y);
		}

		private void listView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			PointF pt = new PointF(e.X, e.Y);
			// The distance is computed on every move, even without a press, but it only matters
			// when the condition below also holds.
			float dragDist = Vecmath.Length(Vecmath.Subtract(pt, m_mouseDownPos));

			// The data is "Elements:" plus the item text for all four lists, not only the elements
			// list; AddFromToolBox expects exactly this prefix.
			if(m_mouseDown && dragDist>5 && m_item!=null) {
				((ListView)sender).DoDragDrop("Elements:"+m_item.Text, System.Windows.Forms.DragDropEffects.Move);
			}
		}

		/// <summary>
		/// Strips the "Elements:" prefix and builds the rest; strings without the prefix are
		/// ignored, and a null source throws from StartsWith.
		/// </summary>
		public void AddFromToolBox(string source) {
			if(source.StartsWith("Elements:")) {
				string element = source.Substring("Elements:".Length);
				AddElement(element);
			}
		}

		/// <summary>
		/// Ends the press so later moves without a button cannot start a drag.
		/// </summary>
		private void listView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			m_mouseDown = false;
		}

		private void listView_MouseLeave(object sender, System.EventArgs e) {
			m_item = null;
		}


		/// <summary>
		/// Splits the width into two button columns. For a width of 168, middle is 84: the left
		/// buttons span 8 to 84 (width 76), and the right buttons start at 84 with width 68, ending
		/// at 152, the lists' right edge (8+144).
		/// </summary>
		private void QuarinoToolbar_Resize(object sender, System.EventArgs e) {
			int middle = this.Width/2;
			elementsButton.Left = 8;
			elementsButton.Width = middle-8;
			nodesButton.Left = middle;
			nodesButton.Width = this.Width-middle-16;
			effectsButton.Left = 8;
			effectsButton.Width = middle-8;
			miscButton.Left = middle;
			miscButton.Width = this.Width-middle-16;
		}
	}
}

/*
 * Provides a paint settings panel with four parts: a palette of draggable color swatches, a strip
 * of eight pen widths, an onion-skin toggle and a list of the selected figure's layers. Swatch
 * positions are stored as fractions of the palette label's size. The paint and mouse handlers
 * convert them to pixels against the label's current width and height. A drag runs from a press on
 * a swatch, through mouse moves, to a release. Releasing over the bottom-right can deletes the
 * swatch, and releasing near another swatch asks the active DrawingTool to replace that swatch's
 * color. The host must set App before the checkbox, the layer list or the pens are used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;


namespace IxlaNex
{
	/// <summary>
	/// Summary description for DrawingToolControl.
	/// </summary>
    public partial class DrawingToolControl : UserControl
    {
        private ToolTip tip;
        internal Label startParentTextLabel;
        private Label pensLabel;
        private Label paletteLabel;
        private ListBox layersListBox;
        private CheckBox onionSkinsCheckBox;
        internal Label animatedParentTextLabel;
        /// <summary>
        /// Host application, null until App is set; RefreshData and IsEraserSelected return early
        /// on null, while the checkbox handler, ReplaceColor and SelectedDrawingPath dereference it
        /// directly.
        /// </summary>
        private IStickman m_app = null;
        private System.ComponentModel.IContainer components = null;
        PaintSettings m_paintSettings = new PaintSettings();
        /// <summary>
        /// Swatch whose color SelectedColor returns; it becomes null after a swatch is dropped on
        /// the can, until a press on another swatch selects one.
        /// </summary>
        PaintSettings.ColorSetting m_selectedColorSetting = null;
        /// <summary>
        /// Swatch radius in pixels; the can is also sized from it, at 2 * m_radius.
        /// </summary>
        float m_radius = 10;

        /// <summary>
        /// True only between a press that hits a swatch and the next mouse release;
        /// m_colorMouseDownPos is the press point in pixels and m_colorStartDownPos the swatch's
        /// fractional Pos at that moment.
        /// </summary>
        bool m_dragColor = false;
        PointF m_colorMouseDownPos;
        PointF m_colorStartDownPos;


        /// <summary>
        /// Indices 0..7 into the pen strip; the size is index + 1, so the pen starts at 1 and the
        /// eraser at 8.
        /// </summary>
        int m_selectedPenIndex = 0;
        int m_selectedEraserIndex = 7;
        private int m_numberOfPens = 8;

		public DrawingToolControl()
		{
			// This call is required by the Windows.Forms Designer.
            InitializeComponent();

            {
                // Seeds black as the selected swatch; on a 144x128 palette its centre lands at
                // (14.4, 12.8).
                PaintSettings.ColorSetting a = new PaintSettings.ColorSetting();
                a.Color = Color.Black;
                a.Pos = new PointF(0.1f, 0.1f);
                m_paintSettings.AddColorSetting(a);
                m_selectedColorSetting = a;
            }

            {
                // White sits below black at 30% of the height, left unselected.
                PaintSettings.ColorSetting a = new PaintSettings.ColorSetting();
                a.Color = Color.White;
                a.Pos = new PointF(0.1f, 0.3f);
                m_paintSettings.AddColorSetting(a);
            }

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
            this.components = new System.ComponentModel.Container();
            this.startParentTextLabel = new System.Windows.Forms.Label();
            this.layersListBox = new System.Windows.Forms.ListBox();
            this.tip = new System.Windows.Forms.ToolTip(this.components);
            this.animatedParentTextLabel = new System.Windows.Forms.Label();
            this.pensLabel = new System.Windows.Forms.Label();
            this.paletteLabel = new System.Windows.Forms.Label();
            this.onionSkinsCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // startParentTextLabel
            // 
            this.startParentTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.startParentTextLabel.BackColor = System.Drawing.Color.Black;
            this.startParentTextLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.startParentTextLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startParentTextLabel.ForeColor = System.Drawing.Color.White;
            this.startParentTextLabel.Location = new System.Drawing.Point(0, 0);
            this.startParentTextLabel.Name = "startParentTextLabel";
            this.startParentTextLabel.Size = new System.Drawing.Size(160, 16);
            this.startParentTextLabel.TabIndex = 6;
            this.startParentTextLabel.Text = "Paint Settings";
            this.startParentTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // layersListBox
            // 
            this.layersListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.layersListBox.IntegralHeight = false;
            this.layersListBox.Location = new System.Drawing.Point(0, 232);
            this.layersListBox.Name = "layersListBox";
            this.layersListBox.Size = new System.Drawing.Size(160, 72);
            this.layersListBox.TabIndex = 7;
            this.layersListBox.SelectedIndexChanged += new System.EventHandler(this.layersListBox_SelectedIndexChanged);
            // 
            // animatedParentTextLabel
            // 
            this.animatedParentTextLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.animatedParentTextLabel.BackColor = System.Drawing.Color.Black;
            this.animatedParentTextLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.animatedParentTextLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.animatedParentTextLabel.ForeColor = System.Drawing.Color.White;
            this.animatedParentTextLabel.Location = new System.Drawing.Point(0, 216);
            this.animatedParentTextLabel.Name = "animatedParentTextLabel";
            this.animatedParentTextLabel.Size = new System.Drawing.Size(160, 16);
            this.animatedParentTextLabel.TabIndex = 14;
            this.animatedParentTextLabel.Text = "Select Figure Layer";
            this.animatedParentTextLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pensLabel
            // 
            this.pensLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pensLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pensLabel.Location = new System.Drawing.Point(8, 24);
            this.pensLabel.Name = "pensLabel";
            this.pensLabel.Size = new System.Drawing.Size(144, 32);
            this.pensLabel.TabIndex = 15;
            this.pensLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.pensLabel_Paint);
            this.pensLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pensLabel_MouseDown);
            // 
            // paletteLabel
            // 
            this.paletteLabel.BackColor = System.Drawing.Color.White;
            this.paletteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.paletteLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.paletteLabel.Location = new System.Drawing.Point(8, 64);
            this.paletteLabel.Name = "paletteLabel";
            this.paletteLabel.Size = new System.Drawing.Size(144, 128);
            this.paletteLabel.TabIndex = 16;
            this.paletteLabel.Click += new System.EventHandler(this.paletteLabel_Click);
            this.paletteLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.paletteLabel_Paint);
            this.paletteLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.paletteLabel_MouseUp);
            this.paletteLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.paletteLabel_MouseMove);
            this.paletteLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.paletteLabel_MouseDown);
            // 
            // onionSkinsCheckBox
            // 
            this.onionSkinsCheckBox.Location = new System.Drawing.Point(8, 192);
            this.onionSkinsCheckBox.Name = "onionSkinsCheckBox";
            this.onionSkinsCheckBox.TabIndex = 17;
            this.onionSkinsCheckBox.Text = "Onion Skins";
            this.onionSkinsCheckBox.CheckedChanged += new System.EventHandler(this.onionSkinsCheckBox_CheckedChanged);
            // 
            // DrawingToolControl
            // 
            this.Controls.Add(this.onionSkinsCheckBox);
            this.Controls.Add(this.paletteLabel);
            this.Controls.Add(this.pensLabel);
            this.Controls.Add(this.animatedParentTextLabel);
            this.Controls.Add(this.layersListBox);
            this.Controls.Add(this.startParentTextLabel);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DrawingToolControl";
            this.Size = new System.Drawing.Size(160, 304);
            this.ResumeLayout(false);

        }
		#endregion

        public IStickman App
        {
            get { return m_app; }
            set { m_app = value; }
        }

        /// <summary>
        /// Raised whenever the layer list selection changes, including a change to no selection.
        /// </summary>
        public event System.EventHandler SelectedFigureLayerChanged;

        /// <summary>
        /// Rebuilds the layer list from the selected figure's containers, showing each one's
        /// drawing key-frame count; with no figure the list is just emptied.
        /// </summary>
        public void RefreshData()
        {
            if (m_app == null)
                return;

            string figure = m_app.SelectedFigure;

            if (figure == null)
            {
                layersListBox.Items.Clear();
                return;
            }
            
            QuarinoDocument a = m_app.StickmanDocument.GetFigure(figure);

            MatrixDrawOperation[] containers = a.GetContainers();

            layersListBox.Items.Clear();
            
            foreach (MatrixDrawOperation container in containers)
            {
                // Same figure\layer form that SelectedDrawingPath returns for a selected item.
                string path = figure + "\\" + container.Tag.Name;
                int numberOfKeyFrames = 0;

                IFrameManager manager = m_app.StickmanDocument.FrameManager(STICKMAN_TOOL_TYPE.DRAWING, path, false);
                // A null manager counts as zero key frames.
                if (manager != null)
                {
                    numberOfKeyFrames = manager.KeyFrames.Count;
                }

                LayerItem item = new LayerItem(figure, container.Tag.Name, numberOfKeyFrames);
                layersListBox.Items.Add(item);
            }
        }

        class LayerItem
        {
            public string Figure;
            public string Layer;
            public int KeyFrames = 0;

            public LayerItem(string figure, string layer, int keyframes)
            {
                Figure = figure;
                Layer = layer;
                KeyFrames = keyframes;
            }

            public override string ToString()
            {
                // With KeyFrames 3 the text ends in " (3)" and is upper-cased; with 0 it keeps its
                // case, so layers that already have frames stand out.
                string r = "\\" + Utils.ToEasyName(Layer) + " (" + KeyFrames.ToString() + ")";
                if (KeyFrames != 0)
                    r = r.ToUpper();
                return r;
            }
        }

        /// <summary>
        /// With no list selection this falls back to the figure's rootMatrix path, or null when no
        /// figure is selected.
        /// </summary>
        public string SelectedDrawingPath
        {
            get
            {
                if (layersListBox.SelectedIndex == -1)
                {
                    if (m_app.SelectedFigure == null)
                        return null;

                    return m_app.SelectedFigure + "\\rootMatrix";
                }

                LayerItem item = layersListBox.SelectedItem as LayerItem;
                return item.Figure + "\\" + item.Layer;
            }
        }

        public bool IsOnionSkinActivated
        {
            get
            {
                return onionSkinsCheckBox.Checked;
            }
            // Setting a different value raises CheckedChanged, which repaints the host's graphics.
            set
            {
                onionSkinsCheckBox.Checked = value;
            }
        }

        #region Colors
        private void paletteLabel_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Draws the can in the bottom-right corner, then every unselected swatch, then the
        /// selected swatch on top.
        /// </summary>
        private void paletteLabel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            float width = m_radius * 2;
            float height = m_radius * 2;

            // With radius 10 on a 144x128 label the can starts at (124, 108); after the trims
            // below its body is 14x16, with a 4 px lid that juts 2 px out on each side.
            float x = paletteLabel.Width - width;
            float y = paletteLabel.Height - height;

            bool isOver = m_selectedColorSetting != null && IsOverGarbageCan();

            Brush pcb = isOver ? Brushes.Navy : Brushes.LightGray;

            width -= 6;
            height -= 4;

            e.Graphics.FillRectangle(pcb, x, y, width, height);
            e.Graphics.DrawRectangle(Pens.Black, x, y, width, height);
            e.Graphics.FillRectangle(pcb, x - 2, y - 4, width + 4, 4);
            e.Graphics.DrawRectangle(Pens.Black, x - 2, y - 4, width + 4, 4);

            // Width becomes 15, so the two stripes fall at 5 and 10 px across the body.
            width += 1;

            for (int i = 1; i < 3; i++)
            {
                e.Graphics.DrawLine(Pens.Black, x + width / 3 * i, y + 2, x + width / 3 * i, y + height - 4);
            }

            PaintSettings.ColorSetting[] colorSettings = m_paintSettings.GetColorSettings();

            float radius = m_radius;

            float fx;
            float fy;
            // A drop target is looked up only while dragging and not over the can.
            int oldIndexOveringColor = isOver || !m_dragColor ? -1 : IsOverColor();

            for (int i = 0; i < colorSettings.Length; i++)
            {
                PaintSettings.ColorSetting cs = colorSettings[i];
                if (cs != m_selectedColorSetting)
                {
                    fx = cs.Pos.X * paletteLabel.Width;
                    fy = cs.Pos.Y * paletteLabel.Height;

                    e.Graphics.FillEllipse(new SolidBrush(cs.Color), fx - radius, fy - radius, 2 * radius, 2 * radius);
                    e.Graphics.DrawEllipse(new Pen(Color.Black), fx - radius, fy - radius, 2 * radius, 2 * radius);
                    
                    // Covers the target swatch with a disc 2 px larger in the dragged color,
                    // previewing the replacement a release would make.
                    if (i == oldIndexOveringColor)
                        e.Graphics.FillEllipse(new SolidBrush(m_selectedColorSetting.Color), fx - radius - 2, fy - radius - 2, 2 * radius + 4, 2 * radius + 4);
                }
            }

            if (m_selectedColorSetting != null)
            {
                // While dragging, the selected swatch is drawn at alpha 100 so what lies beneath
                // shows through; the square outline marks it as selected.
                int alpha = m_dragColor ? 100 : 255;
                foreach (PaintSettings.ColorSetting cs in new PaintSettings.ColorSetting[] { m_selectedColorSetting })
                {
                    fx = cs.Pos.X * paletteLabel.Width;
                    fy = cs.Pos.Y * paletteLabel.Height;

                    e.Graphics.FillEllipse(new SolidBrush(Color.FromArgb(alpha, cs.Color)), fx - radius, fy - radius, 2 * radius, 2 * radius);
                    e.Graphics.DrawRectangle(new Pen(Color.Black), fx - radius, fy - radius, 2 * radius, 2 * radius);
                    e.Graphics.DrawEllipse(new Pen(Color.Black), fx - radius, fy - radius, 2 * radius, 2 * radius);
                }
            }
        }
        
        /// <summary>
        /// A press on a swatch selects its color and starts dragging the swatch; the topmost
        /// swatch under the mouse wins.
        /// </summary>
        private void paletteLabel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            PaintSettings.ColorSetting[] colorSettings = m_paintSettings.GetColorSettings();
            for (int i = colorSettings.Length - 1; i >= 0; i--)
            {
                PaintSettings.ColorSetting cs = colorSettings[i];
                float fx = cs.Pos.X * paletteLabel.Width;
                float fy = cs.Pos.Y * paletteLabel.Height;
                // Hit test by squared distance: with radius 10, a press 6 px across and 8 px down
                // (36 + 64 = 100) still hits. A press that misses every swatch changes nothing.
                if ((e.X - fx) * (e.X - fx) + (e.Y - fy) * (e.Y - fy) <= m_radius * m_radius)
                {
                    m_selectedColorSetting = cs;
                    m_colorMouseDownPos = new PointF(e.X, e.Y);
                    m_colorStartDownPos = cs.Pos;
                    m_dragColor = true;
                    paletteLabel.Refresh();
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the dragged swatch by the mouse delta since the press, then converts back to
        /// fractions of the label size. No clamping is applied.
        /// </summary>
        private void paletteLabel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!m_dragColor)
                return;

            int width = paletteLabel.Width;
            int height = paletteLabel.Height;

            float deltaX = e.X - m_colorMouseDownPos.X;
            float deltaY = e.Y - m_colorMouseDownPos.Y;

            // factorY holds the horizontal pixel position and factorX the vertical one. Starting
            // at (14.4, 12.8) and dragging by (+30, +20) gives (44.4, 32.8), stored as (0.308,
            // 0.256).
            float factorY = m_colorStartDownPos.X * width + deltaX;
            float factorX = m_colorStartDownPos.Y * height + deltaY;

            m_selectedColorSetting.Pos = new PointF(factorY / width, factorX / height);

            paletteLabel.Refresh();
        }

        /// <summary>
        /// Metodo de utilidad
        /// </summary>
        private int IsOverColor()
        {
            // Returns the index, in the GetColorSettings array, of the last other swatch whose
            // centre lies within sqrt(2) * radius (about 14.1 px) of the selected swatch's centre,
            // or -1.
            if (m_selectedColorSetting == null)
                return -1;

            int width = paletteLabel.Width;
            int height = paletteLabel.Height;
            
            float xPos = m_selectedColorSetting.Pos.X * width;
            float yPos = m_selectedColorSetting.Pos.Y * height;

            PaintSettings.ColorSetting[] colorSettings = m_paintSettings.GetColorSettings();
            for (int i = colorSettings.Length - 1; i >= 0 ; i--)
            {
                PaintSettings.ColorSetting cs = colorSettings[i];
                if (cs != m_selectedColorSetting)
                {
                    float fx = cs.Pos.X * width;
                    float fy = cs.Pos.Y * height;

                    float dist = (xPos - fx) * (xPos - fx) + (yPos - fy) * (yPos - fy);
                    if (dist < 2 * m_radius * m_radius)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// True when the selected centre is within 24 px of the bottom-right corner, for example x
        /// &gt;= 120 and y &gt;= 104 on 144x128. Callers must ensure a swatch is selected.
        /// </summary>
        private bool IsOverGarbageCan()
        {
            int width = paletteLabel.Width;
            int height = paletteLabel.Height;

            float xPos = m_selectedColorSetting.Pos.X * width;
            float yPos = m_selectedColorSetting.Pos.Y * height;

            if (xPos >= width - 24 && yPos >= height - 24)
                return true;

            return false;
        }


        private void paletteLabel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // With no selection nothing happens, not even clearing the drag flag.
            if (m_selectedColorSetting == null)
                return;

            if (IsOverGarbageCan())
            {
                m_paintSettings.RemoveColorSetting(m_selectedColorSetting);
                m_selectedColorSetting = null;
            }
            else
            {
                int overIndex = IsOverColor();

                if (overIndex != -1)
                {
                    // The drawing tool replaces the target swatch's color with the dragged one;
                    // neither swatch's own color changes.
                    Color c1 = m_paintSettings.GetColorSettings()[overIndex].Color;
                    Color c2 = m_selectedColorSetting.Color;
                    ReplaceColor(c1, c2);
                }

                paletteLabel.Refresh();
            }

            // Every release with a selection ends the drag, whatever the outcome.
            m_dragColor = false;
            paletteLabel.Refresh();
        }

        void ReplaceColor(Color oldColor, Color newColor)
        {
            // Only a DrawingTool can replace colors; with any other active tool the request is
            // dropped.
            DrawingTool tool = m_app.ToolManager.Tool as DrawingTool;
            if (tool != null)
                tool.ReplaceColor(oldColor, newColor);
        }


        #endregion

        #region Pens
	

        /// <summary>
        /// Decides whether the pen strip shows and edits the eraser index or the pen index, by the
        /// active tool's mode name.
        /// </summary>
        bool IsEraserSelected
        {
            get
            {
                if (m_app == null)
                    return false;

                ITool tool = m_app.ToolManager.Tool;

                return tool != null && tool.ToolModeManager.SelectedMode == "Erase";
               
            }
        }

        /// <summary>
        /// Splits the strip into eight equal cells, each holding a round-capped line from y=10 down
        /// whose width is its size. On a 144 px strip a cell is 18 px, cell 0 is centred at 9 and
        /// cell 7 at 135.
        /// </summary>
        private void pensLabel_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            bool isEraser = IsEraserSelected;

            int index = isEraser ? m_selectedEraserIndex : m_selectedPenIndex;

            int numberOfPens = m_numberOfPens;

            float width = pensLabel.Width;
            float height = pensLabel.Height;

            Pen pen = new Pen(Color.Black, 1.0f);
            pen.StartCap = LineCap.Round;

            for (int i = 0; i < numberOfPens; i++)
            {
                float z = i + 1;
                float x = (i * width / numberOfPens) + (0.5f * width / numberOfPens);

                pen.Width = z;

                // The current cell gets a navy background and a white line.
                if (i == index)
                {
                    e.Graphics.FillRectangle(Brushes.Navy, i * width / numberOfPens, 0, width / numberOfPens, height);
                    pen.Color = Color.White;
                    e.Graphics.DrawLine(pen, x, 10, x, height);
                }
                else
                {
                    pen.Color = Color.Black;
                    e.Graphics.DrawLine(pen, x, 10, x, height);
                }
            }


        }

        [Browsable(false)]
        public float SelectedPenSize
        {
            // Ranges from 1 to 8 as the index goes from 0 to 7.
            get { return m_selectedPenIndex + 1; }
        }

        [Browsable(false)]
        public float SelectedEraserSize
        {
            get { return m_selectedEraserIndex + 1; }
        }

        [Browsable(false)]
        public Color SelectedColor
        {
            get 
            {
                if (m_selectedColorSetting != null)
                {
                    return m_selectedColorSetting.Color;
                } 
                else 
                {
                    return Color.Black;
                } 
            }

            // Recolors only the selected swatch without repainting; with none selected the value
            // is ignored.
            set
            {
                if (m_selectedColorSetting != null)
                {
                    m_selectedColorSetting.Color = value;
                }
            }
        }
    
        private void pensLabel_MouseDown(object sender, MouseEventArgs e)
        {
            int penCount = m_numberOfPens;

            float width = pensLabel.Width;
            // Maps x to a cell: x=40 on a 144 px strip gives 320 / 144 = 2.22, so index 2 and size
            // 3.
            int i = (int) ((e.X - 0 * width/penCount) * penCount / width);

            if (!IsEraserSelected)
                m_selectedPenIndex = i;
            else
                m_selectedEraserIndex = i;
            
            pensLabel.Refresh();
        }
        #endregion

        private void layersListBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (SelectedFigureLayerChanged != null)
                SelectedFigureLayerChanged(this, new EventArgs());
        }

        private void onionSkinsCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Repaints the host's graphics so the onion-skin change shows at once; App must be set
            // by then.
            m_app.RefreshGraphics();
        }

    }
}

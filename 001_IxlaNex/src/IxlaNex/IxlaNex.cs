/*
 * Provides Windows Forms pieces for choosing and editing colours, brushes, pens, images and
 * points, both as controls and in the property grid. PreviewColorControl draws a colour swatch and
 * opens a ColorDialog when clicked. RedControl edits only the red channel through a gradient bar
 * and a number box, and keeps both in step. The UITypeEditor classes show modal dialogs for
 * brushes, colours, images and pens, and paint a small thumbnail beside the property name. The
 * TypeConverter classes turn Color and PointF values into text split by the culture's list
 * separator, and into the InstanceDescriptor that designer serialization uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

//==============================================================
// IxlaNex
//==============================================================
namespace IxlaNex
{
	//========================================================================
	public class PreviewColorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Side in pixels of each square of the checkerboard painted behind the swatch.
		/// </summary>
		private const int RECT_SIZE = 10;
		
		//--------------------------------------------------------------------
		#region Create/Destroy
		//--------------------------------------------------------------------
			
		public PreviewColorControl()
		{
			// The constructor must run first so that the hand cursor and the 48 by 48 size are set
			// before the handlers are attached.
			InitializeComponent();

			this.Click += new EventHandler(PreviewColorControl_Click);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.PreviewColorControl_Paint);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region Component Designer generated code
		//-----------------------------------------------------------------------
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.Cursor = Cursors.Hand;
			this.Name = "PreviewColorControl";
			this.Size = new Size(48, 48);
		}
		#endregion

		//--------------------------------------------------------------------
		#region Fields
		//--------------------------------------------------------------------
		public delegate void ColorChangedEventHandler(object sender, EventArgs evt);
		//--------------------------------------------------------------------
		public event ColorChangedEventHandler ColorChanged;
		//--------------------------------------------------------------------
		private Color m_color;
		//------------------------------------------------------------------
		public Color Color
		{get{return m_color;} set{m_color = value;}}
		//------------------------------------------------------------------
		Bitmap m_bg;
		
		private IContainer components = null;
		#endregion

		//--------------------------------------------------------------------
		#region Events
		//--------------------------------------------------------------------
		private void PreviewColorControl_Paint(object sender, PaintEventArgs e)
		{
			// The off-screen bitmap is rebuilt only when it is missing or the control's size has
			// changed since the last paint.
			if(m_bg == null || Width != m_bg.Width || Height != m_bg.Height)m_bg = new Bitmap(Width, Height);
			Graphics g = Graphics.FromImage(m_bg);
			
			// The loops use <= so the last partial row and column of squares are also painted when
			// the size is not a multiple of RECT_SIZE.
			for(int x = 0; x <= Width; x += RECT_SIZE) 
			{
				for(int y = 0; y <= Height; y += RECT_SIZE) 
				{
					Color c = Color.White;
					// Cell parity is XORed to make a checkerboard: at x=0,y=0 both parities are
					// even, so the cell is white; at x=10,y=0 only the row is even, so the cell is
					// gray.
					if((x / RECT_SIZE % 2 == 0 ^ y / RECT_SIZE % 2 == 0)) 
					{
						c = Color.Gray;
					}
					g.FillRectangle(new SolidBrush(c), x, y, RECT_SIZE, RECT_SIZE);
				}
			}

			// The colour covers the whole control, so the checkerboard shows through only as far
			// as the colour's alpha is below 255.
			g.FillRectangle(new SolidBrush(m_color), 0, 0, Width, Height);
			g.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);

			// Everything is drawn into m_bg first and then copied in one call, so the squares and
			// the overlay appear together.
			e.Graphics.DrawImage(m_bg, 0, 0);
		}
		//------------------------------------------------------------------
		private void PreviewColorControl_Click(object sender, EventArgs e)
		{
			ShowColorDialog();
		}

		public void ShowColorDialog()
		{
			ColorDialog cd = new ColorDialog();
			cd.Color = m_color;

			if(cd.ShowDialog() == DialogResult.OK) 
			{
				// ColorDialog edits only RGB, so the previous alpha is kept: an A of 128 stays 128
				// whatever colour is picked.
				m_color = Color.FromArgb(m_color.A, cd.Color.R, cd.Color.G, cd.Color.B);
				// ColorChanged is raised only when the dialog ends with OK, so a cancel leaves
				// m_color and listeners untouched.
				if(ColorChanged != null) ColorChanged(this, new EventArgs());
			}
		}
		#endregion

		/// <summary>
		/// Unlike the base Refresh, which invalidates and waits for a paint message, this builds a
		/// PaintEventArgs over the whole client area and runs the paint handler at once.
		/// </summary>
		public override void Refresh()
		{
			Graphics g = CreateGraphics();
			InvokePaint(this, new PaintEventArgs(g, new Rectangle(0, 0, Width, Height)));
			g.Flush();
		}
	}

	//========================================================================
	public class RedControl : System.Windows.Forms.UserControl
	{
		#region Create/Destroy
		//--------------------------------------------------------------------
		
		public RedControl()
		{
			// The child controls must exist before their events can be hooked up on the next
			// lines.
			InitializeComponent();
			redBox.MouseMove += new MouseEventHandler(this.redBox_MouseMove);
			redBox.Paint += new PaintEventHandler(this.redBox_Paint);
			redNumericUpDown.ValueChanged += new EventHandler(this.redNumericUpDown_ValueChanged);
		}

		//--------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region Component Designer generated code
		//-----------------------------------------------------------------------
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.redNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.redBox = new System.Windows.Forms.PictureBox();
			this.redLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.redNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// redNumericUpDown
			// 
			this.redNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.redNumericUpDown.InterceptArrowKeys = false;
			this.redNumericUpDown.Location = new System.Drawing.Point(8, 112);
			this.redNumericUpDown.Maximum = new decimal(new int[] {
			255,
			0,
			0,
			0});
			this.redNumericUpDown.Name = "redNumericUpDown";
			this.redNumericUpDown.Size = new System.Drawing.Size(48, 20);
			this.redNumericUpDown.TabIndex = 5;
			this.redNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// redBox
			// 
			this.redBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.redBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.redBox.Location = new System.Drawing.Point(8, 32);
			this.redBox.Name = "redBox";
			this.redBox.Size = new System.Drawing.Size(48, 70);
			this.redBox.TabIndex = 4;
			this.redBox.TabStop = false;
			// 
			// redLabel
			// 
			this.redLabel.Location = new System.Drawing.Point(8, 8);
			this.redLabel.Name = "redLabel";
			this.redLabel.Size = new System.Drawing.Size(40, 23);
			this.redLabel.TabIndex = 3;
			this.redLabel.Text = "Red";
			// 
			// RedControl
			// 
			this.Controls.Add(this.redNumericUpDown);
			this.Controls.Add(this.redBox);
			this.Controls.Add(this.redLabel);
			this.Name = "RedControl";
			this.Size = new System.Drawing.Size(64, 144);
			((System.ComponentModel.ISupportInitialize)(this.redNumericUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// These child controls are internal, so code elsewhere in the assembly can reach the
		/// label, number box and gradient box directly.
		/// </summary>
		internal System.Windows.Forms.Label redLabel;
		internal System.Windows.Forms.NumericUpDown redNumericUpDown;
		internal System.Windows.Forms.PictureBox redBox;
		
		private System.ComponentModel.IContainer components = null;

		//--------------------------------------------------------------------
		#region Fields
		//--------------------------------------------------------------------
		public delegate void ColorChangedEventHandler(object sender, EventArgs evt);
		//------------------------------------------------------------------
		public event ColorChangedEventHandler ColorChanged;
		//------------------------------------------------------------------
		private Color m_color = Color.Yellow;
		//------------------------------------------------------------------
		public Color Color
		{get{return m_color;} set{m_color = value; redNumericUpDown.Value = m_color.R;}}
		#endregion

		//--------------------------------------------------------------------
		#region Methods
		//--------------------------------------------------------------------
		public int HitRed(int y)
		{
			// Four pixels are taken from the box height, and y is clamped to [0, height]. With a
			// 70-pixel box, height is 66: y=0 gives 255, y=33 gives 127, and y=66 or below gives
			// 0.
			float height = redBox.Height - 4;
			// Clamping keeps the result in 0..255, inside the number box's range, so assigning it
			// to Value cannot go out of range.
			float hitY = Math.Max(Math.Min((float)y, height), 0);
			return (int)((1 - hitY / height) * 255);
		}

		public int RedHit(int red)
		{
			// This maps a red value back to a row, the inverse of HitRed. With height 66, red 255
			// gives row 0, red 0 gives 66, and red 127 gives 66 - 32.87 = 33.13, truncated to 33.
			int height = redBox.Height - 4;
			return (int)(height - red / 255f * (float)height);
		}
		#endregion

		//--------------------------------------------------------------------
		#region Events
		//--------------------------------------------------------------------
		private void redNumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				// Alpha, green and blue are kept, and only red is taken from the number box.
				m_color = Color.FromArgb(m_color.A, (int)redNumericUpDown.Value, m_color.G, m_color.B);
				if(ColorChanged != null)ColorChanged(this, new EventArgs());
				// Repainting moves the marker line to the new value and redraws the gradient.
				redBox.Refresh();
			}
			catch
			{}
		}
		//--------------------------------------------------------------------
		private void redBox_Paint(object sender, PaintEventArgs e)
		{
			// Each row is a one-pixel line whose red comes from HitRed. Red therefore runs from
			// 255 at the top to 0 at the bottom, with the current green and blue and full alpha.
			for(int y = 0; y <= redBox.Height; y++)
			{
				int red = HitRed(y);
				Color c = Color.FromArgb(255, red, m_color.G, m_color.B);
				e.Graphics.DrawLine(new Pen(c), 0, y, redBox.Width, y);
			}

			// The marker is drawn three pixels thick in the colour that Utils.InvertColor returns
			// for the current colour, at the row of the current red value.
			Color b = Utils.InvertColor(m_color);
			int hitY = RedHit((int)redNumericUpDown.Value);
			e.Graphics.DrawLine(new Pen(b, 3), 0, hitY, redBox.Width, hitY);
		}
		//--------------------------------------------------------------------
		private void redBox_MouseMove(object sender, MouseEventArgs e)
		{
			// The value follows the pointer only while the left button is held; the cursor shows
			// vertical resizing during a drag and goes back to default otherwise.
			if(e.Button == MouseButtons.Left)
			{
				// Assigning Value also goes through redNumericUpDown_ValueChanged when the value
				// differs from the current one.
				redNumericUpDown.Value = HitRed(e.Y);
				if(ColorChanged != null)ColorChanged(this, new EventArgs());

				redBox.Cursor = Cursors.SizeNS;
			}
			else
			{
				redBox.Cursor = Cursors.Default;
			}
		}
		#endregion
	}

	//========================================================================
	public class BrushEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			QuarinoBrush brush = (QuarinoBrush)value;
 
			// The original brush is kept so it can be returned unchanged when the dialog is
			// cancelled.
			QuarinoBrush r = brush;

			BrushEditorForm d = new BrushEditorForm();

			// A gradient brush is not passed to the dialog; it starts from a black solid brush
			// instead. On cancel, the original gradient is still returned through r.
			if(brush is QuarinoGradientBrush)
			{
				brush = new QuarinoSolidBrush(Color.Black);
			}

			d.SelectedBrush = brush;

			if(d.ShowDialog() == DialogResult.OK)
			{
				return d.SelectedBrush;
			}

			return r;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			QuarinoBrush brush = (QuarinoBrush)e.Value;
			// The thumbnail is a 19 by 12 rectangle inset 2 pixels, filled with the GDI brush the
			// value converts to.
			e.Graphics.FillRectangle(brush.ToGdiBrush(), 2, 2, 19, 12);
		}
	}
	//========================================================================
	public class ColorConverter : TypeConverter
	{
		// Methods
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (object.ReferenceEquals(sourceType, typeof(string)))
			{
				return true;
			}
			// Only string is added as a source type; other types go to the base converter.
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// InstanceDescriptor is allowed so that the designer can write the colour as a
			// FromArgb call; string output is left to the base CanConvertTo.
			if (object.ReferenceEquals(destinationType, typeof(InstanceDescriptor)))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (!(value is string))
			{
				return base.ConvertFrom(context, culture, value);
			}
			string text1 = ((string) value).Trim();
			if (text1.Length == 0)
			{
				// Text that is empty or only whitespace becomes null rather than a colour.
				return null;
			}
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			// Only the first character of the culture's list separator is used for splitting. For
			// en-US it is ',', so "128, 255, 0, 0" splits into four parts.
			char[] textArray1 = new char[] { culture.TextInfo.ListSeparator[0] };
			string[] textArray2 = text1.Split(textArray1);
			int num1 = 0;
			int[] numArray1 = null;
			int num2 = textArray2.Length;
			numArray1 = new int[num2];
			TypeConverter converter1 = TypeDescriptor.GetConverter(typeof(int));
			for (num1 = 0; num1 <= (numArray1.Length - 1); num1++)
			{
				// Each part is parsed by the int converter for the same culture; a part that does
				// not parse throws from here.
				numArray1[num1] = (int) converter1.ConvertFromString(context, culture, textArray2[num1]);
			}
			// Three parts are read as R, G, B with full alpha; four parts are read as A, R, G, B,
			// so "128, 255, 0, 0" is half-transparent red. Any other count throws.
			if (numArray1.Length == 3)
			{
				return Color.FromArgb(numArray1[0], numArray1[1], numArray1[2]);
			}
			if (numArray1.Length == 4)
			{
				return Color.FromArgb(numArray1[0], numArray1[1], numArray1[2], numArray1[3]);
			}
			throw new ArgumentException("Parameter must be of format 'a, r, g, b'");
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (object.ReferenceEquals(destinationType, typeof(string)) && (value is Color))
			{
				Color color1 = (Color) value;
				if (culture == null)
				{
					culture = CultureInfo.CurrentCulture;
				}
				// Parts are joined with the separator plus a space, always in the four-part A, R,
				// G, B form. For opaque red in en-US this gives "255, 255, 0, 0", which
				// ConvertFrom reads back through its four-part branch.
				string text1 = (culture.TextInfo.ListSeparator + " ");
				TypeConverter converter1 = TypeDescriptor.GetConverter(typeof(int));
				string[] textArray1 = new string[4];
				int num1 = 0;
				textArray1[num1] = converter1.ConvertToString(context, culture, color1.A);
				num1++;
				textArray1[num1] = converter1.ConvertToString(context, culture, color1.R);
				num1++;
				textArray1[num1] = converter1.ConvertToString(context, culture, color1.G);
				num1++;
				textArray1[num1] = converter1.ConvertToString(context, culture, color1.B);
				num1++;
				return string.Join(text1, textArray1);
			}
			if (object.ReferenceEquals(destinationType, typeof(InstanceDescriptor)) && (value is Color))
			{
				Color color2 = (Color) value;
				Type[] typeArray1 = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
				// The four-int FromArgb overload is looked up by reflection. If it is not found,
				// this branch falls through to the base converter.
				MethodInfo info1 = typeof(Color).GetMethod("FromArgb", typeArray1);
				if (info1 != null)
				{
					return new InstanceDescriptor(info1, new object[] { color2.A, color2.R, color2.G, color2.B });
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// The dictionary must hold int entries named A, R, G and B; a missing key or a value
			// of another type makes the cast throw.
			return Color.FromArgb(((int) propertyValues["A"]), ((int) propertyValues["R"]), ((int) propertyValues["G"]), ((int) propertyValues["B"]));
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// No sub-properties are offered, so the property grid shows the colour as a single
			// text value.
			return false;
		}

    }

	//========================================================================
	public class ColorEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			Color color;
			// The property may be stored as a packed ARGB int or as a Color; both are edited as a
			// Color.
			if(value is int)color = Color.FromArgb((int)value);
			else color = (Color)value;

			ColorEditorForm colorEditor = new ColorEditorForm();
			colorEditor.SelectedColor = color;

			if(colorEditor.ShowDialog() == DialogResult.OK)
			{
				// The result has the same type as the input: an int goes back as ToArgb, a Color
				// as itself.
				if(value is int)
					return colorEditor.SelectedColor.ToArgb();
				else
					return colorEditor.SelectedColor;
			}

			// On cancel the original value comes back, rebuilt in its original form.
			if(value is int) return color.ToArgb();
			else return color;
		}

		//--------------------------------------------
		// Returns Modal
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		//--------------------------------------------
		// Draws color in little box next to property name
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		//--------------------------------------------
		// Paint the box.
		public override void PaintValue(PaintValueEventArgs e)
		{
			Color color;
			// Like EditValue, this accepts either an ARGB int or a Color for the swatch.
			if(e.Value is int)color = Color.FromArgb((int)e.Value);
			else color = (Color)e.Value;

			e.Graphics.FillRectangle(new SolidBrush(color), 2, 2, 19, 12);
		}
	}
	//========================================================================
	public class ImageConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Every member reports no support and returns null or false, so the property grid
			// offers no text conversion, instance creation or expansion for image values.
			return false;
		}
		//--------------------------------------------
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return false;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return null;
		}
		//--------------------------------------------
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return null;
		}
		//--------------------------------------------
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return null;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return false;
		}
		//--------------------------------------------
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return null;
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return false;
		}

	}

	//========================================================================
	public class ImageEditor : UITypeEditor
	{
		//--------------------------------------------
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The current bitmap is kept so it can be returned on cancel or when loading fails.
			Bitmap b = (Bitmap)value;
			OpenFileDialog ofd = new OpenFileDialog();
			// Each filter entry is a display text followed by its patterns, with '|' between them;
			// the first entry combines all the supported extensions.
			ofd.Filter = "All pictures|*.png;*.bmp;*.gif;*.jpg;*.jpeg;*.tif;*.tiff|" + 
				"Png (*.png)|*.png|" +
				"Jpg (*.jpg;*.jpeg)|*.jpg;*.jpeg|" +
				"Gif (*.gif)|*.gif|" +
				"Tiff (*.tif;*.tiff)|*.tif;*.tiff|" +
				"Bmp (*.bmp)|*.bmp"; 


			if(ofd.ShowDialog() == DialogResult.OK)
			{
				try 
				{
					GC.Collect();
					Bitmap bm = new Bitmap(ofd.FileName);
					// The resolution is set to 96 DPI before copying.
					bm.SetResolution(96, 96);
					// The image is copied into a new Bitmap and the one loaded from the file is
					// disposed. GDI+ keeps a file open while a Bitmap built from it is alive, so
					// the copy lets the file be released.
					Bitmap r = new Bitmap(bm);
					bm.Dispose();
					bm = null;
					return r;
				}
				catch(Exception ex)
				{
					// A load failure is reported in a message box with the common error caption,
					// and the previous bitmap is kept.
					MessageBox.Show(ex.Message, Language.Common.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return b;
				}
			}
			else
			{
				return b;
			}
		}

		//--------------------------------------------
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		//--------------------------------------------
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		//--------------------------------------------
		public override void PaintValue(PaintValueEventArgs e)
		{
			Bitmap b = (Bitmap)e.Value;
			// A null image draws nothing in the thumbnail box.
			if(b != null)
			{
				Matrix matrix = new Matrix();
				// Utils.ComputeRenderRect gives the thumbnail's size and offset within the 19 by
				// 12 box for this image's dimensions.
				RectangleF r = Utils.ComputeRenderRect(b.Width, b.Height, 19, 12);
				Bitmap result = new Bitmap((int)r.Width, (int)r.Height);
				// One factor, the target width over the source width, scales both axes, so the
				// image keeps its aspect ratio.
				float scale = r.Width / (float)b.Width;
				matrix.Scale(scale, scale);
				ImageLib.ImageDrawing.DrawImageFast(b, result, matrix);

				// The thumbnail is placed at the 2-pixel inset plus the offset of the computed
				// rectangle.
				e.Graphics.DrawImage(result, 2 + r.X, 2 + r.Y);
				result = null;
			}
		}

	}

	//========================================================================
	public class PenEditor : UITypeEditor
	{
		//--------------------------------------------
		// Show pen editor
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			Pen pen = (Pen)value;
			PenEditorForm propertyPenForm = new PenEditorForm();
			propertyPenForm.SelectedPen = pen;

			if(propertyPenForm.ShowDialog() == DialogResult.OK)
			{
				// On OK the pen from the dialog is returned; otherwise the pen passed in is
				// returned.
				return propertyPenForm.SelectedPen;
			}

			return pen;
		}
		//--------------------------------------------
		// Returns Modal
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		//--------------------------------------------
		// Draws color in little box next to property name
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		//--------------------------------------------
		// Paint the box.
		public override void PaintValue(PaintValueEventArgs e)
		{
			Pen pen = (Pen)e.Value;
			// Only the pen's colour is shown in the thumbnail; its width and style are not drawn.
			e.Graphics.FillRectangle(new SolidBrush(pen.Color), 2, 2, 19, 12);

		}
	}
	//========================================================================
	public class PointFConverter : TypeConverter
	{
		// Methods
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (object.ReferenceEquals(sourceType, typeof(string)))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (object.ReferenceEquals(destinationType, typeof(InstanceDescriptor)))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (!(value is string))
			{
				return base.ConvertFrom(context, culture, value);
			}
			string text1 = ((string) value).Trim();
			if (text1.Length == 0)
			{
				// Text that is empty or only whitespace becomes null rather than a point.
				return null;
			}
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			// The text is split on the first character of the list separator, and each part is
			// parsed as a float in the same culture. In en-US, "1.5, 2" gives 1.5 and 2; in a
			// culture using ';' as separator and ',' for decimals, "1,5; 2" gives the same point.
			char[] textArray1 = new char[] { culture.TextInfo.ListSeparator[0] };
			string[] textArray2 = text1.Split(textArray1);
			int num1 = 0;
			float[] singleArray1 = null;
			int num2 = textArray2.Length;
			singleArray1 = new float[num2];
			TypeConverter converter1 = TypeDescriptor.GetConverter(typeof(float));
			for (num1 = 0; num1 < singleArray1.Length; num1++)
			{
				singleArray1[num1] = (float) converter1.ConvertFromString(context, culture, textArray2[num1]);
			}
			// Exactly two parts are accepted, as X and Y; any other count throws.
			if (singleArray1.Length == 2)
			{
				return new PointF(singleArray1[0], singleArray1[1]);
			}
			throw new ArgumentException("Parameter must be of format 'x, y'");
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (object.ReferenceEquals(destinationType, typeof(string)) && (value is PointF))
			{
				PointF ef1 = (PointF) value;
				if (culture == null)
				{
					culture = CultureInfo.CurrentCulture;
				}
				// X and Y are joined with the separator plus a space, matching the form that
				// ConvertFrom splits.
				string text1 = (culture.TextInfo.ListSeparator + " ");
				TypeConverter converter1 = TypeDescriptor.GetConverter(typeof(float));
				string[] textArray1 = new string[2];
				int num1 = 0;
				textArray1[num1] = converter1.ConvertToString(context, culture, ef1.X);
				num1++;
				textArray1[num1] = converter1.ConvertToString(context, culture, ef1.Y);
				num1++;
				return string.Join(text1, textArray1);
			}
			if (object.ReferenceEquals(destinationType, typeof(InstanceDescriptor)) && (value is PointF))
			{
				PointF ef2 = (PointF) value;
				Type[] typeArray1 = new Type[] { typeof(float), typeof(float) };
				// The designer gets the PointF(float, float) constructor with the current X and Y;
				// if it is not found, the base converter is used.
				ConstructorInfo info1 = typeof(PointF).GetConstructor(typeArray1);
				if (info1 != null)
				{
					return new InstanceDescriptor(info1, new object[] { ef2.X, ef2.Y });
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// The dictionary must hold float entries named X and Y, otherwise the cast throws.
			return new PointF(((float) propertyValues["X"]), ((float) propertyValues["Y"]));
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection collection1 = TypeDescriptor.GetProperties(typeof(PointF), attributes);
			string[] textArray1 = new string[] { "X", "Y" };
			// The sub-properties are returned in X, Y order, so the grid lists X above Y.
			return collection1.Sort(textArray1);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

    }
}

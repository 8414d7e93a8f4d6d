/*
 * Lets the user pick a color from an on-screen palette and paint it onto figure elements. Draw
 * lays out the color wheel, a row of pencils for the current shade family and a preview circle,
 * all measured from the bottom of the work area. MouseDown and MouseMove test those same regions
 * in the same order: wheel, pencils, then preview. A click anywhere else finds the element under
 * the mouse: a left click writes the selected color into its brush properties and into the
 * elements that reference them, gathers every change into one undo action and raises Changed.
 * Other buttons copy the element's solid color into the selection instead.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using HelpLib;
using IxlaNex;

namespace IxlaNex.Win32
{
	public class ColorTool : ITool
	{
		private Pencils m_pencils;
		/// <summary>
		/// The shade family shown as pencils; a click on the wheel replaces it.
		/// </summary>
		private Color[] m_selectedColors;
		/// <summary>
		/// The color that is painted onto figures and shown in the preview circle.
		/// </summary>
		private Color m_selectColor;
		private IStickman m_form;
		private IBaseApp m_app;
		/// <summary>
		/// Draw places this each time, so clicks are tested against the layout of the last Draw.
		/// </summary>
		private RectangleF m_previewRect;
		private Cursor m_cursor;

		/// <summary>
		/// Starts with the gray shades and black, with the preview circle 50 units wide.
		/// </summary>
		public ColorTool(IStickman form) : this((IBaseApp)form)
		{
			// The cast in the chained call needs form to be an IBaseApp as well, or it throws
			// InvalidCastException; a non-null m_form makes MouseDown look up the figure in the
			// selected frame.
			m_form = form;
		}

		/// <summary>
		/// For the figure editor: a click recolors its own figure, which has no animation frames.
		/// </summary>
		public ColorTool(IBaseApp app)
		{
			m_app = app;
			m_pencils = new Pencils();
			m_selectedColors = m_pencils.GrayColors;
			m_selectColor = Color.Black;
			m_previewRect = new RectangleF(0, 0, 50, 50);
			m_cursor = Cursors.Cross;
		}

		public IObjectBrowserData ObjectBrowserData()
		{
			return new ColorToolObjectBrowserData();
		}

		public ToolModeManager ToolModeManager
		{
			get
			{
				return null;
			}
		}

		public bool IsDoingSomething
		{
			get
			{
				return false;
			}
		}

		public event RequestDrawingEventHandler RequestDrawing;

		/// <summary>
		/// Only two solid brushes with equal alpha, red, green and blue count as unchanged; every
		/// other pair of brushes counts as changed.
		/// </summary>
		public bool IsChanged(QuarinoBrush oldBrush, QuarinoBrush newBrush)
		{
			if(oldBrush is QuarinoSolidBrush && newBrush is QuarinoSolidBrush)
			{
				QuarinoSolidBrush oldColor = (QuarinoSolidBrush)oldBrush;
				QuarinoSolidBrush newColor = (QuarinoSolidBrush)newBrush;

				if(oldColor.Color.R == newColor.Color.R)
				{
					if(oldColor.Color.G == newColor.Color.G)
					{
						if(oldColor.Color.B == newColor.Color.B)
						{
							if(oldColor.Color.A == newColor.Color.A)
							{
								return false;
							}
						}
					}
				}

				return true;
			}
			else
			{
				return true;
			}
		}

		public void CopyFrom(ColorTool oldTool)
		{
			ColorTool oldColorTool = oldTool;
			m_selectColor = oldColorTool.m_selectColor;
			// This shares the old tool's shade array rather than copying it.
			m_selectedColors = oldColorTool.m_selectedColors;
			m_pencils.LastUsedColors.CopyFrom(oldColorTool.m_pencils.LastUsedColors);
			m_pencils.SelectedWheelColorPos = oldColorTool.m_pencils.SelectedWheelColorPos;
		}

		public void KeyDown(ToolManager manager, Keys key)
		{
		}

		public void MouseDown(ToolManager manager, float x, float y, MouseButtons button)
		{
			// Converted to work-area coordinates to match Draw's layout; the raw x and y are kept
			// for the figure lookup.
			PointF pos = manager.PointToControl(new PointF(x, y));
			pos.X -= manager.WorkArea.X;
			pos.Y -= manager.WorkArea.Y;

			Color color = m_pencils.SelectColor(pos, m_selectedColors);


			// The wheel is tested before the pencils, so a wheel hit wins; picking a family
			// selects its first and lightest shade.
			if(m_pencils.IsOnColorWheel((float)pos.X, (float)pos.Y))
			{
				m_selectedColors = m_pencils.SelectColors((float)pos.X, (float)pos.Y);
				m_selectColor = m_selectedColors[0];
				m_pencils.LastUsedColors.AddColor(m_selectColor);
			}
			else if(!Color.Transparent.Equals(color))
			{
				m_selectColor = color;
			}
			else if(pos.X >= m_previewRect.X && pos.Y >= m_previewRect.Y && pos.X <= m_previewRect.X + m_previewRect.Width && pos.Y <= m_previewRect.Y + m_previewRect.Height)
			{
				ColorEditorForm dlg = new ColorEditorForm();
				dlg.SelectedColor = m_selectColor;
				if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					m_selectColor = dlg.SelectedColor;
				}
			}
			else
			{
				// Without a form, the app's own document is searched at the raw point.
				QuarinoDocument doc = m_form == null ? m_app.QuarinoDocument : null;
				PointF [] points = new PointF[]{new PointF((float)x, (float)y)};
				if(m_form != null)
				{
					int currentFrame = m_form.SelectedFrame;
					StickmanDocument  document = m_form.StickmanDocument;
					string selectedDoc = document.DrawOrderGraph.SelectDoc(currentFrame, new PointF((float)x, (float)y));
					doc = selectedDoc == null ? null : m_form.StickmanDocument.GetFigure(selectedDoc);
					if(doc != null)
					{
						// The matrix places the figure in the frame; its inverse maps the mouse
						// point into the figure's own coordinates for TestHit.
						Matrix m_transformationMatrix = m_form.StickmanDocument.ParentGraph.ComputeMatrix(selectedDoc, document, currentFrame);
						m_transformationMatrix.Invert();
						m_transformationMatrix.TransformPoints(points);
					}
				}
			
				if(doc != null)
				{
					IDrawOperation op = doc.TestHit(points[0].X, points[0].Y);
					if(op != null)
					{
						UndoSubUndoListAction undoa = new UndoSubUndoListAction(Language.Stickman.CHANGE_COLOR);
						Reference [] refs = doc.ReferenceManager.GetReferences();

						Object obj = doc.Calculator[op.Tag.Name];
						System.Reflection.PropertyInfo [] infos = obj.GetType().GetProperties();
						QuarinoBrush col = new QuarinoSolidBrush(m_selectColor);
						bool selected = false;
						// var1 holds the element before any change, while var2 is taken again
						// after each brush property is set; each pair becomes one undo step.
						IVariable var1 = ((IVariable)obj).Copy();
						IVariable var2 = ((IVariable)obj).Copy();
						QuarinoBrush oldBrush = col;
						QuarinoBrush newBrush = col;

						// Every property typed exactly QuarinoBrush is handled; derived brush
						// types on a property do not match.
						foreach (System.Reflection.PropertyInfo info in infos)
						{
							if(object.ReferenceEquals(info.PropertyType, typeof(QuarinoBrush)))
							{
								selected = true;
								QuarinoBrush brush = (QuarinoBrush)obj.GetType().InvokeMember(info.Name,   System.Reflection.BindingFlags.GetProperty, null, obj, new Object[] { });

								oldBrush = brush;
								newBrush = brush;

								if(button == MouseButtons.Left)
								{
									obj.GetType().InvokeMember(info.Name, System.Reflection.BindingFlags.SetProperty, null, obj, new Object[] { col });
									newBrush = col;

									var2 = ((IVariable)obj).Copy();
									undoa.AddSubUndo(new ChangeVariableSubUndo(m_app, var1, var2));
							
									foreach(Reference reference in refs)
									{
										// Elements whose reference targets this brush property are
										// recolored too, each with its own undo step, but only
										// when their property can be written.
										Object referenceObject = reference.FromElement;
										if(reference.ToElement == obj && reference.ToProp == info.Name)
										{
											System.Reflection.PropertyInfo [] referenceInfos = referenceObject.GetType().GetProperties();

											QuarinoBrush referenceObjectBrush = (QuarinoBrush)referenceObject.GetType().InvokeMember(reference.FromProp, System.Reflection.BindingFlags.GetProperty, null, referenceObject, new Object[] { });
											IVariable referenceVar1 = ((IVariable)referenceObject).Copy();

											if(referenceObject.GetType().GetProperty(reference.FromProp).CanWrite)
											{
												referenceObject.GetType().InvokeMember(reference.FromProp, System.Reflection.BindingFlags.SetProperty, null, referenceObject, new Object[] { col });
												IVariable referenceVar2 = ((IVariable)referenceObject).Copy();
												undoa.AddSubUndo(new ChangeVariableSubUndo(m_app, referenceVar1, referenceVar2));
											}
										}
									}
								}
								else
								{
									// Any other button picks up the element's color from the first
									// brush property found and leaves without recording undo; a
									// brush that is not solid leaves the selection as it was.
									if(brush is QuarinoSolidBrush)
									{
										m_selectColor = ((QuarinoSolidBrush)brush).Color;
									}
									return;
								}
							}
						}

						if(selected == false)
						{
							return;
						}

						// Runs after all the properties are set, so brushes bound by references
						// are recomputed from the new values.
						doc.ReferenceManager.ComputeBrush();
						undoa.AddSubAction(new ComputeBrushSubAction(m_app));
						// Compares the last brush property's previous value with the painted
						// color; repainting with the same solid color raises no Changed, so the
						// undo action is not handed on.
						if(IsChanged(oldBrush, newBrush))
						{
							if(Changed != null)
							{
								Changed(this, new UndoActionEventArgs(undoa));
							}
						}
					}
				}
			}
		}

		public void MouseMove(ToolManager manager, float x, float y)
		{
			PointF pos = manager.PointToControl(new PointF(x, y));
			pos.X -= manager.WorkArea.X;
			pos.Y -= manager.WorkArea.Y;

			// ColorAt is used here so hovering does not add to the last used colors; the tests
			// follow the same order as MouseDown.
			Color color = m_pencils.ColorAt(pos, m_selectedColors);

			if(m_pencils.IsOnColorWheel((float)pos.X, (float)pos.Y))
			{
				m_cursor = Cursors.Default;
			}
			else if(!Color.Transparent.Equals(color))
			{
				m_cursor = Cursors.Default;
			}
			else if(pos.X >= m_previewRect.X && pos.Y >= m_previewRect.Y && pos.X <= m_previewRect.X + m_previewRect.Width && pos.Y <= m_previewRect.Y + m_previewRect.Height)
			{
				m_cursor = Cursors.Hand;
			}
			else
			{
				m_cursor = Cursors.Cross;
			}
		}

		public void KeyUp(ToolManager manager, Keys key)
		{
		}

		public void MouseUp(ToolManager manager, MouseButtons button)
		{
		}

		public Cursor Cursor
		{
			get
			{
				// Set by MouseMove; assigning to Cursor has no effect.
				return m_cursor;
			}
			set
			{
			}
		}

		public Color Color
		{
			get
			{
				return Color.Black;
			}
			set
			{
			}
		}

		public event ChangedEventHandler Changed;

		public object Manipulated
		{
			get
			{
				return null;
			}
		}

		public void Draw(ToolManager manager)
		{
			ToolGraphics r = manager.ToolGraphics;
			// The wheel is centred 50 units from the left and bottom, the pencils start at x 110
			// standing on the bottom edge, and the preview circle sits 150 units above the bottom,
			// over the wheel.
			m_pencils.ColorWheelPos = new PointF(50, manager.WorkArea.Height - 50);
			m_pencils.PencilsOffset = new PointF(110, manager.WorkArea.Height - 0);
			m_pencils.DrawColorWheel(r.Graphics);
			m_pencils.DrawPencils(r.Graphics, m_selectedColors, m_selectColor);

			m_previewRect.Location = new PointF(25, manager.WorkArea.Height - 150);
			QuarinoSolidBrush brush = new QuarinoSolidBrush(m_selectColor);
			QuarinoSolidBrush shaddow = new QuarinoSolidBrush(Color.FromArgb(50, Color.Black));

			// The shadow is drawn first, 5 units to the right, and the fill and outline go over
			// it.
			r.Graphics.FillEllipse(this, shaddow, m_previewRect.X + 5, m_previewRect.Y, m_previewRect.Width, m_previewRect.Height);
			r.Graphics.FillEllipse(this, brush, m_previewRect.X, m_previewRect.Y, m_previewRect.Width, m_previewRect.Height);
			r.Graphics.DrawEllipse(this, Pens.Black, m_previewRect.X, m_previewRect.Y, m_previewRect.Width, m_previewRect.Height);
		}

		public bool AllowSelection(ToolManager manager)
		{
			return false;
		}

		public string Title
		{
			get
			{
				return "Color Tool";
			}
		}
	}
}

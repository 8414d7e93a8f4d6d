/*
 * Copies the skin brush of one figure document into another, with a check that the figure has a
 * BrushElement named "skinBrush".
 */
using System.Windows.Forms;
using ExpressionLib;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxlaNex;
using ImageLib;

namespace Quarino.Wizard
{
	public class SkinColorTranslater : IFigureTranslater
	{
		public SkinColorTranslater()	{ }

		public bool CanTranslate(IxlaNex.QuarinoDocument figure)
		{
			IVariable v = figure.Calculator["skinBrush"];
			return v != null && v is BrushElement;
		}

		public void Translate(IxlaNex.QuarinoDocument fromFigure, IxlaNex.QuarinoDocument toFigure)
		{
			BrushElement brush1 = (BrushElement)fromFigure.Calculator["skinBrush"];
			BrushElement brush2 = (BrushElement)toFigure.Calculator["skinBrush"];
			// The target gets a clone of the brush, so later edits to either figure's brush do not
			// affect the other.
			brush2.Brush = brush1.Brush.Clone();
			toFigure.ReferenceManager.ComputeBrush();
		}
	}
}

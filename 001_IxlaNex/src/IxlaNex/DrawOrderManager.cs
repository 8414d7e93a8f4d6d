/*
 * Turns the elements of a drawing structure into draw operations and runs them.
 * GetStandardDrawOperation maps one element to a new operation of the matching kind. That
 * operation holds the element either in a typed property or in Tag, and the caller adds the
 * results as children. Draw runs every child in list order, so the list order is the painting
 * order. Copy builds a new manager from each child's own Copy with the given calculator.
 */
using System.Diagnostics;
using System.Drawing.Drawing2D;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Contains a list of all IDrawOperations in an element structure.
	/// </summary>
	public class DrawOrderManager : DrawOperationCollection
	{
		/// <summary>
		/// The tests run from top to bottom and the first match wins, so an element that passes
		/// more than one test gets the earlier operation. The I2DDraw and IEmptyDraw interface
		/// tests come after all the concrete element classes, so they only catch elements that none
		/// of those match. Moving a branch changes which operation such an element receives.
		/// </summary>
		public static IDrawOperation GetStandardDrawOperation(IVariable element)
		{ 
			if (element is DeformElement)
			{ 
				DeformDrawOperation dod = new DeformDrawOperation();
				dod.Deform = (DeformElement)element;
				return dod;
			}
			else if (element is MatrixElement)
			{ 
				MatrixDrawOperation mod = new MatrixDrawOperation();
				mod.Matrix = (MatrixElement)element;
				return mod;
			}
			else if (element is ClipElement)
			{ 
				ClipDrawOperation cod = new ClipDrawOperation();
				cod.Clip = (ClipElement)element;
				return cod;
			}
			else if (element is RevolveElement)
			{ 
				RevolveDrawOperation rod = new RevolveDrawOperation();
				rod.Revolve = (RevolveElement)element;
				return rod;
			}
			else if (element is RepeatElement)
			{ 
				RepeatDrawOperation rpod = new RepeatDrawOperation();
				rpod.Repeat = (RepeatElement)element;
				return rpod;
			}
			else if (element is SwitchElement)
			{ 
				SwitchDrawOperation sod = new SwitchDrawOperation();
				sod.Switch = (SwitchElement)element;
				return sod;
			}
			else if (element is EmitterElement)
			{ 
				EmitterDrawOperation eod = new EmitterDrawOperation();
				eod.Emitter = (EmitterElement)element;
				return eod;
			}
			else if (element is SkewElement)
			{ 
				SkewDrawOperation skod = new SkewDrawOperation();
				skod.Skew = (SkewElement)element;
				return skod;
			}
			else if (element is StrokeElement)
			{ 
				StrokeDrawOperation skod = new StrokeDrawOperation();
				skod.Stroke = (StrokeElement)element;
				return skod;
			}
			else if (element is DesignElement)
			{ 
				DesignDrawOperation skod = new DesignDrawOperation();
				skod.Design = (DesignElement)element;
				return skod;
			}
			else if (element is ViewElement)
			{ 
				ViewDrawOperation vod = new ViewDrawOperation();
				vod.View = (ViewElement)element;
				return vod;
			}
			else if (element is VisibilityElement)
			{ 
				VisibilityDrawOperation vod = new VisibilityDrawOperation();
				vod.Visibility = (VisibilityElement)element;
				return vod;
			}
			else if (element is ZOrderElement)
			{ 
				ZOrderDrawOperation zod = new ZOrderDrawOperation();
				zod.ZOrder = (ZOrderElement)element;
				return zod;
			}
			else if (element is LayerElement)
			{ 
				LayerDrawOperation lod = new LayerDrawOperation();
				lod.Layer = (LayerElement)element;
				return lod;
			}
			else if (element is I2DDraw)
			{ 
				ShapeDrawOperation sod = new ShapeDrawOperation();
				sod.Shape = (I2DDraw)element;
				return sod;
			}
			else if (element is AbsoluteElement)
			{ 
				AbsoluteDrawOperation ado = new AbsoluteDrawOperation();
				ado.Tag = element;
				return ado;
			}
			else if (element is ColorTransformElement)
			{ 
				ColorTransformDrawOperation ado = new ColorTransformDrawOperation();
				ado.Tag = element;
				return ado;
			}
			else if (element is TagElement)
			{ 
				TagDrawOperation tod = new TagDrawOperation();
				tod.Tag = element;
				return tod;
			}
			else if (element is TagFilterElement)
			{ 
				TagFilterDrawOperation tfod = new TagFilterDrawOperation();
				tfod.Tag = element;
				return tfod;
			}
			else if (element is RecursiveElement)
			{ 
				RecursiveDrawOperation rod = new RecursiveDrawOperation();
				rod.Tag = element;
				return rod;
			}
			else if (element is IEmptyDraw)
			{ 
				EmptyDrawOperation eod = new EmptyDrawOperation();
				eod.Tag = element;
				return eod;
			}
			// Elements that match no test yield null, so callers must check the result before
			// adding it, because Draw casts and calls every child.
			return null;
		}

		/// <summary>
		/// Draws all IDrawOperations in the proper order.
		/// </summary>
		/// <param name="r"> the graphics context</param>
		public override void Draw(IGraphics r)
		{
			// The count is read once before the loop, and each child is cast to IDrawOperation, so
			// the list may hold only draw operations.
			int number = m_children.Count;
			for (int i = 0; i <= number - 1; i++)
			{
				((IDrawOperation)m_children[i]).Draw(r);
			}
		}

		/// <summary>
		/// Creates a shallow copy of the children of this collection.
		/// </summary>
		/// <returns>the copy</returns>
		public DrawOrderManager Copy(Calculator calc)
		{ 
			DrawOrderManager mngr = new DrawOrderManager();
			foreach (IDrawOperation drp in m_children)
			{
				// Each child's own Copy decides how deep the duplicate goes, and calc is handed to
				// every one of them; the new manager keeps the original child order.
				mngr.AddChild(drp.Copy(calc));
			}
			return mngr;
		}
	}
}

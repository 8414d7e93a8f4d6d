/*
 * Flattens matrix nodes in the draw-order tree by pushing their transforms down into the geometry
 * beneath them. A recursive walk carries a pending transform; for each node ShouldTransform and
 * CanTransform decide whether Transform applies it directly or, when the node's properties are
 * bound by a reference or an expression, the node is wrapped in a new matrix node carrying that
 * transform. Every edit passes through one QuarinoHelper, so the whole clean-up lands in a single
 * undo entry after Refresh.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	public class CleanMatrixNodesAction
	{
		public static void CleanMatrixNodes(IQuarino app)
		{
			UndoSubUndoListAction undoList = new UndoSubUndoListAction
				("Clean Matrix Nodes");

			QuarinoHelper helper = new QuarinoHelper(app, undoList);

			QuarinoDocument doc = app.QuarinoDocument;
			SubCleanMatrixNodes(doc.DrawOrderManager, helper, doc, new MatrixElement(), null);

			helper.Refresh();
			app.AddUndo(undoList);
		}

		/// <summary>
		/// transformMatrix is the transform still to be applied at this level; parentMatrix is set
		/// only below a matrix node that could not be flattened and so stays in the tree.
		/// </summary>
		private static void SubCleanMatrixNodes(DrawOperationCollection coll, QuarinoHelper quarinoHelper, QuarinoDocument doc, MatrixElement transformMatrix, MatrixElement parentMatrix)
		{
			// Children are copied to an array first because the loop removes and inserts
			// operations in coll.
			IDrawOperation[] children = coll.GetChildren();
			foreach(IDrawOperation child in children)
			{
				bool shouldTransform = ShouldTransform(child, doc);
				bool canTransform = CanTransform(child, doc);

				// A node that needs the transform but cannot take it, such as a rectangle, which
				// CanTransform never accepts, is wrapped instead; an identity pending transform
				// needs no wrapper.
				if(shouldTransform)
				{
					canTransform = CanTransform(child, doc);
					if(canTransform)
					{
						Transform(child.Tag, transformMatrix, quarinoHelper);
					}
					else if(!transformMatrix.IsIdentity)
					{
						MatrixElement newMatrix = new MatrixElement();
						newMatrix.Name = doc.Calculator.GenerateNewName("matrix");
						newMatrix.CopyFrom(transformMatrix);
						// The index is read before removal so the new matrix node takes the
						// child's old slot.
						int index = coll.IndexOf(child);
						quarinoHelper.RemoveDrawOperation(child);
						quarinoHelper.AddVariable(newMatrix);
						IDrawOperation newOp = DrawOrderManager.GetStandardDrawOperation(newMatrix);
						quarinoHelper.AddDrawOperation(newOp, coll, index);
						// The original child is moved under the new matrix node, so its drawing
						// still gets the pending transform.
						quarinoHelper.AddDrawOperation(child, (DrawOperationCollection) newOp, -1);
					}
				}

				if(child is MatrixDrawOperation)
				{
					// Recurse
					if(shouldTransform && (canTransform != false))
					{
						MatrixDrawOperation matrixOp = (MatrixDrawOperation) child;
						if(matrixOp.Count > 0)
						{
							IDrawOperation[] matrixOpChilden = matrixOp.GetChildren();
							// Skips flattening when the only child needs the transform but cannot
							// take it, since that child would just be wrapped in a new matrix node
							// again.
							if(matrixOp.Count != 1 || !ShouldTransform(matrixOpChilden[0], doc) || CanTransform(matrixOpChilden[0], doc))
							{
								MatrixElement childMatrix = (MatrixElement) child.Tag;
								IVariable childOldVar = childMatrix.Copy();

								if(parentMatrix == null)
								{
									// If it's a root node, then we don't have to do any multiplying
									SubCleanMatrixNodes(matrixOp, quarinoHelper, doc, childMatrix, null);
									// After its transform has been pushed into the children, the
									// root-level matrix is reset to a fresh MatrixElement's
									// values.
									childMatrix.CopyFrom(new MatrixElement());
								}
								else
								{
									// Under a fixed parent, the parent and this matrix are
									// combined and pushed into the children; afterwards this node
									// keeps the parent's inverse, so the parent that stays above
									// cancels out over geometry that already includes it.
									Matrix oldMatrix = parentMatrix.Matrix.Clone();
									oldMatrix.Multiply(childMatrix.Matrix);
									MatrixElement newMatrix = MatrixElement.GetMatrixInfo(oldMatrix);
									childMatrix.CopyFrom(newMatrix);

									SubCleanMatrixNodes(matrixOp, quarinoHelper, doc, childMatrix, null);

									oldMatrix = parentMatrix.Matrix.Clone();
									oldMatrix.Invert();
									newMatrix = MatrixElement.GetMatrixInfo(oldMatrix);
									childMatrix.CopyFrom(newMatrix);
								}
								quarinoHelper.ChangedVariable(childOldVar, childMatrix);
							}
						}
					}
					else if(!shouldTransform && (canTransform != false))
					{
						// A matrix that needs no change but is free to change passes the current
						// pending transform down.
						SubCleanMatrixNodes((DrawOperationCollection) child, quarinoHelper, doc, transformMatrix, null);
					}
					else
					{
						// A bound matrix cannot change, so it becomes the parentMatrix for its
						// subtree.
						SubCleanMatrixNodes((DrawOperationCollection) child, quarinoHelper, doc, transformMatrix, (MatrixElement) child.Tag);
					}
				}
				else if(child is DrawOperationCollection)
				{
					// Plain groups pass both matrices through unchanged.
					SubCleanMatrixNodes(child as DrawOperationCollection, quarinoHelper, doc, transformMatrix, parentMatrix);
				}
			}
		}

		/// <summary>
		/// Applies transformMatrix to one variable in place, recording its pre-change copy for
		/// undo; variables of other types are left alone.
		/// </summary>
		private static void Transform(IVariable var, MatrixElement transformMatrix, QuarinoHelper quarinoHelper)
		{
			if(var is MatrixElement)
			{
				IVariable oldVar = var.Copy();
				MatrixElement matrix = (MatrixElement) var;
				Matrix tempMatrix = matrix.Matrix.Clone();
				Matrix tempMyMatrix = transformMatrix.Matrix.Clone();
				tempMyMatrix.Multiply(tempMatrix);
				// The product is turned back into a MatrixElement and copied onto the existing
				// element rather than replacing it.
				MatrixElement newMatrix = MatrixElement.GetMatrixInfo(tempMyMatrix);
				matrix.CopyFrom(newMatrix);
				quarinoHelper.ChangedVariable(oldVar, var);
			}
			else if(var is PointElement)
			{
				PointElement pointElement = (PointElement) var;
				IVariable oldVar = var.Copy();
				pointElement.Pos = transformMatrix.PointToParent(pointElement.Pos);
				quarinoHelper.ChangedVariable(oldVar, var);
			}
			else if(var is ILine)
			{
				IVariable oldVar = var.Copy();
				ILine line = (ILine) var;
				line.FromPoint =transformMatrix.PointToParent(line.FromPoint);
				line.ToPoint = transformMatrix.PointToParent(line.ToPoint);
				quarinoHelper.ChangedVariable(oldVar, var);
			}
			else if(var is ICurve)
			{
				IVariable oldVar = var.Copy();
				ICurve curve = (ICurve) var;
				PointF[] points = curve.Points.GetPoints();
				// An empty curve is skipped and adds no undo record.
				if(points.Length > 0)
				{
					transformMatrix.Matrix.TransformPoints(points);
					curve.Points = new PointCollection(points);
					quarinoHelper.ChangedVariable(oldVar, var);
				}
			}
		}

		/// <summary>
		/// A matrix node needs the transform when any descendant does or its scale differs from 1
		/// on either axis: scale (1, 2) gives true, a pure offset over empty content gives false.
		/// Points, lines and rectangles always need it; curves unless their Points are bound.
		/// </summary>
		private static bool ShouldTransform(IDrawOperation op, QuarinoDocument doc)
		{
			if(op is MatrixDrawOperation)
			{
				MatrixElement elem = (MatrixElement) op.Tag;
				IDrawOperation[] matrixChildren = ((DrawOperationCollection) op).GetChildren();
				bool shouldTransformChilden = false;
				foreach(IDrawOperation child in matrixChildren)
				{
					if(ShouldTransform(child, doc))
					{
						shouldTransformChilden = true;
						break;
					}
				}
				if(shouldTransformChilden || elem.Scale.X != 1.0f || elem.Scale.Y != 1.0f)
					return true;
				return false;
			}
			else if(op.Tag is PointElement)
			{
				return true;
			}
			if(op.Tag is ICurve)
			{
				ICurve curve = (ICurve) op.Tag;
				if(doc.ReferenceManager.GetReference(curve, "Points") != null)
					return false;
				if(doc.Calculator.GetExpression(curve.Name + ".Points") != null)
					return false;
				return true;
			}
			else if(op.Tag is ILine)
			{
				return true;
			}
			else if(op.Tag is IRectangle)
			{
				return true;
			}
			else if(op is DrawOperationCollection)
			{
				IDrawOperation[] children = ((DrawOperationCollection) op).GetChildren();
				foreach(IDrawOperation child in children)
				{
					if(ShouldTransform(child, doc))
						return true;
				}
				return false;
			}
			else
				return false;
		}

		/// <summary>
		/// A matrix is refused if any of Offset, Rotate, Scale or Shear has a reference or an
		/// expression; points, curves and lines are refused on the same tests for their point
		/// properties. Every other node, including rectangles and plain groups, returns false.
		/// </summary>
		private static bool CanTransform(IDrawOperation op, QuarinoDocument doc)
		{
			if(op is MatrixDrawOperation)
			{
				MatrixElement elem = (MatrixElement) op.Tag;
				if(doc.ReferenceManager.GetReference(elem, "Offset") != null)
					return false;
				if(doc.Calculator.GetExpression(elem.Name + ".Offset") != null)
					return false;
				if(doc.ReferenceManager.GetReference(elem, "Rotate") != null)
					return false;
				if(doc.Calculator.GetExpression(elem.Name + ".Rotate") != null)
					return false;
				if(doc.ReferenceManager.GetReference(elem, "Scale") != null)
					return false;
				if(doc.Calculator.GetExpression(elem.Name + ".Scale") != null)
					return false;
				if(doc.ReferenceManager.GetReference(elem, "Shear") != null)
					return false;
				if(doc.Calculator.GetExpression(elem.Name + ".Shear") != null)
					return false;
				return true;
			}
			else if(op is ShapeDrawOperation)
			{
				if(op.Tag is PointElement)
				{
					PointElement pointElement = (PointElement) op.Tag;
					if(doc.ReferenceManager.GetReference(pointElement, "Pos") != null)
						return false;
					if(doc.Calculator.GetExpression(pointElement.Name + ".Pos") != null )
						return false;
					return true;
				}
				if(op.Tag is ICurve)
				{
					ICurve curve = (ICurve) op.Tag;
					if(doc.ReferenceManager.GetReference(curve, "Points") != null)
						return false;
					if(doc.Calculator.GetExpression(curve.Name + ".Pos") != null)
						return false;
					return true;
				}
				if(op.Tag is ILine)
				{
					ILine line = (ILine) op.Tag;
					if(doc.ReferenceManager.GetReference(line, "FromPoint") != null)
						return false;
					if(doc.ReferenceManager.GetReference(line, "ToPoint") != null)
						return false;
					if(doc.Calculator.GetExpression(line.Name + ".FromPoint") != null )
						return false;
					if(doc.Calculator.GetExpression(line.Name + ".ToPoint") != null )
						return false;
					return true;
				}
			}
			return false;
		}
	}
}

/*
 * Replaces the head drawing of one figure document with the head from another, scaling it to fit.
 * CanTranslate checks that the target layout exists: a "headMatrix" and a "head" matrix variable,
 * each with exactly one draw operation, where the head's operation sits inside the head matrix's
 * collection, along with a top point and a head or neck point. Translate measures the distance
 * from top to head point in each figure's head-matrix space, removes the target's head and imports
 * the source's head into that collection. It then rebuilds the head matrix from the size ratio and
 * a possible 180° flip.
 */
using System.Windows.Forms;
using System;
using Drawing2D = System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Drawing2D;
using ExpressionLib;
using ImageLib;
using IxlaNex;
using SvenLib;

namespace Quarino.Wizard
{
	public class HeadTranslater : IFigureTranslater
	{
		public HeadTranslater()	{ }

		public bool CanTranslate(IxlaNex.QuarinoDocument figure)
		{
			IVariable matrixVar = figure.Calculator["headMatrix"];
			IVariable headVar	= figure.Calculator["head"];
			if(matrixVar != null && matrixVar is MatrixElement &&
				headVar != null && headVar is MatrixElement)
			{
				IDrawOperation[] headMatrixOps	= figure.DrawOrderManager.FindDrawOperations(matrixVar);
				IDrawOperation[] headOps		= figure.DrawOrderManager.FindDrawOperations(headVar);
				// The cast to DrawOperationCollection assumes the headMatrix draw operation is a
				// collection holding the head operation.
				if(headMatrixOps.Length == 1 && headOps.Length == 1 &&				//head matrix biNode contains head biNode
					((DrawOperationCollection)headMatrixOps[0]).IndexOf(headOps[0]) != -1 &&
					TopPoint(figure) != null && HeadPoint(figure) != null)			//Top and head variables exist
				{
					return true;
				}
			}
			return false;
		}

		public void Translate(IxlaNex.QuarinoDocument fromFigure, IxlaNex.QuarinoDocument toFigure)
		{
			MatrixElement headMatrix1		= (MatrixElement)toFigure.Calculator["headMatrix"];
			// This collection is fetched before the old head is deleted, and it becomes the target
			// the new head is imported into.
			IDrawOperation[] headOps		= toFigure.DrawOrderManager.FindDrawOperations(headMatrix1);

			string topName1					= (string)TopPoint	(toFigure);
			string headName1				= (string)HeadPoint	(toFigure);

			string topName2					= (string)TopPoint	(fromFigure);
			string headName2				= (string)HeadPoint	(fromFigure);

			PointElement topPoint1			= (PointElement)toFigure	.Calculator[topName1];
			PointElement headPoint1			= (PointElement)toFigure	.Calculator[headName1];
			PointElement topPoint2			= (PointElement)fromFigure	.Calculator[topName2];
			PointElement headPoint2			= (PointElement)fromFigure	.Calculator[headName2];

			float size1						= 0;
			float size2						= 0;

			//compute size1 in new coords
			System.Drawing.PointF pos1		= topPoint1.Pos, pos2 = headPoint1.Pos;
			pos1							= headMatrix1.PointToChild(pos1);
			pos2							= headMatrix1.PointToChild(pos2);
			size1							= Vecmath.Length(Vecmath.Subtract(pos1, pos2));
			// The head counts as "right" when the top point lies within 1 unit of the head
			// matrix's child origin.
			bool headIsRight1				= Vecmath.Length(pos1) < 1.0f;

			//compute size2 in new coords
			MatrixElement headMatrix2		= (MatrixElement)fromFigure	.Calculator["headMatrix"];
			MatrixElement head2				= (MatrixElement)fromFigure	.Calculator["head"];
			pos1							= topPoint2.Pos;
			pos2							= headPoint2.Pos;
			pos1							= headMatrix2.PointToChild(pos1);
			pos2							= headMatrix2.PointToChild(pos2);
			size2							= Vecmath.Length(Vecmath.Subtract(pos1, pos2));
			bool headIsRight2				= Vecmath.Length(pos1) < 1.0f;

			//replace head bi-node
			MatrixElement head1				= (MatrixElement)toFigure	.Calculator["head"];
			// The head1 reference fetched above points to the variable deleted here, so the
			// imported "head" is looked up again further down.
			DeleteQuarinoAction.Delete("head", toFigure);
			DeleteUnusedVariablesAction.DeleteUnusedVariables(toFigure);

			IDrawOperation[] headOps2		= fromFigure.DrawOrderManager.FindDrawOperations(head2);
			QuarinoDocument f				= ExportQuarinoAction.ExportDrawOperation(fromFigure, headOps2[0]);
			// The import goes to index 0 of the head matrix's collection, and the name list passes
			// along the skin brush and the source figure's point names.
			ImportFigureAction.ImportFigure(toFigure, f, (DrawOperationCollection)headOps[0], 0, new string[] { "skinBrush", topName2, headName2 });


			//recompute transformation from head bi-node
			headMatrix1						= (MatrixElement)toFigure	.Calculator["headMatrix"];

			Drawing2D.Matrix mH1			= new Drawing2D.Matrix();
			// Scale turns source head size into target size; for example size1 20 and size2 40
			// give s = 0.5.
			float s							= size1/size2;
			// When only one figure has its head on the "right", the head is rotated by 180° and
			// shifted by -size1 so it faces the other way.
			if((headIsRight1 && !headIsRight2) || (!headIsRight1 && headIsRight2))
			{
				mH1.Rotate(180);
				mH1.Translate(-size1, 0);
			}
			mH1.Scale(s, s);

			Drawing2D.Matrix mH2			= new Drawing2D.Matrix();
			mH2.Multiply(mH1);
			// Combines the correction matrix mH1 with the imported head's own matrix from the
			// source figure, and the result is copied into the new "head".
			mH2.Multiply(head2.Matrix);
			head1							= (MatrixElement)toFigure	.Calculator["head"];
			head1.CopyFrom(MatrixElement.GetMatrixInfo(mH2));


			//finish!
			toFigure.ReferenceManager.ComputeBrush();
		}

		public string TopPoint(QuarinoDocument doc)
		{
			IVariable topVar = doc.Calculator["topPoint"];
			if(topVar != null && topVar is PointElement)
				return "topPoint";
			return null;
		}

		public string HeadPoint(QuarinoDocument doc)
		{
			// "headPoint" wins over "neckPoint" when both exist, and a non-null result is the name
			// of a PointElement variable.
			IVariable neckVar = doc.Calculator["headPoint"];
			if(neckVar != null && neckVar is PointElement)
				return "headPoint";
			neckVar = doc.Calculator["neckPoint"];
			if(neckVar != null && neckVar is PointElement)
				return "neckPoint";
			return null;
		}

	}
}

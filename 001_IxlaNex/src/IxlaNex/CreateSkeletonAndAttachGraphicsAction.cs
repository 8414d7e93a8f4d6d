/*
 * Builds a skeleton for the graphics that sit next to the selected control points. First, each
 * direct child of the points' parent collection that draws an image or fill shape is wrapped in a
 * new matrix operation at the same position. Next, matrix operations without attached control
 * points are collected recursively. For each one, the selected non-absolute points are hit-tested
 * against its drawing. Two hits make a bone, and more make a rigid element. With two or more hits,
 * a new outer matrix driven by the farthest pair of points is inserted above the old matrix, and
 * the old matrix is rewritten so the combined transform is unchanged. All edits go into one undo
 * action.
 */
using System;
using System.Collections;
using SvenLib;

namespace IxlaNex
{
        public class CreateSkeletonAndAttachGraphicsAction
        {


                public static void CreateSkeletonAndAttachGraphics(IQuarino app)
                {
                        ControlPointCollection ps = app.PointControl.SelectedPointsControl;

                        QuarinoDocument doc = app.QuarinoDocument;
                        // The parent collection of the selected points limits which graphics are
                        // processed.
                        DrawOperationCollection coll = ps.Parent;

                        UndoSubUndoListAction a = new UndoSubUndoListAction("Create Skeleton And Attach Graphics");
                        QuarinoHelper h = new QuarinoHelper(app, a);


                        IDrawOperation[] ops = coll.GetChildren();
                        foreach (IDrawOperation op in ops)
                        {
                                // Only direct children are wrapped here. Nested collections are
                                // not entered, and an operation that is itself a collection is
                                // skipped.
                                if (op.Tag is IImage || op.Tag is IFillShape)
                                {
                                        if (!(op is DrawOperationCollection))
                                        {

                                                MatrixElement m = new MatrixElement();
                                                m.Name = doc.Calculator.GenerateNewName("matrix");
                                                h.AddVariable(m);

                                                // The index is read before removal, so the matrix
                                                // operation takes the original slot and the graphic
                                                // moves inside it.
                                                int index = coll.IndexOf(op);
                                                h.RemoveDrawOperation(op);

                                                IDrawOperation matrixOp = DrawOrderManager.GetStandardDrawOperation(m);
                                                h.AddDrawOperation(matrixOp, coll, index);
                                                h.AddDrawOperation(op, (DrawOperationCollection)matrixOp, -1);


                                        }
                                }
                        }


                        ArrayList matrices = new ArrayList();

                        FindMatrices(matrices, coll, doc);


                        PointElement[] points = ps.GetPoints();

                        foreach (MatrixDrawOperation mop in matrices)
                        {

                                ArrayList collidingPoints = new ArrayList();
                                foreach (PointElement p in points)
                                {

                                        // Absolute points are never used for attachment.
                                        if (!ps.IsAbsolute(p))
                                        {

                                                // The matrix operation draws into a hit-test surface
                                                // at the point's position. A non-null Current means
                                                // the drawing covers that point.
                                                TestHitGraphics test = new TestHitGraphics(p.Pos, doc);

                                                mop.Draw(test);
                                                if (test.Current != null)
                                                {
                                                        collidingPoints.Add(p);
                                                }
                                        }
                                }
                                // Exactly two hits make a bone whose Distance is the current
                                // spacing. For example, points at (0,0) and (3,4) give 5.
                                if (collidingPoints.Count == 2)
                                {
                                        PointElement p0 = (PointElement)collidingPoints[0];
                                        PointElement p1 = (PointElement)collidingPoints[1];

                                        BoneElement be = new BoneElement();
                                        be.Name = doc.Calculator.GenerateNewName("bone");
                                        be.Distance = Vecmath.Length(Vecmath.Subtract(p1.Pos, p0.Pos));

                                        h.AddVariable(be);

                                        // Expressions bind the bone's ends to the point variables
                                        // by name, so the bone follows the points.
                                        h.AddExpression(be.Name + ".P1", p0.Name);
                                        h.AddExpression(be.Name + ".P2", p1.Name);

                                }
                                else if (collidingPoints.Count > 2)
                                {

                                        RigidElement re = new RigidElement();
                                        re.Name = doc.Calculator.GenerateNewName("rigid");

                                        h.AddVariable(re);

                                        // For points a, b and c this builds
                                        // "PointVariables(a;b;c;" and then cuts the final ";" to
                                        // give "PointVariables(a;b;c)". The list is never empty
                                        // here, because count is above 2.
                                        string express = "PointVariables(";
                                        foreach (PointElement pe in collidingPoints)
                                        {

                                                express += pe.Name + ";";
                                        }
                                        express = express.Substring(0, express.Length - 1) + ")";

                                        h.AddExpression(re.Name + ".ControlPoints", express);


                                        // Builds "PointCollection(a.Pos;b.Pos;c.Pos)" and
                                        // evaluates it now. The result is turned into literal
                                        // code, so StartPositions holds the positions as they are
                                        // at this moment and does not follow later moves.
                                        string arraye = "PointCollection(";
                                        foreach (PointElement pe in collidingPoints)
                                        {

                                                arraye += pe.Name + ".Pos;";
                                        }
                                        arraye = arraye.Substring(0, arraye.Length - 1) + ")";


                                        object result = doc.Calculator.Compute(arraye);


                                        string resultCode = ExpressionCodeForm.GetResultAsCode(result);

                                        string startpos = re.Name + ".StartPositions";
                                        h.AddExpression(startpos, resultCode);


                                }


                                // Runs after the bone or rigid step. It inserts a matrix driven by
                                // the two points that are farthest apart.
                                if (collidingPoints.Count >= 2)
                                {
                                        PointElement[] fars = FindFarestPoints(collidingPoints);

                                        // fars[0] is the first of the farthest pair in
                                        // collidingPoints order, and fars[1] is the second. Offset
                                        // follows fars[0], and rotation is measured toward
                                        // fars[1].
                                        PointElement closestPoint = fars[0];
                                        PointElement farestPoint = fars[1];


                                        DrawOperationCollection parent = doc.DrawOrderManager.GetParent(mop);

                                        string matrixname = mop.Matrix.Name + "Matrix";

                                        // The name falls back to a generated "matrix" name if the
                                        // derived one is taken or not a valid identifier.
                                        if (doc.Calculator.Variable(matrixname) != null || !doc.Calculator.IsValidName(matrixname))
                                        {

                                                matrixname = doc.Calculator.GenerateNewName("matrix");
                                        }

                                        IVariable v = new MatrixElement();
                                        v.Name = matrixname;
                                        h.AddVariable(v);

                                        string offsetExp = matrixname + ".Offset";

                                        // The offset expression is stored, and its value is also
                                        // computed now, so v's Matrix is correct when it is
                                        // inverted below.
                                        h.AddExpression(offsetExp, closestPoint.Name + ".Pos");
                                        ((MatrixElement)v).Offset = (System.Drawing.PointF)doc.Calculator.Compute(closestPoint.Name + ".Pos");


                                        Reference offsetRef = new Reference(v, "Offset", closestPoint, "Pos");
                                        h.AddReference(offsetRef);

                                        string rotateExp = matrixname + ".Rotate";
                                        // The rotation expression uses both points. It is
                                        // evaluated once with v as context to set Rotate now. The
                                        // copy taken just before lets the helper record the
                                        // change.
                                        string setRotateOp = "Rotate(" + farestPoint.Name + ".Pos;" + closestPoint.Name + ".Pos;.Rotate)";

                                        IVariable str = v.Copy();

                                        ((MatrixElement)v).Rotate = System.Convert.ToSingle(doc.Calculator.Compute(setRotateOp, v));


                                        h.ChangedVariable(str, v);

                                        h.AddExpression(rotateExp, setRotateOp);
                                        // The position of the old matrix is read before it is
                                        // removed, so the new matrix takes its slot and the old
                                        // one becomes its child.
                                        int index = parent.IndexOf(mop);

                                        IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(v);


                                        h.RemoveDrawOperation(mop);

                                        h.AddDrawOperation(op, parent, index);
                                        h.AddDrawOperation(mop, (DrawOperationCollection)op, -1);

                                        // The new matrix is cloned because Invert changes the
                                        // matrix in place. Multiply uses the default prepend
                                        // order, so the old matrix becomes old × inverse(new).
                                        // Under the outer new matrix, the total is the original
                                        // transform, so the graphic does not move.
                                        System.Drawing.Drawing2D.Matrix matr = ((MatrixElement)v).Matrix.Clone();
                                        matr.Invert();
                                        System.Drawing.Drawing2D.Matrix mat = mop.Matrix.Matrix;

                                        matr.Multiply(mat);

                                        MatrixElement mn = MatrixElement.GetMatrixInfo(matr);

                                        IVariable a1 = mop.Matrix.Copy();
                                        mop.Matrix.CopyFrom(mn);

                                        h.ChangedVariable(a1, mop.Matrix);

                                }


                        }

                        h.Refresh();

                        app.AddUndo(a);



                }


                /// <summary>
                /// Compares every pair, which is n(n-1)/2 distances. Because the test is &gt;=, a
                /// tie replaces the earlier pair, and coincident points at distance 0 are still
                /// picked. For example, (0,0), (1,0) and (4,0) return the first and third. With
                /// fewer than two points both entries are null.
                /// </summary>
                public static PointElement[] FindFarestPoints(ArrayList points)
                {

                        int count = points.Count;
                        float max = 0;
                        PointElement f1 = null;
                        PointElement f2 = null;

                        for (int i = 0; i < count; i++)
                        {

                                PointElement first = (PointElement)points[i];

                                for (int j = i + 1; j < count; j++)
                                {

                                        PointElement second = (PointElement)points[j];
                                        float d = Vecmath.Length(Vecmath.Subtract(first.Pos, second.Pos));
                                        if (d >= max)
                                        {

                                                max = d;
                                                f1 = first;
                                                f2 = second;
                                        }
                                }
                        }

                        PointElement[] ret = new PointElement[2];
                        ret[0] = f1;
                        ret[1] = f2;

                        return ret;
                }

                /// <summary>
                /// Collects matrix operations with no attached control points, searching nested
                /// plain collections. Matrix operations are not searched further, so matrices
                /// nested inside another matrix are not collected.
                /// </summary>
                static void FindMatrices(ArrayList list, DrawOperationCollection coll, QuarinoDocument doc)
                {

                        IDrawOperation[] ops = coll.GetChildren();

                        foreach (IDrawOperation op in ops)
                        {

                                if (op is MatrixDrawOperation)
                                {
                                        PointElement[] pes = AttachPattern.GetAttachedControlPoints((MatrixElement)op.Tag, doc);

                                        if (pes == null)
                                        {
                                                list.Add(op);
                                        }


                                }
                                else if (op is DrawOperationCollection)
                                {

                                        FindMatrices(list, (DrawOperationCollection)op, doc);
                                }
                        }



                }



        }
}

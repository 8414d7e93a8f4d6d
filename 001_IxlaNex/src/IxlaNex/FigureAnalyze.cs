/*
 * Finds the point and matrix elements that expression trees refer to, using the document's
 * calculator. A variable node is resolved by looking up its name in doc.Calculator and keeping the
 * result only if it is of the wanted element type; for points, only the part of the name before
 * the first dot is used. The matrix helpers fetch the matrix's "<name>.Rotate" or "<name>.Offset"
 * expression and read its tree. The rotate search walks down through function nodes until it
 * reaches one whose function resolves to a RotateFunction, then takes the point from that node's
 * first argument. All methods are static, keep no state, and receive the document as a parameter.
 */
using ExpressionLib;
using System;
using System.Collections;

namespace IxlaNex
{
    public class FigureAnalyze
    {
        /// <summary>
        /// Only the direct children of exp are checked, not exp itself or deeper nodes. Children
        /// that don't resolve to a point are dropped, so the result can be shorter than SubNodes,
        /// or empty.
        /// </summary>
        public static PointElement[] ExtractControlPointsFromExpressionTreeNode(ExpressionTreeNode exp, QuarinoDocument doc)
        {
            ArrayList list = new ArrayList();
            foreach (ExpressionTreeNode node in exp.SubNodes)
            {
                PointElement p = ExtractControlPointFromExpressionTreeNode(node, doc);
                if (p != null)
                {
                    list.Add(p);
                }
            }

            PointElement[] pArray = new PointElement[list.Count];
            list.CopyTo(pArray, 0);
            return pArray;
        }

        public static PointElement ExtractMatrixRotateToControlPoint(MatrixElement mat, QuarinoDocument doc)
        {
            // Rotation is stored as a separate expression keyed "<matrix name>.Rotate"; a matrix
            // without one gives null.
            Expression rExp = doc.Calculator.GetExpressionObject(mat.Name + ".Rotate");
            if (rExp == null)
            {
                return null;
            }
            return SubExtractMatrixRotateToControlPoint(rExp.Tree, doc);
        }
        
        /// <summary>
        /// Depth-first search that only descends through function nodes, so a root that is a bare
        /// variable gives null. A null result from a child lets the caller's loop try the next
        /// sibling. That covers a RotateFunction node with no arguments, or one whose first
        /// argument isn't a point.
        /// </summary>
        private static PointElement SubExtractMatrixRotateToControlPoint(ExpressionTreeNode node, QuarinoDocument doc)
        {
            if (node.NodeType == ExpressionTreeNode.NODE_TYPE.FUNCTION)
            {
                IFunction funcObj = ExpressionTreeNodeFunction(node, doc);
                if ((funcObj != null) && (funcObj is RotateFunction))
                {
                    // For a tree like f(Rotate(P1, a)), the search passes through f, reaches
                    // Rotate, and resolves its first argument node P1 to a point.
                    if (node.SubNodes.Length >= 1)
                        return ExtractControlPointFromExpressionTreeNode(node.SubNodes[0], doc);
                }
                else
                {
                    // Any other function node, including one whose name the calculator doesn't
                    // know, is searched through its arguments in order, and the first hit wins.
                    foreach (ExpressionTreeNode subNode in node.SubNodes)
                    {
                        PointElement pe = SubExtractMatrixRotateToControlPoint(subNode, doc);
                        if (pe != null)
                        {
                            return pe;
                        }
                    }
                }
            }
            return null;
        }

        public static IFunction ExpressionTreeNodeFunction(ExpressionTreeNode node, QuarinoDocument doc)
        {
            if (node.NodeType == ExpressionTreeNode.NODE_TYPE.FUNCTION)
            {
                // The node's value is cast to string and used as the key into the calculator's
                // function table.
                IFunction funcObj = doc.Calculator.Functions.Item((string)node.Value);
                return funcObj;
            }
            return null;
        }

        public static PointElement ExtractMatrixOffsetControlPoint(MatrixElement mat, QuarinoDocument doc)
        {
            Expression offExp = doc.Calculator.GetExpressionObject(mat.Name + ".Offset");
            if (offExp == null)
            {
                return null;
            }
            // Unlike the rotate case, this tree isn't walked: the Offset expression's root itself
            // must be a variable node naming a point.
            return ExtractControlPointFromExpressionTreeNode(offExp.Tree, doc);
        }

        public static PointElement ExtractControlPointFromExpressionTreeNode(ExpressionTreeNode node, QuarinoDocument doc)
        {
            if (node.NodeType == ExpressionTreeNode.NODE_TYPE.VARIABLE)
            {
                string varName = (string)node.Value;
                if (varName != null)
                {
                    string pointName = varName;
                    // A member reference such as "P1.X" is cut at the first dot to "P1", so it
                    // resolves to the point that owns it.
                    if (varName.IndexOf('.') != -1)
                    {
                        pointName = varName.Substring(0, varName.IndexOf('.'));
                    }

                    IVariable var = doc.Calculator[pointName];
                    if ((var != null) && (var is PointElement))
                    {
                        return (PointElement)var;
                    }
                }
            }

            return null;
        }

        public static MatrixElement ExtractMatrixFromExpressionTreeNode(ExpressionTreeNode node, QuarinoDocument doc)
        {
            if (node.NodeType == ExpressionTreeNode.NODE_TYPE.VARIABLE)
            {
                string varName = (string)node.Value;
                if (varName != null)
                {
                    // The full name is used without cutting at a dot, so "M1.Offset" would not
                    // match the matrix M1.
                    IVariable var = doc.Calculator[varName];
                    if ((var != null) && (var is MatrixElement))
                    {
                        return (MatrixElement)var;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the base name (before the first dot) of the first variable, depth-first, that
        /// differs from varName and names a MatrixElement. Variable nodes are treated as leaves.
        /// </summary>
        private static string ExtractRelativeMatrix(ExpressionTreeNode node, string varName, QuarinoDocument doc)
        {
            if (node.NodeType == ExpressionTreeNode.NODE_TYPE.VARIABLE)
            {
                String tmpKey = node.Value.ToString();
                if (tmpKey.IndexOf(".") != -1)
                    tmpKey = tmpKey.Substring(0, tmpKey.IndexOf("."));
                // A reference to varName itself, e.g. "M1.X" when varName is "M1", is skipped so a
                // matrix isn't reported as relative to itself.
                if (tmpKey != varName)
                {
                    if (doc.Calculator[tmpKey] is MatrixElement)
                        return tmpKey;
                }
            }
            else if (node.SubNodes != null)
            {
                foreach (ExpressionTreeNode subNode in node.SubNodes)
                {
                    string relKey = ExtractRelativeMatrix(subNode, varName, doc);
                    if (relKey != null)
                        return relKey;
                }
            }
            return null;
        }
    }
}

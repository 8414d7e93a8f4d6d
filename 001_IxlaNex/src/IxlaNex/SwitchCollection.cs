/*
 * Gathers the switches in a document's draw-operation tree, and each entry records the matrices,
 * view and view matrices in effect where its switch sits. FromDocument starts a root named Base
 * with no matrices, and FindSwitches walks the tree. Every switch is added directly to that root,
 * so the result is one level deep. A switch whose ShowIndex has a calculator expression is left
 * out.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
	public class SwitchCollection
	{
		private SwitchElement m_switch;
		private string m_name;
		public string Name
		{
			get{ return m_name; }
			set{ m_name = value; }
		}
		private ViewElement m_view;
		public ViewElement View
		{
			get
			{
				return m_view;
			}
			set{ m_view = value; }
		}
		public SwitchElement Switch
		{
			get{ return m_switch; }
			set{ m_switch = value; }
		}
		private ArrayList m_children = new ArrayList();
		public void AddChild( SwitchCollection child )
		{
			// Names act as keys: a child whose name is already present is ignored, so the first
			// switch found with a given name wins.
			foreach( SwitchCollection childCollection in m_children )
				if( childCollection.Name == child.Name ) return;
			m_children.Add( child );
		}
		private ArrayList m_matrices = new ArrayList();
		private ArrayList m_viewMatrices = new ArrayList();
		public MatrixElement[] GetMatrices()
		{
			MatrixElement[] matrices = new MatrixElement[ m_matrices.Count ];
			for( int i = 0; i < m_matrices.Count; i++ ) matrices[ i ] = (MatrixElement) m_matrices[ i ];
			return matrices;
		}
		public MatrixElement[] GetViewMatrices()
		{
			MatrixElement[] matrices = new MatrixElement[ m_viewMatrices.Count ];
			for( int i = 0; i < m_viewMatrices.Count; i++ ) matrices[ i ] = (MatrixElement) m_viewMatrices[ i ];
			return matrices;
		}
		public System.Drawing.Drawing2D.Matrix ComputeMatrix()
		{
			MatrixElement[] matrices = GetMatrices();
			Matrix matrix = new Matrix();
			// Multiply prepends by default, so the last-added matrix is applied to a point first.
			foreach( MatrixElement mat in matrices ) matrix.Multiply( mat.Matrix );
			return matrix;
		}
		public System.Drawing.Drawing2D.Matrix ComputeViewMatrix()
		{
			MatrixElement[] matrices = GetViewMatrices();
			Matrix matrix = new Matrix();
			foreach( MatrixElement mat in matrices ) matrix.Multiply( mat.Matrix );
			return matrix;
		}

		/// <summary>
		/// Checks this node's name, then each child's name exactly, then each child's
		/// FindCollection starting from an empty prefix, and returns null when nothing matches. In
		/// trees from FromDocument the children have no children, so only the name tests can match.
		/// </summary>
		public SwitchCollection GetCollection( string path )
		{
			if( m_name == path ) return this;
			foreach( SwitchCollection child in m_children )
			{
				if( path == child.Name ) return child;
				SwitchCollection coll = child.FindCollection( path, "" );
				if( coll != null ) return coll;
			}
			return null;
		}
		private SwitchCollection FindCollection( string path, string currentPath )
		{
			foreach( SwitchCollection child in m_children )
			{
				string newPath = currentPath + "\\" + child.Name;
				if( path.StartsWith( newPath + "\\" ) )
					return child.FindCollection( path, currentPath );
				else if( path == newPath )
					return child;
			}
			return null;
		}
		public SwitchCollection[] GetChildren()
		{
			SwitchCollection[] childs = new SwitchCollection[ m_children.Count ];
			m_children.CopyTo( childs, 0 );
			return childs;
		}
		public static SwitchCollection FromDocument( QuarinoDocument doc )
		{
			SwitchCollection ret = new SwitchCollection();
			ret.Name = "Base";			
			FindSwitches( doc.DrawOrderManager, ret, new MatrixElement[]{}, doc, null, null );
			return ret;
		}
		public static void FindSwitches( DrawOperationCollection drawOperations, SwitchCollection coll, MatrixElement[] matrices, QuarinoDocument doc, ViewElement currentView, MatrixElement[] viewMatrices )
		{
			IDrawOperation[] childs = drawOperations.GetChildren();
			foreach( IDrawOperation drawOp in childs )
			{
				if( drawOp is SwitchDrawOperation )
				{
					SwitchDrawOperation switchDrawOp = (SwitchDrawOperation)drawOp;
					IVariable tag = drawOp.Tag;
					string showIndexName = tag.Name + ".ShowIndex";
					// The same coll is passed to every recursive call, which keeps all switches at
					// one level. A switch that has a name.ShowIndex expression in doc.Calculator
					// gets no entry, but its contents are still searched.
					if( !doc.Calculator.ContainsExpression( showIndexName ) )
					{
						SwitchCollection newColl = new SwitchCollection();
						newColl.Name = tag.Name;
						newColl.m_view = currentView;
						if( viewMatrices != null ) newColl.m_viewMatrices.AddRange( viewMatrices );
						newColl.m_matrices.AddRange( matrices );
						newColl.Switch = ((SwitchDrawOperation)drawOp).Switch;
						coll.AddChild( newColl );
					}
					FindSwitches( switchDrawOp, coll, matrices, doc, currentView, viewMatrices );
				}
				else if( drawOp is MatrixDrawOperation )
				{
					// A new, longer array is built instead of changing matrices, so later sibling
					// operations still see the shorter chain. Example: with [A] in effect, matrix
					// B hands [A, B] to its own subtree only.
					MatrixElement[] matrices2 = new MatrixElement[matrices.Length + 1];
					matrices.CopyTo( matrices2, 0 );
					MatrixDrawOperation matrixDrawOp = (MatrixDrawOperation)drawOp;
					matrices2[ matrices.Length ] = matrixDrawOp.Matrix;
					FindSwitches( matrixDrawOp, coll, matrices2, doc, currentView, viewMatrices );
				}
				else if( drawOp is DrawOperationCollection )
				{
					if( drawOp is ViewDrawOperation )
					{
						ViewElement viewElement = ((ViewDrawOperation)drawOp).View;
						// The view's element becomes current, and the matrices in effect at the
						// view become the view matrices for everything below it.
						FindSwitches( (DrawOperationCollection)drawOp, coll, matrices, doc, viewElement, matrices );
					}
					else
					{
						FindSwitches( (DrawOperationCollection)drawOp, coll, matrices, doc, currentView, viewMatrices );
					}
				}
			}
		}
	}
}

/*
 * Builds a tree of control-point collections from a document's draw-operation tree and answers
 * path lookups on it. FromDocument creates a root named Root and lets FindPoints walk the draw
 * operations to collect points, matrices, views and design operations. SetInPoses then attaches
 * key poses to each node by its backslash path. Each node keeps the matrices that apply to it, so
 * ComputeMatrix and ComputeViewMatrix can rebuild its transform.
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections;

namespace IxlaNex 
{
	public class ControlPointCollection
	{	
		private string m_name;
		public string Name
		{
			get{ return m_name; }
			set{ m_name = value; }
		}
		private ViewElement m_view;
		private DrawOperationCollection m_parent;
		public DrawOperationCollection Parent { get { return m_parent; } }
		public ViewElement View { get { return m_view; } }
		private ArrayList m_matrices = new ArrayList();
		private ArrayList m_viewMatrices = new ArrayList();
		/// <summary>
		/// m_points and m_absolute are parallel lists that AddPoint keeps in step: entry i of
		/// m_absolute says whether point i was found under an AbsoluteDrawOperation.
		/// </summary>
		private ArrayList m_points = new ArrayList();
		private ArrayList m_absolute = new ArrayList();
		private ArrayList m_children = new ArrayList();
		private ArrayList m_designDrawOperations = new ArrayList();
		private Hashtable m_poses = new Hashtable();
		public KeyControlManager.ControlPointPose GetPose( string key ) { return (KeyControlManager.ControlPointPose)m_poses[key]; }
		public void AddMatrix( MatrixElement matrix )
		{
			m_matrices.Add( matrix );
		}
		public void AddPoint( PointElement point, bool absolute )
		{
			m_points.Add( point );
			m_absolute.Add( absolute );
		}
		public void AddChild( ControlPointCollection collection )
		{
			m_children.Add( collection );
		}

		/// <summary>
		/// A path is a series of names joined by backslashes, starting with this node's name.
		/// Example: for Root\A\B, Root does not match, child A matches the prefix Root\A\, and A's
		/// FindCollection then matches B exactly. Only the first child with a matching prefix is
		/// searched, and the method returns null when no node matches.
		/// </summary>
		public ControlPointCollection GetCollection( string path )
		{
			if( m_name == path ) return this;
			foreach( ControlPointCollection child in m_children )
			{
				string newPath = m_name + "\\" + child.Name;
				if( path.StartsWith( newPath + "\\" ) )
					return child.FindCollection( path, newPath );
				else if( path == newPath )
					return child;
			}
			return null;
		}
		private ControlPointCollection FindCollection( string path, string currentPath )
		{
			foreach( ControlPointCollection child in m_children )
			{
				string newPath = currentPath + "\\" + child.Name;
				if( path.StartsWith( newPath + "\\" ) )
					return child.FindCollection( path, newPath );
				else if( path == newPath )
					return child;
			}
			return null;
		}
		public ControlPointCollection[] GetChildren()
		{
			ControlPointCollection[] childs = new ControlPointCollection[ m_children.Count ];
			for( int i = 0; i <= m_children.Count - 1; i++ ) childs[ i ] = (ControlPointCollection)m_children[ i ];
			return childs;
		}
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
		public DesignDrawOperation[] GetDesigns()
		{
			DesignDrawOperation[] designOps = new DesignDrawOperation[ m_designDrawOperations.Count ];
			m_designDrawOperations.CopyTo( designOps, 0 );
			return designOps;
		}
		public System.Drawing.Drawing2D.Matrix ComputeMatrix()
		{
			MatrixElement[] matrices = GetMatrices();
			Matrix matrix = new Matrix();
			// Matrix.Multiply prepends by default, so the matrix added last (the innermost) acts
			// on a point first and the first one acts last.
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
		public PointElement[] GetPoints()
		{
			PointElement[] points = new PointElement[ m_points.Count ];
			m_points.CopyTo( points, 0 );
			return points;
		}
		public bool[] GetAbsolute()
		{
			bool[] absolutes = new bool[ m_points.Count ];
			m_absolute.CopyTo( absolutes, 0 );
			return absolutes;
		}
		/// <summary>
		/// A point not in this collection gives index -1, and the ArrayList indexer then throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public bool IsAbsolute( PointElement point )
		{
			int index = m_points.IndexOf( point );
			return (bool)m_absolute[ index ];
		}
		public KeyControlManager.ControlPointPose[] GetPoses()
		{
			ArrayList poses = new ArrayList();
			foreach( DictionaryEntry entry in m_poses )
			{
				poses.Add( entry.Value );
			}
			KeyControlManager.ControlPointPose[] posesArray = new KeyControlManager.ControlPointPose[ poses.Count ];
			poses.CopyTo( posesArray, 0 );
			return posesArray;
		}
		public static ControlPointCollection FromDocument( QuarinoDocument doc )
		{
			ControlPointCollection coll = new ControlPointCollection();
			string path = "Root";
			coll.Name = "Root";
			coll.m_parent = doc.DrawOrderManager;
		
			// Poses are attached only after FindPoints has settled the tree, because lifting nodes
			// in FindPoints changes their paths.
			FindPoints( doc.DrawOrderManager, coll, doc.KeyControlManager, null, null, false );
			SetInPoses( coll, path, doc );			
			return coll;
		}
		private static void SetInPoses( ControlPointCollection coll, string path, QuarinoDocument doc )
		{
			KeyControlManager.ControlPointPose[] poses = doc.KeyControlManager.GetPoses( path );
			foreach( KeyControlManager.ControlPointPose pose in poses )
			{
				// Two poses with the same Key for one path make Hashtable.Add throw
				// ArgumentException.
				coll.m_poses.Add( pose.Key, pose );			 
			}
			foreach( ControlPointCollection child in coll.m_children )
			{
				SetInPoses( child, path + "\\" + child.Name, doc );
			}
		}
		/// <summary>
		/// Returns whether points were found directly or through absolute, design, view or plain
		/// collection children. Points below a nested matrix operation do not count, because the
		/// matrix branch never sets foundAnyPoints.
		/// </summary>
		public static bool FindPoints( DrawOperationCollection drawOperations, ControlPointCollection coll, KeyControlManager keyControlManager, ViewElement currentView, MatrixElement[] viewMatrices, bool absolute )
		{
			bool foundAnyPoints = false;
			IDrawOperation[] childs = drawOperations.GetChildren();
			foreach( IDrawOperation drawOp in childs )
			{
				// When a type matches several tests, the order of these tests decides its branch;
				// matrix, absolute and design operations come before the generic
				// DrawOperationCollection branch.
				if( drawOp is EmptyDrawOperation )
				{
					EmptyDrawOperation emptyDrawOp = (EmptyDrawOperation)drawOp;
					if( emptyDrawOp.Tag is PointElement )
					{
						foundAnyPoints = true;
						coll.AddPoint( (PointElement)emptyDrawOp.Tag, absolute );
					}
				}
				else if( drawOp is MatrixDrawOperation )
				{
					MatrixDrawOperation matrixDrawOp = (MatrixDrawOperation)drawOp;
					ControlPointCollection newColl = new ControlPointCollection();
					newColl.Name = matrixDrawOp.Tag.Name;
					newColl.m_view = currentView;
					newColl.m_parent = (DrawOperationCollection)drawOp;
					// Inside an AbsoluteDrawOperation the new node starts with only its own matrix
					// and no view matrices. Elsewhere it first inherits the parent's matrices and
					// the current view matrices.
					if( !( drawOperations is AbsoluteDrawOperation ) )
					{
						MatrixElement[] matrices = coll.GetMatrices();
						foreach( MatrixElement matrix in matrices )
							newColl.AddMatrix( matrix );

						if( viewMatrices != null ) newColl.m_viewMatrices.AddRange( viewMatrices );
					}
					newColl.AddMatrix( matrixDrawOp.Matrix );
					// When the matrix subtree holds no points of its own, its node is dropped and
					// its children are lifted into coll. Example: Root, then matrix M1 without
					// points, then matrix M2 with points gives the path Root\M2, and M2 still
					// carries M1's matrix.
					if( !FindPoints( matrixDrawOp, newColl, keyControlManager, currentView, viewMatrices, absolute ) )
					{
						ControlPointCollection[] childs2 = newColl.GetChildren();
						foreach( ControlPointCollection child in childs2 ) coll.AddChild( child );
					}
					else
						coll.AddChild( newColl );	
				}
				else if( drawOp is AbsoluteDrawOperation )
				{
					// An absolute operation adds its points to the same node, and everything
					// beneath it is marked absolute.
					foundAnyPoints = FindPoints((DrawOperationCollection)drawOp, coll, keyControlManager, currentView, viewMatrices, true) ? true : foundAnyPoints;
				}
				else if( drawOp is DesignDrawOperation )
				{					
					coll.m_designDrawOperations.Add( drawOp );
					foundAnyPoints = FindPoints((DrawOperationCollection)drawOp, coll, keyControlManager, currentView, viewMatrices, absolute) ? true : foundAnyPoints;
				}
				else if( drawOp is DrawOperationCollection )
				{					
					// A view operation makes its View current and takes the node's matrices at
					// this point as the view matrices for the nodes beneath it.
					if( drawOp is ViewDrawOperation )
						foundAnyPoints = FindPoints((DrawOperationCollection)drawOp, coll, keyControlManager, ((ViewDrawOperation)drawOp).View, coll.GetMatrices(), absolute) ? true : foundAnyPoints;
					else
						foundAnyPoints = FindPoints((DrawOperationCollection)drawOp, coll, keyControlManager, currentView, viewMatrices, absolute) ? true : foundAnyPoints;
				}
			}
			return foundAnyPoints;
		}
	}
}

/*
 * Holds one drawing document: a calculator of named variables and expressions, a draw order of
 * operations tagged by those variables, references between variable properties, key controls,
 * attribute groups and a camera matrix. Compute evaluates expressions, or only references when
 * expressions are off, and then runs simulation passes; Draw adds the camera to the graphics
 * transform, optionally computes, then draws the draw order. Save and Read stream the document in
 * one fixed section order: version, camera, variables, draw operations, expressions, references,
 * key block, attribute block. Draw operations and references find their variables by name, so
 * variables must come first. Copy and the copying constructor rebuild the same content through a
 * map from old variables to new ones.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using ExpressionLib;
using AntiGrain;

namespace IxlaNex
{
	
	/// <summary>
	/// Most members are created by field initializers and then filled in place: Read adds into the
	/// existing calculator, managers, camera and attribute groups, while the copying constructor
	/// and Copy replace the camera and key control manager with copies.
	/// </summary>
	public class QuarinoDocument
	{
		/// <summary>
		/// Raised by Read as soon as the leading version int exceeds QUARINO_VERSION, so nothing
		/// else has been consumed from the stream or added to the document when it is thrown.
		/// </summary>
		public class NotThisVersionException : Exception
		{
			private int m_thisVersion;
			/// <summary>
			/// The newest version this code reads; Read passes QUARINO_VERSION here.
			/// </summary>
			public int ThisVersion
			{
				get { return m_thisVersion; }
			}	

			private int m_thatVersion;
			/// <summary>
			/// The version number stored at the start of the rejected file.
			/// </summary>
			public int ThatVersion
			{
				get { return m_thatVersion; }
			}	

			public NotThisVersionException( int thisVersion, int thatVersion )
								: base( "This document is not compatible with this version" )
			{
				m_thisVersion = thisVersion;
				m_thatVersion = thatVersion;
			}
		}

		/// <summary>
		/// Type codes written as ints before each variable's data, so each member's number is part
		/// of the file format. Numbering starts at CURVE_BORDER = 1 and runs on by one (CURVE = 2,
		/// ELLIPSE_BORDER = 3 and so on), so inserting, removing or reordering a member shifts
		/// every later code and makes saved files read as the wrong element type; new codes belong
		/// at the end.
		/// </summary>
		public enum ELEMENT_CODE
		{
			CURVE_BORDER = 1,
			/// <summary>
			/// Still read, as a CurveElement with no extra int, but SaveVariables writes CURVE3 for
			/// curves and never this code.
			/// </summary>
			CURVE,
			ELLIPSE_BORDER,
			ELLIPSE,
			LINE,
			MATRIX,
			POINT,
			POLYGON_BORDER,
			POLYGON,
			RECTANGE_BORDER,
			RECTANGLE,
			COLOR,
			NUMBER,
			PEN,
			BRUSH,
			CLIP,
			BONE,
			OPEN_CURVE,
			ANIMATION,
			REVOLVE,
			REPEAT,
			POINT_FEEDBACK,
			/// <summary>
			/// Read as a CurveElement followed by one int that ReadVariables discards; ELLIPSE2,
			/// POLYGON2 and RECTANGLE2 use the same layout for their shapes.
			/// </summary>
			CURVE2,
			ELLIPSE2,
			POLYGON2,
			RECTANGLE2,
			SWITCH,
			MATRIX_VR,
			CUBE,
			SPHERE,
			SOUND,
			BITMAP,
			TEXT,
			SURFACE_MASK,
			EMITTER,
			RECTANGLE3,
			ELLIPSE3,
			CURVE3,
			POLYGON3,
			STROKE,
			DESIGN,
			VIEW,
			DEFORM,
			RIGID,
			ROPE,
			VISIBILITY,
			SKEW,
			IMAGE,
			ZORDER,
			GRADIENT_BRUSH,
			GRAY_SCALE,
			WATER_EFFECT,
			SWIRL_EFFECT,
			UNDER_WATER_EFFECT,
			SPHERE_EFFECT,
			TIME_WARP_EFFECT,
			JITTER_EFFECT,
			LAYER,
			ABSOLUTE,
			COLOR_TRANSFORM,
			TAG,
			TAG_FILTER,
			TEXT_BORDER,
			RECURSIVE,
		};

		/// <summary>
		/// Markers written as ints before optional trailing blocks. Save writes ATTRIBUTE (2) ahead
		/// of the attribute groups, and Read loads those groups only when the int it finds there
		/// equals that value.
		/// </summary>
		public enum EXTENSION
		{
			POSE = 1,
			ATTRIBUTE = 2,
		};

		/// <summary>
		/// First int of every draw-operation entry. SHAPE (0) is followed by a tag name, COLLECTION
		/// (1) by a tag name, a child count and the children, and FOREIGN (2) by nothing, and
		/// ReadDrawOperations returns null for it.
		/// </summary>
		public enum DRAW_OPERATION_CODE
		{
			SHAPE = 0,
			COLLECTION,
			FOREIGN,
		};

		/// <summary>
		/// First int of a saved brush. SaveBrush writes only SOLID_BRUSH and GRADIENT_BRUSH2;
		/// ReadBrush still accepts GRADIENT_BRUSH, which carries no spread mode and is given
		/// REFLECT.
		/// </summary>
		public enum BRUSH_CODE
		{
			SOLID_BRUSH = 1,
			GRADIENT_BRUSH,
			GRADIENT_BRUSH2,
		};


		/// <summary>
		/// Newest format this code writes and reads. Read rejects any higher number,
		/// FindCompabilityVersion falls back to it, and ReadDrawOperations compares against it when
		/// deciding whether a shape entry carries children.
		/// </summary>
		public const int QUARINO_VERSION = 24;



		/// <summary>
		/// Version of the document's stream: Save sets it to the computed compatibility version
		/// just before writing it, and Read sets it to the version found in the file.
		/// </summary>
		int m_version = QUARINO_VERSION;

		/// <summary>
		/// Holds the named variables and the expressions that drive their properties; its
		/// VariableAdded and VariableRemoved events keep the simulation manager in step with the
		/// variable set.
		/// </summary>
		ExpressionLib.Calculator	m_calculator	= new ExpressionLib.Calculator();
		/// <summary>
		/// Created in the constructor after every function is registered, then bound to the
		/// calculator; RunExpressions and Compute evaluate expressions through it.
		/// </summary>
		ExpressionLib.OptimizeManager m_optimizeManager;
		DrawOrderManager			m_drawOrderManager	= new DrawOrderManager();
		/// <summary>
		/// Camera placement, exposed as Placement: Draw multiplies it into the graphics transform
		/// and TestHit inverts it to map a point back into document space.
		/// </summary>
		MatrixElement				m_camera			= new MatrixElement();
		Matrix						m_offset			= new Matrix();
		ReferenceManager			m_referenceManager	= new ReferenceManager();
		KeyControlManager			m_keyControlManager	= new KeyControlManager();
		SimulationManager			m_simulateManager	= new SimulationManager();
		AttributeGroupCollection	m_attributeGroups	= new AttributeGroupCollection();
		/// <summary>
		/// Built from m_attributeGroups on first read of AttributeDrawing; null means not yet
		/// built, or dropped by RefreshAttributeDrawing.
		/// </summary>
		AttributeDrawing			m_attributeDrawing	= null;
		ITimeServer					m_timeServer;
		Control						m_control;
		Color						m_assignedColor		= Color.Black;
        /// <summary>
        /// The combined graphics and camera transform of the last Draw call, recorded before that
        /// call runs Compute.
        /// </summary>
        MatrixElement               m_currentDocTransform = new MatrixElement();

		public QuarinoDocument( ITimeServer timeServer, Control control, QuarinoDocument @base )
		{
			m_timeServer = timeServer;
			m_control = control;

			// FindCompabilityVersion looks functions up in this set by the name stored in
			// expression tree nodes; the functions constructed with this are handed the document
			// itself.
			ExpressionLib.FunctionSet functions = m_calculator.Functions;
			functions.Add( new ExpressionLib.AlphaFunction() );
			functions.Add( new ExpressionLib.AngleFunction() );
			functions.Add( new ExpressionLib.AngleBetweenFunction() );
			functions.Add( new ExpressionLib.AddFunction() );
			functions.Add( new ExpressionLib.AvgFunction() );
			functions.Add( new ExpressionLib.BetweenFunction() );
			functions.Add( new ExpressionLib.BlendFunction() );
			functions.Add( new ExpressionLib.BlueFunction() );
			functions.Add( new ExpressionLib.BoneFunction() );
			functions.Add( new ExpressionLib.BrighterFunction() );
			functions.Add( new ExpressionLib.CeilFunction() );
			functions.Add( new ExpressionLib.ClosestFunction() );
			functions.Add( new ExpressionLib.ClusterFunction() );
			functions.Add( new ExpressionLib.ClusterMixFunction() );
			functions.Add( new ExpressionLib.ColorFunction() );
			functions.Add( new ExpressionLib.CountFunction() );
			functions.Add( new ExpressionLib.CurveRegionFunction() );
			functions.Add( new ExpressionLib.CurveControlFunction() );
			functions.Add( new ExpressionLib.DarkerFunction() );
			functions.Add( new ExpressionLib.DeformFunction() );
			functions.Add( new ExpressionLib.DeformInvTransformFunction() );
			functions.Add( new ExpressionLib.DocTransform( this ) );
			functions.Add( new ExpressionLib.DotProductFunction() );
			functions.Add( new ExpressionLib.EllipseRegionFunction() );
			functions.Add( new ExpressionLib.ExcludeFunction() );
			functions.Add( new ExpressionLib.ExpFunction() );
			functions.Add( new ExpressionLib.FloorFunction() );
			functions.Add( new ExpressionLib.FollowPathFunction() );
			functions.Add( new ExpressionLib.GreenFunction() );
			functions.Add( new ExpressionLib.InfiniteRegion() );
			functions.Add( new ExpressionLib.InvTransformFunction() );
			functions.Add( new ExpressionLib.InvTransformVectorFunction() );
			functions.Add( new ExpressionLib.InsideFunction() );
			functions.Add( new ExpressionLib.IntersectFunction() );
			functions.Add( new ExpressionLib.IsInsideFunction() );
			functions.Add( new ExpressionLib.IsLeftLargeSideFunction() );
			functions.Add( new ExpressionLib.HeightFunction() );
			functions.Add( new ExpressionLib.LengthFunction() );
			functions.Add( new ExpressionLib.LinearFadeFunction() );
			functions.Add( new ExpressionLib.LogFunction() );
			functions.Add( new ExpressionLib.MatrixFunction() );
			functions.Add( new ExpressionLib.ModFunction() );
			functions.Add( new ExpressionLib.MorphFunction() );
			functions.Add( new ExpressionLib.MoveFunction() );
			functions.Add( new ExpressionLib.MultiplyFunction() );
			functions.Add( new ExpressionLib.NormalFunction() );
			functions.Add( new ExpressionLib.NumberCollectionFunction() );
			functions.Add( new ExpressionLib.OrFunction() );
			functions.Add( new ExpressionLib.PenFunction() );
			functions.Add( new ExpressionLib.PointCollectionFunction() );
			functions.Add( new ExpressionLib.PointFunction() );
			functions.Add( new ExpressionLib.PointVariablesFunction() );
			functions.Add( new ExpressionLib.PolarPointFunction() );
			functions.Add( new ExpressionLib.PolygonRegionFunction() );
			functions.Add( new ExpressionLib.PolygonShapeRegionFunction() );
			functions.Add( new ExpressionLib.PosFunction() );
			functions.Add( new ExpressionLib.RotateFunction() );
			functions.Add( new ExpressionLib.RandomFunction() );
			functions.Add( new ExpressionLib.RectangleFunction() );
			functions.Add( new ExpressionLib.RectanglePoints() );
			functions.Add( new ExpressionLib.RectangleRegionFunction() );
			functions.Add( new ExpressionLib.RedFunction() );
			functions.Add( new ExpressionLib.RegionFunction() );
			functions.Add( new ExpressionLib.ScaleFunction() );
			functions.Add( new ExpressionLib.SizeFunction() );
			functions.Add( new ExpressionLib.SolidBrushFunction() );
			functions.Add( new ExpressionLib.SpiralFunction() );
			functions.Add( new ExpressionLib.SubtractFunction() );
			functions.Add( new ExpressionLib.SkewInvTransformFunction() );
			functions.Add( new ExpressionLib.SwitchSelect() );
			functions.Add( new ExpressionLib.TextAdd() );
			functions.Add( new ExpressionLib.TimeFunction( this ) );
			functions.Add( new ExpressionLib.TransformFunction() );
			functions.Add( new ExpressionLib.TransformVectorFunction() );
			functions.Add( new ExpressionLib.UnionFunction() );
			functions.Add( new ExpressionLib.VectorFunction() );
			functions.Add( new ExpressionLib.WidthFunction() );
			functions.Add( new ExpressionLib.XFunction() );
			functions.Add( new ExpressionLib.YFunction() );
			functions.Add( new ExpressionLib.DeltaMousePosFunction( this ) );
			functions.Add( new ExpressionLib.DeltaTimeFunction( this ) );
			functions.Add( new ExpressionLib.TurnKeyFunction( this ) );
			functions.Add( new ExpressionLib.UpDownKeyFunction( this ) );
			functions.Add( new ExpressionLib.MousePosFunction( this ) );
			functions.Add( new ExpressionLib.LeftMouseButtonFunction( this ) );
			functions.Add( new ExpressionLib.RightMouseButtonFunction( this ) );
			functions.Add( new ExpressionLib.MiddleMouseButtonFunction( this ) );
			// AddFunctionsHelper registers further functions into the same set and is also given
			// this document.
			AddFunctionsHelper.AddFunctions( functions, this );

			// Created only after all functions are in the set, then bound to the calculator it
			// optimizes.
			m_optimizeManager = new ExpressionLib.OptimizeManager();
			m_optimizeManager.Calculator = m_calculator;

			ExpressionLib.VariableSet variableSet = m_calculator;
			// Subscribed before any @base content is copied, so variables that AddNew adds during
			// the copy pass through these handlers whenever the calculator raises VariableAdded
			// for them.
			variableSet.VariableAdded += new ExpressionLib.VariableSet.VariableAddedEventHandler( VariableSet_AddedVariable );
			variableSet.VariableRemoved += new ExpressionLib.VariableSet.VariableRemovedEventHandler( VariableSet_RemovedVariable );

			if ( @base != null )
			{
				// Maps each variable of @base to its copy. CopyVariable fills it, and the
				// references below are re-pointed through it.
				Hashtable drawOrderHashing = new Hashtable();

				IVariable[] vars = @base.m_calculator.GetVariables();
				foreach ( IVariable var in vars )
				{
					m_calculator.AddNew( CopyVariable( var, drawOrderHashing ) );
				}

				// Draw operations are copied after the variables and handed this document's
				// calculator, so each copy is built against the calculator that now holds the
				// copied variables.
				IDrawOperation[] ops = @base.m_drawOrderManager.GetChildren();
				foreach ( IDrawOperation op in ops )
				{
					m_drawOrderManager.AddChild( op.Copy( m_calculator ) );
				}

				// Expressions are re-added from their key and formula text only after the
				// variables they name exist in the new calculator.
				ExpressionLib.Expression[] exprs = @base.m_calculator.GetExpressions();
				foreach ( ExpressionLib.Expression expr in exprs )
				{
					m_calculator.AddExpression( expr.Key, expr.Formula );
				}

				foreach ( Reference reference in @base.m_referenceManager )
				{
					// Both ends are translated through the map; a Hashtable indexer returns null
					// for a key it does not hold, so an element missing from the map becomes a
					// null end.
					Reference copyReference = new Reference( (IVariable)drawOrderHashing[ reference.ToElement ],
															  reference.ToProp,
																(IVariable)drawOrderHashing[ reference.FromElement ],
																	reference.FromProp );
					m_referenceManager.AddReference( copyReference );
				}

				// The key control manager is replaced by a copy only when @base has one; otherwise
				// the fresh instance from the field initializer stays.
				if ( @base.KeyControlManager != null )
				{
					m_keyControlManager = @base.KeyControlManager.Copy();
				}

				m_camera = (MatrixElement)@base.m_camera.Copy();
			}
		}

		/// <summary>
		/// Returns m_version: QUARINO_VERSION for a new document, the file's version after Read,
		/// and the version written after Save.
		/// </summary>
		public int Version
		{
			get { return m_version; }
		}
		
		/// <summary>
		/// Replacing the groups does not reset the cached AttributeDrawing; call
		/// RefreshAttributeDrawing afterwards so the next read of AttributeDrawing is built from
		/// the new groups.
		/// </summary>
		public AttributeGroupCollection AttributeGroups
		{
			get { return m_attributeGroups; }
			set { m_attributeGroups = value; }
		}

		/// <summary>
		/// Drops the cached drawing, so the next read of AttributeDrawing rebuilds it from the
		/// current attribute groups.
		/// </summary>
		public void RefreshAttributeDrawing()
		{
			m_attributeDrawing = null;
		}

		public AttributeDrawing AttributeDrawing
		{
			get
			{
				if (m_attributeDrawing == null)
				{
					m_attributeDrawing = new AttributeDrawing( m_attributeGroups );
				}
				return m_attributeDrawing;
			}
		}

		public Calculator Calculator
		{
			get { return m_calculator; }
		}

		public Control Control
		{
			get { return m_control; }
		}

		public SimulationManager SimulationManager
		{
			get { return m_simulateManager; }
		}

		public MatrixElement CurrentDocTransform
		{
			get { return m_currentDocTransform; }
		}

		/// <summary>
		/// The same MatrixElement that Save writes and Read fills before the variables; Draw and
		/// TestHit use its Matrix.
		/// </summary>
		public MatrixElement Placement
		{
			get { return m_camera; }
		}

		/// <summary>
		/// The game engine's extra placement of the figure in the scene.
		/// </summary>
		public Matrix Offset
		{
			get { return m_offset; }
			set { m_offset = value; }
		}

		/// <summary>
		/// Finds the draw operation at a point. The point is mapped through the inverse of the
		/// camera matrix alone, with no graphics transform applied. The top-level operations are
		/// then asked from last to first, so the one drawn last, which lies on top, is asked first.
		/// </summary>
		public IDrawOperation TestHit( float x, float y )
		{
			PointF[] points = new PointF[] { new PointF( x, y ) };
			// The camera matrix is cloned before Invert, because Invert changes the matrix it is
			// called on, and the camera itself must stay untouched.
			Matrix inverse = m_camera.Matrix.Clone();
			inverse.Invert();
			inverse.TransformPoints( points );
			PointF pt = points[0];

			IDrawOperation[] ops = m_drawOrderManager.GetChildren();
			bool stop = false;
			for ( int index=ops.Length-1; index>=0; index-- )
			{
				IDrawOperation op = ops[index];
				// Operations that do not implement ITestHit are passed over.
				if ( op is ITestHit )
				{
					IDrawOperation hit = ( (ITestHit)op ).TestHit( pt.X, pt.Y, ref stop, this );
					// An operation may set stop to end the search even with a null result, which
					// keeps the operations beneath it from being asked; otherwise the first
					// non-null hit is returned.
					if ( stop ) return hit;
					if ( hit != null ) return hit;
				}
			}
			// Null when no operation claims the point or the draw order is empty.
			return null;
		}

		/// <summary>
		/// Registers each simulated element with the simulation manager as it enters the
		/// calculator; Compute runs its simulation passes only while that manager's count is above
		/// zero.
		/// </summary>
		private void VariableSet_AddedVariable( object sender, ExpressionLib.VariableSet.VariableEventArgs evt )
		{
			if ( evt.Variable is ISimulateElement )
			{
				m_simulateManager.Add( (ISimulateElement)evt.Variable );
			}
		}

		/// <summary>
		/// Mirror of the added handler, so a removed simulated element no longer takes part in
		/// Compute.
		/// </summary>
		void VariableSet_RemovedVariable( object sender, ExpressionLib.VariableSet.VariableEventArgs evt )
		{
			if ( evt.Variable is ISimulateElement )
			{
				m_simulateManager.Remove( (ISimulateElement)evt.Variable );
			}		
		}


		public DrawOrderManager DrawOrderManager
		{
			get { return m_drawOrderManager; }
		}

		public ReferenceManager ReferenceManager
		{
			get { return m_referenceManager; }
		}

		public KeyControlManager KeyControlManager
		{
			get { return m_keyControlManager; }
			set { m_keyControlManager = value; }
		}

		/// <summary>
		/// Reads straight through to the calculator. Switching from off to on first optimizes and
		/// computes every expression once, before the flag is set. Setting true while already true,
		/// or setting false, only stores the flag.
		/// </summary>
		public bool RunExpressions
		{
			get { return m_calculator.RunExpressions; }
			set 
			{ 
				if ( value && !m_calculator.RunExpressions )
				{
					m_optimizeManager.Optimize();
					m_optimizeManager.ComputeAll();
				}
				m_calculator.RunExpressions = value; 
			}
		}

		public ITimeServer TimeServer
		{
			get { return m_timeServer; }
			set { m_timeServer = value; }
		}

		/// <summary>
		/// The colour chosen with Edit, Assign Color.
		/// </summary>
		public Color AssignedColor
		{
			get { return m_assignedColor; }
			set { m_assignedColor = value; }
		}

		/// <summary>
		/// Produces a full duplicate: variables, draw order, expressions, references, key controls,
		/// optimizer information when expressions are running, attribute groups and camera.
		/// Variables go first, as in the constructor, so the later parts are rebuilt against the
		/// copied variables.
		/// </summary>
		public QuarinoDocument Copy()
		{
			// Built with a null base, so the constructor adds no content and every part is filled
			// below.
			QuarinoDocument document = new QuarinoDocument( m_timeServer, m_control, null );

			Hashtable drawOrderHashing = new Hashtable();

			IVariable[] vars = m_calculator.GetVariables();
			foreach ( IVariable var in vars )
			{
				document.m_calculator.AddNew( CopyVariable( var, drawOrderHashing ) );
			}

			IDrawOperation[] ops = m_drawOrderManager.GetChildren();
			foreach ( IDrawOperation op in ops )
			{
				document.m_drawOrderManager.AddChild( op.Copy( document.Calculator ) );
			}

			ExpressionLib.Expression[] exprs = m_calculator.GetExpressions();
			foreach ( ExpressionLib.Expression expr in exprs )
			{
				document.m_calculator.AddExpression( expr.Key, expr.Formula );
			}

			foreach ( Reference reference in m_referenceManager )
			{
				Reference copyReference = new Reference( (IVariable)drawOrderHashing[ reference.ToElement ],
														  reference.ToProp,
															(IVariable)drawOrderHashing[ reference.FromElement ],
																reference.FromProp );
				document.m_referenceManager.AddReference( copyReference );
			}

			document.m_keyControlManager = m_keyControlManager.Copy();


			// Optimizer information is handed across and the copy's flag is set directly rather
			// than through RunExpressions, so the copy does not run the Optimize and ComputeAll
			// that the property setter would.
			if ( m_calculator.RunExpressions )
			{
				m_optimizeManager.CopyInfoTo( document.m_optimizeManager );
				document.m_calculator.RunExpressions = true;
			}

			// Attribute groups are copied here, though the copying constructor does not copy them.
			document.m_attributeGroups = m_attributeGroups.Copy();

			document.m_camera = (MatrixElement)m_camera.Copy();

			return document;
		}

		/// <summary>
		/// Copies one variable, carries its name over and records the old variable against the new
		/// one in the map, so references can be re-pointed later. Returns the copy for the caller
		/// to add.
		/// </summary>
		private IVariable CopyVariable( IVariable var, Hashtable drawOrderHashing )
		{
			IVariable newVar = var.Copy();
			newVar.Name = var.Name;
			drawOrderHashing[ var ] = newVar;
			return newVar;
		}

		/// <summary>
		/// Advances the document by one step and returns the simulation's summed distance, or 0
		/// when no simulation ran. With expressions running it evaluates them and, if simulated
		/// elements exist, alternates expression evaluation with a simulation step up to six times.
		/// With expressions off it recomputes only references. If the time server is an
		/// IChangeTimeServer, its Previous time is set to Current after the first evaluation and
		/// restored before returning.
		/// </summary>
		public float Compute()
		{
			long previousTime = 0;
			ExpressionLib.IChangeTimeServer timeServer = null;

			if ( m_calculator.RunExpressions )
			{
				// Errors from the previous call are cleared, so Exceptions holds only those raised
				// in this call.
				m_calculator.Exceptions.Clear();

				if ( m_timeServer is ExpressionLib.IChangeTimeServer )
				{
					timeServer = (ExpressionLib.IChangeTimeServer)m_timeServer;
					// A Previous of 0 is taken as never set; it is set to Current, so the first
					// evaluation runs with Previous equal to Current rather than at 0.
					if ( timeServer.Previous == 0 ) timeServer.Previous = timeServer.Current;
				}

				m_optimizeManager.Compute();

				if ( timeServer != null )
				{
					// Keeps the Previous value the first evaluation used, then sets Previous to
					// Current for any further evaluation in this call. With Previous 100 and
					// Current 140, for example, the first evaluation sees 100 and 140, the
					// simulation passes see 140 and 140, and Previous goes back to 100 before
					// returning.
					previousTime = timeServer.Previous;
					timeServer.Previous = timeServer.Current;
				}	
			}

			// With expressions off, only the references carry property values from one variable to
			// another.
			if ( !m_calculator.RunExpressions )
			{
				m_referenceManager.ComputeAll();
			}

			if ( m_calculator.RunExpressions && m_simulateManager.Count > 0 )
			{	
				float distance = 0;
				// i runs from 0 to 5, so there are at most six passes; each one recomputes the
				// expressions, takes one simulation step and adds the distance it returns. The
				// loop stops early only after a pass that leaves the running sum at exactly zero.
				for ( int i=0; i<=5; i++ )
				{
					m_optimizeManager.Compute();
					distance += m_simulateManager.ComputeOnce();

					if ( distance == 0 )
					{
						break;
					}
				}

				// Restores Previous to its value from before this call; a kept value of 0 is not
				// restored, and Previous then stays at Current.
				if ( previousTime != 0 )
				{
					timeServer.Previous = previousTime;
				}

				return distance;
			}		

			// Same restore on the path without simulation. previousTime is non-zero only when the
			// time server is an IChangeTimeServer, so this cast holds.
			if ( previousTime != 0 )
			{
				timeServer = (ExpressionLib.IChangeTimeServer)m_timeServer;
				timeServer.Previous = previousTime;
			}

			return 0;
		}

		/// <summary>
		/// Draws the document through g with the camera placement added to g's current transform
		/// for this document, optionally running Compute first. It leaves g's transform and Doc as
		/// it found them.
		/// </summary>
		public void Draw( IGraphics g, bool compute )
		{
			Matrix originalTransform = g.GetTransform( this );
			Matrix newTransform = originalTransform.Clone();

			// Matrix.Multiply prepends by default, so points are transformed by the camera first
			// and by the original transform after it.
			newTransform.Multiply( m_camera.Matrix );

            // Recorded before Compute, so anything that reads CurrentDocTransform during this
            // frame's computation gets the transform this frame is drawn with.
            m_currentDocTransform = MatrixElement.GetMatrixInfo( newTransform );

			if ( compute )
			{
				Compute();
			}

			// The combined transform is installed only after Compute, and the draw order is drawn
			// while g.Doc points at this document.
			g.SetTransform( this, newTransform );
			object doc = g.Doc;
			g.Doc = this;
			m_drawOrderManager.Draw( g );
			// The previous Doc and transform are put back, so a caller that draws this document in
			// the middle of its own drawing gets g back in the state it had.
			g.Doc = doc;
			g.SetTransform( this, originalTransform );
		}

		/// <summary>
		/// The collection that takes new draw operations at the end of the draw list: the draw order
		/// itself.
		/// </summary>
		public DrawOperationCollection GetTopCollection( IStickman app )
		{
			return m_drawOrderManager;
		}

		/// <summary>
		/// Lists every MatrixDrawOperation in the draw order, searching nested collections depth
		/// first in draw order.
		/// </summary>
		public MatrixDrawOperation[] GetContainers()
		{
			return GetContainers( m_drawOrderManager );
		}

		private MatrixDrawOperation[] GetContainers( DrawOperationCollection operation )
		{
			ArrayList list = new ArrayList();
			IDrawOperation[] ops = operation.GetChildren();
			foreach ( IDrawOperation op in ops )
			{
				// A matrix operation is taken as a whole. This branch is tested first, so its own
				// children are not searched even if it is also a collection.
				if ( op is MatrixDrawOperation )
				{
					MatrixDrawOperation matrix = (MatrixDrawOperation)op;				
					list.Add( matrix );
				}
				else if ( op is DrawOperationCollection )
				{
					MatrixDrawOperation[] matrices = GetContainers( (DrawOperationCollection)op );
					foreach ( MatrixDrawOperation matrix in matrices )
					{
						list.Add( matrix );
					}
				}
			}

			// Copied into a typed array; when nothing matches, the result is an empty array, not
			// null.
			MatrixDrawOperation[] retV = new MatrixDrawOperation[ list.Count ];
			list.CopyTo( retV, 0 );
			return retV;
		}

		/// <summary>
		/// find necessary version to save the file entirely
		/// </summary>
		public int FindCompabilityVersion()
		{
			// Starts at -1, meaning no version seen yet. The result is the highest Version among
			// ICompability variables, draw operations at any depth, the functions used in
			// expressions and the attribute groups; values of 12, 20, 18 and 15 give 20.
			int curVersion = -1;
			int version;

			IVariable[] variables = m_calculator.GetVariables();
			foreach ( IVariable element in variables )
			{
				if ( element is ICompability )
				{
					version = ( (ICompability)element ).Version;
					if ( version > curVersion ) curVersion = version;
				}
			}

			version = DrawOrderCompability( m_drawOrderManager );
			if ( version > curVersion ) curVersion = version;

			ExpressionLib.Expression[] expressions = m_calculator.GetExpressions();
			foreach ( ExpressionLib.Expression expr in expressions )
			{
				version = ExpressionCompability( expr.Tree );
				if ( version > curVersion ) curVersion = version;
			}	

			version = m_attributeGroups.Version;
			if ( version > curVersion ) curVersion = version;

			// Reached only when every version found is -1 or lower, including the attribute
			// groups' value, which is always counted.
			if ( curVersion == -1 ) return QUARINO_VERSION;
			return curVersion;
		}


		/// <summary>
		/// Highest Version among the operations of coll and, recursively, of every nested
		/// collection; a collection counts both its own Version and its children's. Returns -1 for
		/// an empty collection or when nothing reports a version.
		/// </summary>
		private int DrawOrderCompability( DrawOperationCollection coll )
		{
			IDrawOperation[] operations = coll.GetChildren();
			int curVersion = -1;
			int version;
			foreach ( IDrawOperation op in operations )
			{
				if ( op is ICompability )
				{
					version = ( (ICompability)op ).Version;
					if ( version > curVersion ) curVersion = version;
				}
				if ( op is DrawOperationCollection )
				{
					DrawOperationCollection subColl = (DrawOperationCollection)op;
					version = DrawOrderCompability( subColl );
					if ( version > curVersion ) curVersion = version;
				}
			}
			return curVersion;
		}

		/// <summary>
		/// Version needed by one expression subtree. Only function and operator nodes whose
		/// function implements ICompability count, and such a node returns the highest of its own
		/// version and its sub-nodes' versions. Any other node returns -1 without visiting its
		/// sub-nodes, so a version-15 function nested under a function without ICompability
		/// contributes nothing.
		/// </summary>
		private int ExpressionCompability( ExpressionTreeNode node )
		{
			if ( node.NodeType == ExpressionTreeNode.NODE_TYPE.FUNCTION
					|| node.NodeType == ExpressionTreeNode.NODE_TYPE.OPERATOR )
			{
				// The node's value is used as the function name in the calculator's function set;
				// a name with no registered function gives null, and the node counts as -1.
				IFunction function = m_calculator.Functions.Item((string)node.Value );
				if ( function != null && function is ICompability )
				{
					int curVersion = ( (ICompability) function ).Version;
					int version = -1;
					foreach ( ExpressionTreeNode subNode in node.SubNodes )
					{
						version = ExpressionCompability( subNode );
						if ( version > curVersion ) curVersion = version;
					}
					return curVersion;					
				}				
			}
			return -1;
		}

		/// <summary>
		/// Writes the document in the order Read expects. The version written is the lowest one all
		/// contents need, not always QUARINO_VERSION, and that same version steers
		/// SaveDrawOperations and the attribute block.
		/// </summary>
		public void Save( BinaryWriter w )
		{
			// The version is computed first because it is the first int of the stream and also
			// decides how shapes and the attribute block are written below.
			m_version = FindCompabilityVersion();
			w.Write( m_version );

			// The camera comes before the variables, the order in which Read takes them.
			m_camera.Save( this, w );

			IVariable[] variables = m_calculator.GetVariables();
			// Each section starts with its item count, which Read uses as its loop bound.
			w.Write( variables.Length );
			foreach ( IVariable variable in variables )
			{
				SaveVariables( w, variable );
			}
			
			IDrawOperation[] operations = m_drawOrderManager.GetChildren();
			w.Write( operations.Length );
			foreach ( IDrawOperation op in operations )
			{
				SaveDrawOperations( w, op, m_version );
			}
			
			ExpressionLib.Expression[] expressions = m_calculator.GetExpressions();
			ArrayList savedExpressions = new ArrayList();
			foreach ( ExpressionLib.Expression expr in expressions )
			{
				// Only expressions whose variable is still in the calculator under the same name,
				// and whose variable type has a public property named PropName, are written. The
				// count covers only these, so skipped expressions leave no trace in the file.
				if ( m_calculator.Variable( expr.Variable.Name ) != null &&
					expr.Variable.GetType().GetProperty( expr.PropName ) != null )
				{
					savedExpressions.Add( expr );
				}	
			}
			w.Write( savedExpressions.Count );
			foreach ( ExpressionLib.Expression expr in savedExpressions )
			{
				w.Write( expr.Key );
				w.Write( expr.Formula );
			}

			// References are stored as element names and property names; Read finds the elements
			// again by name, so these must be the names the variables are saved under.
			w.Write( m_referenceManager.Count );
			foreach ( Reference reference in m_referenceManager )
			{
				string toElement = reference.ToElement.Name;
				w.Write( toElement );
				w.Write( reference.ToProp );

				string fromElement = reference.FromElement.Name;
				w.Write( fromElement );
				w.Write( reference.FromProp );
			}

			// KEY GROUP
			w.Write( 1 );
			// The 1 written just before marks a key group as present; Read loads key controls only
			// when it finds 1, and only for files of version 8 or later.
			m_keyControlManager.Save( this, w );
			// The attribute marker and block exist only from version 20, the same test Read uses,
			// so a document whose contents need only version 19 is written without attribute
			// groups.
			if ( m_version >= 20 )
			{
				w.Write( (int)EXTENSION.ATTRIBUTE );
				m_attributeGroups.Save( this, w );
			}
		}

		/// <summary>
		/// Writes the document to filename, creating the file if it does not exist.
		/// </summary>
		public void SaveToFile( string filename )
		{
			BinaryWriter writer = null;
			try
			{
				// OpenOrCreate keeps any bytes already in the file, so after Save the stream is
				// cut at the current position; without SetLength, a shorter save over a longer
				// file would leave old bytes at the end.
				writer = new BinaryWriter( new FileStream( filename, FileMode.OpenOrCreate ) );
				Save( writer );
				writer.BaseStream.SetLength( writer.BaseStream.Position );
			}
			finally
			{
				// Closing the writer also closes the FileStream it wraps, and this runs even when
				// Save throws.
				if ( writer != null ) writer.Close();
			}
		}

		/// <summary>
		/// Empties the calculator, simulation, draw order, references and key controls, turning
		/// expression running off first. The camera, offset, attribute groups and the cached
		/// attribute drawing keep their values.
		/// </summary>
		public void Clear()
		{
			m_calculator.RunExpressions = false;
			m_calculator.Clear();
			m_simulateManager.Clear();
			m_drawOrderManager.Clear();
			m_referenceManager.Clear();
			m_keyControlManager.Clear();
		}
		
		/// <summary>
		/// Reads sections in the fixed order Save writes them: version, camera, variables, draw
		/// operations, expressions, references, then optional key and attribute blocks gated by
		/// version. Files newer than QUARINO_VERSION are rejected before anything else is read.
		/// </summary>
		public void Read( BinaryReader r )
		{
			// Nothing is cleared here: what is read is added to whatever the document already
			// holds, so call Clear first to load into a document that has content.
			int version = r.ReadInt32();
			if ( version > QUARINO_VERSION )
			{
				throw new NotThisVersionException( QUARINO_VERSION, version );
			}
			m_version = version;

			m_camera.Read( this, r );
			int variableNum = r.ReadInt32();
			// index<=n-1 is the same bound as index<n, so a count of zero or less reads nothing.
			// Variables are added before any other section because draw operations and references
			// look them up by name.
			for ( int index=0; index<=variableNum-1; index++ )
			{
				IVariable var = ReadVariables( r );

				m_calculator.AddNew( var );
			}

			int opNum = r.ReadInt32();
			for ( int index=0; index<=opNum-1; index++ )
			{
				// The file's version is passed down so nested entries are read with the rules they
				// were written with; null results, such as FOREIGN entries, are skipped.
				IDrawOperation op = ReadDrawOperations( r, version);
				if ( op != null ) // if no file found for image, mesh, etc
				{
					m_drawOrderManager.AddChild( op );
				}
			}

			int exprNum = r.ReadInt32();
			for ( int index=0; index<=exprNum-1; index++ )
			{
				string key = r.ReadString();
				string formula = r.ReadString();
				// An expression that AddExpression rejects is dropped and reading goes on; both of
				// its strings have already been read, so the stream stays aligned.
				try
				{
					m_calculator.AddExpression( key, formula );
				}
				catch
				{
				}
			}

			int referNum = r.ReadInt32();
			for ( int index=0; index<=referNum-1; index++ )
			{
				string toElement = r.ReadString();
				string toProp = r.ReadString();
				string fromElement = r.ReadString();
				string fromProp = r.ReadString();

				IVariable toVar = m_calculator.Variable( toElement );
				IVariable fromVar = m_calculator.Variable( fromElement );
				
				// A reference is kept only when both named variables exist; otherwise its four
				// strings have been read and it is dropped.
				if ( toVar != null && fromVar != null )
				{
					Reference reference = new Reference( toVar, toProp, fromVar, fromProp );
					m_referenceManager.AddReference( reference );
				}
			}

			// read key group
			if ( version >= 8 )
			{
				// Files before version 8 have nothing after the references. From version 8 a
				// marker int follows, and only the value 1 means key control data comes next.
				int keyGroup = r.ReadInt32();
				if ( keyGroup == 1 )
				{
					m_keyControlManager.Read( this, r );
				}
			}

			if ( version >= 20 )
			{
				// From version 20 a marker int follows; attribute groups are loaded only when it
				// equals EXTENSION.ATTRIBUTE.
				int attribute = r.ReadInt32();
				if ( attribute == (int)EXTENSION.ATTRIBUTE )
				{
					m_attributeGroups.Read( this, r );
				}
			}
		}

		/// <summary>
		/// Opens filename read-only and loads it with Read; a missing file makes the FileStream
		/// constructor throw before anything is read.
		/// </summary>
		public void ReadFromFile( string filename )
		{
			BinaryReader reader = null;
			try
			{
				reader = new BinaryReader( new FileStream( filename,
						FileMode.Open, FileAccess.Read ) );
				Read( reader );
			}
			finally
			{
				if ( reader != null ) reader.Close();
			}
		}

		/// <summary>
		/// Downloads the whole document into memory through WebFile, then reads it from a
		/// MemoryStream with the same Read.
		/// </summary>
		public void ReadFromWeb( string url )
		{
			WebFile file = new WebFile( url );
			byte[] bytes = file.GetBytes();
			MemoryStream stream = new MemoryStream( bytes );
			BinaryReader reader = new BinaryReader( stream );
			try
			{
				Read( reader );
			}
			finally
			{
				if ( reader != null ) reader.Close();
			}

		}

		/// <summary>
		/// Writes one variable as its name, its ELEMENT_CODE and the element's own data, then a
		/// trailing int 0 that ReadVariables reads and discards.
		/// </summary>
		private void SaveVariables( BinaryWriter w, IVariable variable )
		{
			w.Write( variable.Name );
			// The first matching is test decides the code, so a listed type that derives from
			// another listed type must come before it to keep its own code. A variable matching
			// none of these types is written as its name followed directly by the trailing 0.
			if ( variable is AbsoluteElement )
			{
				AbsoluteElement element = (AbsoluteElement)variable;
				w.Write( (int)ELEMENT_CODE.ABSOLUTE );
				element.Save( this, w );
			}
			else if ( variable is BitmapElement )
			{
				BitmapElement element = (BitmapElement)variable;
				w.Write( (int)ELEMENT_CODE.BITMAP );
				element.Save( this, w );
			}
			else if ( variable is BoneElement )
			{
				BoneElement element = (BoneElement)variable;
				w.Write( (int)ELEMENT_CODE.BONE );
				element.Save( this, w );
			}
			else if ( variable is ColorTransformElement )
			{
				ColorTransformElement element = (ColorTransformElement)variable;
				w.Write( (int)ELEMENT_CODE.COLOR_TRANSFORM );
				element.Save( this, w );
			}
			else if ( variable is BrushElement )
			{
				BrushElement element = (BrushElement)variable;
				w.Write( (int)ELEMENT_CODE.BRUSH );
				element.Save( this, w );
			}
			else if ( variable is ClipElement )
			{
				ClipElement element = (ClipElement)variable;
				w.Write( (int)ELEMENT_CODE.CLIP );
				element.Save( this, w );
			}
			else if ( variable is ColorElement )
			{
				ColorElement element = (ColorElement)variable;
				w.Write( (int)ELEMENT_CODE.COLOR );
				element.Save( this, w );
			}
			else if ( variable is CurveBorderElement )
			{
				CurveBorderElement element = (CurveBorderElement)variable;
				w.Write( (int)ELEMENT_CODE.CURVE_BORDER );
				element.Save( this, w );
			}
			else if ( variable is CurveElement )
			{
				// Curves are written with CURVE3, whose layout has no extra int; ellipses,
				// polygons and rectangles likewise use ELLIPSE3, POLYGON3 and RECTANGLE3.
				CurveElement element = (CurveElement)variable;
				w.Write( (int)ELEMENT_CODE.CURVE3 );
				element.Save( this, w );
			}
			else if ( variable is DeformElement )
			{
				DeformElement element = (DeformElement)variable;
				w.Write( (int)ELEMENT_CODE.DEFORM );
				element.Save( this, w );
			}
			else if ( variable is DesignElement )
			{
				DesignElement element = (DesignElement)variable;
				w.Write( (int)ELEMENT_CODE.DESIGN );
				element.Save( this, w );
			}
			else if ( variable is EllipseBorderElement )
			{
				EllipseBorderElement element = (EllipseBorderElement)variable;
				w.Write( (int)ELEMENT_CODE.ELLIPSE_BORDER );
				element.Save( this, w );
			}
			else if ( variable is EllipseElement )
			{
				EllipseElement element = (EllipseElement)variable;
				w.Write( (int)ELEMENT_CODE.ELLIPSE3 );
				element.Save( this, w );
			}
			else if ( variable is EmitterElement )
			{
				EmitterElement element = (EmitterElement)variable;
				w.Write( (int)ELEMENT_CODE.EMITTER );
				element.Save( this, w );
			}
			else if ( variable is GradientBrushElement )
			{
				GradientBrushElement element = (GradientBrushElement)variable;
				w.Write( (int)ELEMENT_CODE.GRADIENT_BRUSH );
				element.Save( this, w );
			}
			else if ( variable is GrayScaleElement )
			{
				GrayScaleElement element = (GrayScaleElement)variable;
				w.Write( (int)ELEMENT_CODE.GRAY_SCALE );
				element.Save( this, w );
			}
			else if ( variable is JitterEffectElement )
			{
				JitterEffectElement element = (JitterEffectElement)variable;
				w.Write( (int)ELEMENT_CODE.JITTER_EFFECT );
				element.Save( this, w );
			}
			else if ( variable is LayerElement )
			{
				LayerElement element = (LayerElement)variable;
				w.Write( (int)ELEMENT_CODE.LAYER );
				element.Save( this, w );
			}
			else if ( variable is LineElement )
			{
				LineElement element = (LineElement)variable;
				w.Write( (int)ELEMENT_CODE.LINE );
				element.Save( this, w );
			}
			else if ( variable is ImageElement )
			{
				ImageElement element = (ImageElement)variable;
				w.Write( (int)ELEMENT_CODE.IMAGE );
				element.Save( this, w );
			}
			else if ( variable is MatrixElement )
			{
				MatrixElement element = (MatrixElement)variable;
				w.Write( (int)ELEMENT_CODE.MATRIX );
				element.Save( this, w );
			}
			else if ( variable is NumberElement )
			{
				NumberElement element = (NumberElement)variable;
				w.Write( (int)ELEMENT_CODE.NUMBER );
				element.Save( this, w );
			}
			else if ( variable is OpenCurveElement )
			{
				OpenCurveElement element = (OpenCurveElement)variable;
				w.Write( (int)ELEMENT_CODE.OPEN_CURVE );
				element.Save( this, w );
			}
			else if ( variable is PenElement )
			{
				PenElement element = (PenElement)variable;
				w.Write( (int)ELEMENT_CODE.PEN );
				element.Save( this, w );
			}
			else if ( variable is PointElement )
			{
				PointElement element = (PointElement)variable;
				w.Write( (int)ELEMENT_CODE.POINT );
				element.Save( this, w );
			}
			else if ( variable is FeedbackElement )
			{
				FeedbackElement element = (FeedbackElement)variable;
				w.Write( (int)ELEMENT_CODE.POINT_FEEDBACK );
				element.Save( this, w );
			}
			else if ( variable is PolygonBorderElement )
			{
				PolygonBorderElement element = (PolygonBorderElement)variable;
				w.Write( (int)ELEMENT_CODE.POLYGON_BORDER );
				element.Save( this, w );
			}
			else if ( variable is PolygonElement )
			{
				PolygonElement element = (PolygonElement)variable;
				w.Write( (int)ELEMENT_CODE.POLYGON3 );
				element.Save( this, w );
			}
			else if ( variable is RecursiveElement )
			{
				RecursiveElement element = (RecursiveElement)variable;
				w.Write( (int)ELEMENT_CODE.RECURSIVE );
				element.Save( this, w );
			}
			else if ( variable is RectangleBorderElement )
			{
				RectangleBorderElement element = (RectangleBorderElement)variable;
				w.Write( (int)ELEMENT_CODE.RECTANGE_BORDER );
				element.Save( this, w );
			}
			else if ( variable is RectangleElement )
			{
				RectangleElement element = (RectangleElement)variable;
				w.Write( (int)ELEMENT_CODE.RECTANGLE3 );
				element.Save( this, w );
			}
			else if ( variable is RepeatElement )
			{
				RepeatElement element = (RepeatElement)variable;
				w.Write( (int)ELEMENT_CODE.REPEAT );
				element.Save( this, w );
			}
			else if ( variable is RevolveElement )
			{
				RevolveElement element = (RevolveElement)variable;
				w.Write( (int)ELEMENT_CODE.REVOLVE );
				element.Save( this, w );
			}
			else if ( variable is RigidElement )
			{
				RigidElement element = (RigidElement)variable;
				w.Write( (int)ELEMENT_CODE.RIGID );
				element.Save( this, w );
			}
			else if ( variable is RopeElement )
			{
				RopeElement element = (RopeElement)variable;
				w.Write( (int)ELEMENT_CODE.ROPE );
				element.Save( this, w );
			}
			else if ( variable is SkewElement )
			{
				SkewElement element = (SkewElement)variable;
				w.Write( (int)ELEMENT_CODE.SKEW );
				element.Save( this, w );
			}
			else if ( variable is SphereEffectElement )
			{
				SphereEffectElement element = (SphereEffectElement)variable;
				w.Write( (int)ELEMENT_CODE.SPHERE_EFFECT );
				element.Save( this, w );
			}
			else if ( variable is SwirlEffectElement )
			{
				SwirlEffectElement element = (SwirlEffectElement)variable;
				w.Write( (int)ELEMENT_CODE.SWIRL_EFFECT );
				element.Save( this, w );
			}
			else if ( variable is StrokeElement )
			{
				StrokeElement element = (StrokeElement)variable;
				w.Write( (int)ELEMENT_CODE.STROKE );
				element.Save( this, w );
			}
			else if ( variable is SwitchElement )
			{
				SwitchElement element = (SwitchElement)variable;
				w.Write( (int)ELEMENT_CODE.SWITCH );
				element.Save( this, w );
			}
			else if ( variable is TagElement )
			{
				TagElement element = (TagElement)variable;
				w.Write( (int)ELEMENT_CODE.TAG );
				element.Save( this, w );
			}
			else if ( variable is TagFilterElement )
			{
				TagFilterElement element = (TagFilterElement)variable;
				w.Write( (int)ELEMENT_CODE.TAG_FILTER );
				element.Save( this, w );
			}
			else if ( variable is TextElement )
			{
				TextElement element = (TextElement)variable;
				w.Write( (int)ELEMENT_CODE.TEXT );
				element.Save( this, w );
			}
			else if ( variable is TextBorderElement )
			{
				TextBorderElement element = (TextBorderElement)variable;
				w.Write( (int)ELEMENT_CODE.TEXT_BORDER );
				element.Save( this, w );
			}
			else if ( variable is TimeWarpEffectElement )
			{
				TimeWarpEffectElement element = (TimeWarpEffectElement)variable;
				w.Write( (int)ELEMENT_CODE.TIME_WARP_EFFECT );
				element.Save( this, w );
			}
			else if ( variable is UnderWaterEffectElement )
			{
				UnderWaterEffectElement element = (UnderWaterEffectElement)variable;
				w.Write( (int)ELEMENT_CODE.UNDER_WATER_EFFECT );
				element.Save( this, w );
			}
			else if ( variable is ViewElement )
			{
				ViewElement element = (ViewElement)variable;
				w.Write( (int)ELEMENT_CODE.VIEW );
				element.Save( this, w );
			}
			else if ( variable is VisibilityElement )
			{
				VisibilityElement element = (VisibilityElement)variable;
				w.Write( (int)ELEMENT_CODE.VISIBILITY );
				element.Save( this, w );
			}
			else if ( variable is WaterEffectElement )
			{
				WaterEffectElement element = (WaterEffectElement)variable;
				w.Write( (int)ELEMENT_CODE.WATER_EFFECT );
				element.Save( this, w );
			}
			else if ( variable is ZOrderElement )
			{
				ZOrderElement element = (ZOrderElement)variable;
				w.Write( (int)ELEMENT_CODE.ZORDER );
				element.Save( this, w );
			}
			w.Write( 0 );
		}

		/// <summary>
		/// Reads one variable in the layout SaveVariables writes: name, code, element data,
		/// trailing int. Each case creates an empty element of the matching type and lets its Read
		/// fill it from the stream, with this document passed in.
		/// </summary>
		public IVariable ReadVariables( BinaryReader r )
		{
			IVariable retV = null;
			string name = r.ReadString();
			// The int is cast straight to ELEMENT_CODE; several old codes lead to the same element
			// type, so files written with earlier codes still load.
			ELEMENT_CODE type = (ELEMENT_CODE)r.ReadInt32();
			switch( type )
			{
				case ELEMENT_CODE.ABSOLUTE:
				{
					AbsoluteElement element = new AbsoluteElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.BITMAP:
				{
					BitmapElement element = new BitmapElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.BONE:
				{
					BoneElement element = new BoneElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.COLOR_TRANSFORM:
				{
					ColorTransformElement element = new ColorTransformElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.BRUSH:
				{
					BrushElement element = new BrushElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.CLIP:
				{
					ClipElement element = new ClipElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.COLOR:
				{
					ColorElement element = new ColorElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.CURVE_BORDER:		// < v4
				{
					CurveBorderElement element = new CurveBorderElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				// CURVE2 data is followed by one extra int before the trailing one; it is read and
				// dropped so that the next read starts at the right place.
				case ELEMENT_CODE.CURVE2:				// v5
				{
					CurveElement element = new CurveElement();
					element.Read( this, r );
					r.ReadInt32();	// no longer use
					retV = element;
					break;
				}
				// CURVE and CURVE3 share a layout with no extra int.
				case ELEMENT_CODE.CURVE:
				case ELEMENT_CODE.CURVE3:			// v6
				{
					CurveElement element = new CurveElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.DEFORM:
				{
					DeformElement element = new DeformElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.DESIGN:
				{
					DesignElement element = new DesignElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.ELLIPSE_BORDER:		// < v4
				{
					EllipseBorderElement element = new EllipseBorderElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				case ELEMENT_CODE.ELLIPSE2:			// v5
				{
					EllipseElement element = new EllipseElement();
					element.Read( this, r );
					r.ReadInt32(); // no longer use
					retV = element;
					break;
				}
				case ELEMENT_CODE.ELLIPSE:
				case ELEMENT_CODE.ELLIPSE3:					// v6
				{
					EllipseElement element = new EllipseElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.EMITTER:
				{
					EmitterElement element = new EmitterElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.GRADIENT_BRUSH:
				{
					GradientBrushElement element = new GradientBrushElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.GRAY_SCALE:
				{
					GrayScaleElement element = new GrayScaleElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.JITTER_EFFECT:
				{
					JitterEffectElement element = new JitterEffectElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.LAYER:
				{
					LayerElement element = new LayerElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.LINE:
				{
					LineElement element = new LineElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.IMAGE:
				{
					ImageElement element = new ImageElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.MATRIX:
				{
					MatrixElement element = new MatrixElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.NUMBER:
				{
					NumberElement element = new NumberElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.OPEN_CURVE:
				{
					OpenCurveElement element = new OpenCurveElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.PEN:
				{
					PenElement element = new PenElement();
					element.Read( this, r );
					retV = element;
					break;
				}
	
				case ELEMENT_CODE.POINT:
				{
					PointElement element = new PointElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.POINT_FEEDBACK:
				{
					FeedbackElement element = new FeedbackElement();
					element.Read( this, r );
					retV = element;
					break;
				}
		
				case ELEMENT_CODE.POLYGON_BORDER:			// < v4
				{
					PolygonBorderElement element = new PolygonBorderElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				case ELEMENT_CODE.POLYGON2:					// v5
				{
					PolygonElement element = new PolygonElement();
					element.Read( this, r );
					r.ReadInt32();	// no longer used
					retV = element;
					break;
				}
				case ELEMENT_CODE.POLYGON:
				case ELEMENT_CODE.POLYGON3:				// v6
				{
					PolygonElement element = new PolygonElement();
					element.Read( this, r );
					retV = element;
					break;
				}
	
				case ELEMENT_CODE.RECURSIVE:
				{
					RecursiveElement element = new RecursiveElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.RECTANGE_BORDER:		// < v4
				{
					RectangleBorderElement element = new RectangleBorderElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				case ELEMENT_CODE.RECTANGLE2:			// v5
				{
					RectangleElement element = new RectangleElement();
					element.Read( this, r );
					r.ReadInt32(); // no longer used
					retV = element;
					break;
				}
				case ELEMENT_CODE.RECTANGLE:
				case ELEMENT_CODE.RECTANGLE3:			// v6
				{
					RectangleElement element = new RectangleElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.REPEAT:
				{
					RepeatElement element = new RepeatElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.REVOLVE:
				{
					RevolveElement element = new RevolveElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.RIGID:
				{
					RigidElement element = new RigidElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.ROPE:
				{
					RopeElement element = new RopeElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.SKEW:
				{
					SkewElement element = new SkewElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.SPHERE_EFFECT:
				{
					SphereEffectElement element = new SphereEffectElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.STROKE:
				{
					StrokeElement element = new StrokeElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.SWIRL_EFFECT:
				{
					SwirlEffectElement element = new SwirlEffectElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.SWITCH:
				{
					SwitchElement element = new SwitchElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.TAG:
				{
					TagElement element = new TagElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.TAG_FILTER:
				{
					TagFilterElement element = new TagFilterElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.TEXT:
				{
					TextElement element = new TextElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.TEXT_BORDER:
				{
					TextBorderElement element = new TextBorderElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.TIME_WARP_EFFECT:
				{
					TimeWarpEffectElement element = new TimeWarpEffectElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.UNDER_WATER_EFFECT:
				{
					UnderWaterEffectElement element = new UnderWaterEffectElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.VIEW:
				{
					ViewElement element = new ViewElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.VISIBILITY:
				{
					VisibilityElement element = new VisibilityElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
				case ELEMENT_CODE.WATER_EFFECT:
				{
					WaterEffectElement element = new WaterEffectElement();
					element.Read( this, r );
					retV = element;
					break;
				}

				case ELEMENT_CODE.ZORDER:
				{
					ZOrderElement element = new ZOrderElement();
					element.Read( this, r );
					retV = element;
					break;
				}
				
			}
			
			// Consumes the trailing int that SaveVariables writes after every element.
			r.ReadInt32();	// no longer used
			// The name is set after the element's Read, so the name stored ahead of the code
			// replaces any name the element's own data may have set.
			retV.Name = name;
			return retV;
		}

		/// <summary>
		/// Writes one draw operation and, for a collection with a tag, all of its children
		/// recursively, passing version down so nested shapes follow the same rule.
		/// </summary>
		public void SaveDrawOperations( BinaryWriter w, IDrawOperation drawOperation, int version )
		{
			ShapeDrawOperation geom = drawOperation as ShapeDrawOperation;
			// Shape draw operations are written as plain SHAPE entries, without children, whenever
			// the save version is 23 or below; the matching read side returns a ShapeDrawOperation
			// without reading children for any version below QUARINO_VERSION.
			bool shapeNoLongerExist = ( geom != null && version <= 23 );

			// A ShapeDrawOperation that is also a collection goes through this branch with its
			// children when saved at version 24, but at version 23 it is written as SHAPE plus its
			// tag name only.
			if ( drawOperation is DrawOperationCollection && !shapeNoLongerExist )
			{
				// only anchored collection ( layer, design, view ) can be saved
				if ( drawOperation.Tag != null )
				{
					// Layout: COLLECTION code, the tag variable's name, the child count, then one
					// entry for each child.
					w.Write( (int)DRAW_OPERATION_CODE.COLLECTION );

					string tagName = drawOperation.Tag.Name;
					w.Write( tagName );

					DrawOperationCollection coll = (DrawOperationCollection)drawOperation;
					IDrawOperation[] subOperations = coll.GetChildren();
					w.Write( subOperations.Length );
					foreach ( IDrawOperation subOp in subOperations )
					{
						SaveDrawOperations( w, subOp, version );
					}
				}
				else // other collection is tranfered as foreign( means get mixed into other collection )
				{
					// No name or children follow, so the collection and its children are absent
					// from the file; ReadDrawOperations returns null for this code and the entry
					// is skipped.
					w.Write( (int)DRAW_OPERATION_CODE.FOREIGN );
				}
			}
			else
			{
				// Every other operation, and shapes at version 23 or below, is written as SHAPE
				// plus the tag variable's name; Read rebuilds the operation from that variable.
				w.Write( (int)DRAW_OPERATION_CODE.SHAPE );

				string tagName = drawOperation.Tag.Name;
				w.Write( tagName );
			}
		}

		/// <summary>
		/// Rebuilds one draw operation from its entry. The code only separates FOREIGN from the
		/// rest; otherwise the tag name is looked up among the variables already read, and the
		/// standard draw operation for that variable is built. Whether a child count follows
		/// depends on that operation's type and the version, not on SHAPE versus COLLECTION, so the
		/// writer's choice must match the same tests.
		/// </summary>
		private IDrawOperation ReadDrawOperations( BinaryReader r, int version )
		{
			DRAW_OPERATION_CODE type = (DRAW_OPERATION_CODE)r.ReadInt32();
			if ( type != DRAW_OPERATION_CODE.FOREIGN )
			{
				string tagName = r.ReadString();
				IVariable var = m_calculator.Variable( tagName );
				IDrawOperation retV = DrawOrderManager.GetStandardDrawOperation( var );
				if ( retV is DrawOperationCollection )
				{
					// Shapes from files older than QUARINO_VERSION come back without reading
					// children, matching Save, which writes shapes without children at version 23
					// and below.
					if ( version < QUARINO_VERSION
						&& retV is ShapeDrawOperation ) // geom no longer exist
					{
						return retV;
					}
					// Deform operations from files before version 18 have no child count to read
					// and come back without children.
					if ( retV is DeformDrawOperation
						&& version < 18 )
					{
						// mesh deform no longer exist, at least except wizards designs
					}

					else
					{
						// Children are read recursively with the same version; null children are
						// left out.
						int operationNum = r.ReadInt32();
						DrawOperationCollection coll = (DrawOperationCollection)retV;
						for ( int index=0; index<=operationNum-1; index++ )
						{
							IDrawOperation op = ReadDrawOperations( r, version );
							if ( op != null ) // cannot find file
							{
								coll.AddChild( op );
							}
						}
					}
				}
				return retV;
			}
			else
			{
				// FOREIGN entries carry nothing more, so null is returned without reading further.
				return null;
			}
		}

		/// <summary>
		/// Only the colour, as an ARGB int, and the width are stored; no other pen settings are
		/// saved.
		/// </summary>
		public static void SavePen( BinaryWriter w, Pen pen )
		{
			w.Write( pen.Color.ToArgb() );
			w.Write( pen.Width );
		}

		public static Pen ReadPen( BinaryReader r )
		{
			Pen pen = new Pen( Color.FromArgb( r.ReadInt32() ), r.ReadSingle() );
			// Caps and joins are set to round on every read, whatever the saved pen used.
			pen.EndCap = pen.StartCap = LineCap.Round;
			pen.LineJoin = LineJoin.Round;
			return pen;
		}

		public static void SaveRectangleF( BinaryWriter w, RectangleF rect )
		{
			w.Write( rect.X );
			w.Write( rect.Y );
			w.Write( rect.Width );
			w.Write( rect.Height );
		}

		/// <summary>
		/// Member initializers run in the order written, so the four floats are read as X, Y,
		/// Width, Height, the order SaveRectangleF writes them.
		/// </summary>
		public static RectangleF ReadRectangleF( BinaryReader r )
		{
			return new RectangleF{ X = r.ReadSingle(), Y = r.ReadSingle(), 
									Width = r.ReadSingle(), Height = r.ReadSingle() };
		}

		/// <summary>
		/// Count first, then the X and Y of each point; ReadPointCollection reads the same layout.
		/// </summary>
		public static void SavePointCollection( BinaryWriter w, PointCollection points )
		{
			w.Write( points.Count );
			foreach ( PointF pt in points )
			{
				w.Write( pt.X );
				w.Write( pt.Y );
			}
		}
		
		public static PointCollection ReadPointCollection( BinaryReader r )
		{
			PointCollection retV = new PointCollection();
			int num = r.ReadInt32();
			// A count of zero or less yields an empty collection.
			for ( int index=0; index<=num-1; index++ )
			{
				retV.AddPoint( new PointF( r.ReadSingle(), r.ReadSingle() ) );
			}
			return retV;
		}
		/// <summary>
		/// Writes a BRUSH_CODE and its data. Gradients use GRADIENT_BRUSH2 so the spread mode is
		/// kept. Any other brush is written as code 0 and a zero length, which ReadBrush skips over
		/// and reads back as a black solid brush.
		/// </summary>
		public static void SaveBrush( BinaryWriter w, QuarinoBrush brush )
		{
			if ( brush is QuarinoSolidBrush )
			{
				QuarinoSolidBrush silid = (QuarinoSolidBrush)brush;

				w.Write( (int)BRUSH_CODE.SOLID_BRUSH );
				w.Write( silid.Color.ToArgb() );
			}
			else if ( brush is QuarinoGradientBrush )
			{
				QuarinoGradientBrush gradient = (QuarinoGradientBrush)brush;

				w.Write( (int)BRUSH_CODE.GRADIENT_BRUSH2 );
				// ReadBrush reads this int and discards it, so its value has no effect on loading.
				w.Write( 32 ); // size in bytes of information
				w.Write( gradient.FromColor.ToArgb() );
				w.Write( gradient.ToColor.ToArgb() );
				w.Write( gradient.FromPoint.X );
				w.Write( gradient.FromPoint.Y );
				w.Write( gradient.ToPoint.X );
				w.Write( gradient.ToPoint.Y );
				w.Write( (int)gradient.SpreadMode );		// since QuarinoGradient supports SpreadMode
			}

			else
			{
				w.Write( 0 );		// add some code
				w.Write( 0 );		// write empty length, to further brush type use
			}
		}

		/// <summary>
		/// Reads what SaveBrush writes. An unknown code is expected to carry an int length and that
		/// many bytes, which are skipped so the stream stays aligned, and a black solid brush is
		/// returned. For example, the pair 0, 0 gives code 0 and length 0, so nothing is skipped
		/// and the result is black.
		/// </summary>
		public static QuarinoBrush ReadBrush( BinaryReader r )
		{
			BRUSH_CODE code = (BRUSH_CODE)r.ReadInt32();

			// silid brush
			if ( code == BRUSH_CODE.SOLID_BRUSH )
			{
				QuarinoSolidBrush brush = new QuarinoSolidBrush( Color.FromArgb( r.ReadInt32() ) );
				return brush;
			}

			// gradient brush
			else if ( code == BRUSH_CODE.GRADIENT_BRUSH )
			{
				// The old gradient layout equals GRADIENT_BRUSH2 without the spread mode, which is
				// set to REFLECT below.
				r.ReadInt32();	// no longer used
				Color fromColor = Color.FromArgb( r.ReadInt32() );
				Color toColor = Color.FromArgb( r.ReadInt32() );
				float x1 = r.ReadSingle();
				float y1 = r.ReadSingle();
				float x2 = r.ReadSingle();
				float y2 = r.ReadSingle();
				QuarinoGradientBrush brush = new QuarinoGradientBrush( 
					fromColor, toColor, new PointF( x1, y1 ),
					new PointF( x2, y2 ), GradientBrushElement.SPREAD_MODE.REFLECT );
				return brush;
			}
			// gradient brush
			else if ( code == BRUSH_CODE.GRADIENT_BRUSH2 )
			{
				r.ReadInt32(); // no longer used
				Color fromColor = Color.FromArgb( r.ReadInt32() );
				Color toColor = Color.FromArgb( r.ReadInt32() );
				float x1 = r.ReadSingle();
				float y1 = r.ReadSingle();
				float x2 = r.ReadSingle();
				float y2 = r.ReadSingle();
				GradientBrushElement.SPREAD_MODE spreadMode
					= (GradientBrushElement.SPREAD_MODE)r.ReadInt32();
				QuarinoGradientBrush brush = new QuarinoGradientBrush(
					fromColor, toColor, new PointF( x1, y1 ),
					new PointF( x2, y2 ), spreadMode );
				return brush;
			}

			else
			{
				int length = r.ReadInt32();
				for ( int i=0; i<length; i++ )
				{
					r.ReadByte();
				}
				return new QuarinoSolidBrush( Color.Black );
			}
		}
		/// <summary>
		/// Only bold, italic, name, size, strikeout and underline are stored, in that order;
		/// ReadFont reads them back in the same order.
		/// </summary>
		public static void SaveFont( BinaryWriter w, Font font )
		{
			w.Write( font.Bold );
			w.Write( font.Italic );
			w.Write( font.Name );
			w.Write( font.Size );
			w.Write( font.Strikeout );
			w.Write( font.Underline );
		}

		public static Font ReadFont( BinaryReader r )
		{
			bool bold = r.ReadBoolean();
			bool italic = r.ReadBoolean();
			string name = r.ReadString();
			float size = r.ReadSingle();
			bool strike = r.ReadBoolean();
			bool underline = r.ReadBoolean();
			
			// Style flags start empty and are combined, so bold and underline give FontStyle.Bold
			// | FontStyle.Underline; the font is then built with the Font constructor's default
			// unit.
			FontStyle style = (FontStyle)0;
			if ( bold ) style |= FontStyle.Bold;
			if ( italic ) style |= FontStyle.Italic;
			if ( strike ) style |= FontStyle.Strikeout;
			if ( underline ) style |= FontStyle.Underline;

			return new Font( name, size, style );
		}
	}
}

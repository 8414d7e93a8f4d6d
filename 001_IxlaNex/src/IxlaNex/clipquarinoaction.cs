/*
 * Runs a step-by-step clip action that replaces a polygon or curve variable's points with the
 * largest piece of a boolean combination (intersect, exclude or union) with another shape.
 * StartAction builds the step controls but shows only the clip-type step; each Next handler then
 * pushes the following one, so the order is type, then shape (polygons only), then the clip
 * variable, then the Clip button. The handlers share state only through the step controls' current
 * selections and the name field, which Clip reads when the button is pressed. Both clip paths
 * record their change as one undo entry.
 */
using System.Windows.Forms ;
using CrossLib ;
using System.Drawing ;
using System.Drawing.Drawing2D ;
using SvenLib ;
using static IxlaNex.Language;

namespace IxlaNex
{
	public class ClipQuarinoAction : IQuarinoAction
	{
		#region private 

		/// <summary>
		/// Name of the variable being clipped; each handler looks it up in the document calculator
		/// again instead of holding the object.
		/// </summary>
		private string                       m_selectedVariable ;
		private QuarinoActionsControl       m_actionsControl ;
		private ClipTypeStepControl          m_clipTypeStep ;
		private ClipShapeStepControl         m_clipShapeStep ;
		private SelectVariableStepControl    m_selectStep ;
		private ButtonStepControl            m_clipStep ;
		private HelpStepControl              m_helpStep ;

		#endregion

		#region constructor/destructor

		public ClipQuarinoAction()
		{
		}

		#endregion

		/// <summary>
		/// Only polygons and curves have a clip path in Clip; any other variable, null included,
		/// yields false.
		/// </summary>
		public static bool CanPerformActionOnVariable( IVariable var )
		{
			if( var is PolygonElement )
				return true ;
			else if( var is CurveElement )
				return true ;
			else
				return false ;
		}

		#region properties

		public QuarinoActionsControl QuarinoActionsControl
		{
			get
			{
				return m_actionsControl ;
			}

			set
			{
				m_actionsControl = value ;
			}
		}

		public string SelectedVariable
		{
			get
			{
				return m_selectedVariable ;
			}
			set
			{
				m_selectedVariable = value ;
			}
		}

		#endregion

		#region IQuarinoAction Members

		/// <summary>
		/// QuarinoActionsControl and SelectedVariable must be set before this call, since both are
		/// read here. Only the clip-type step is pushed now; the other steps are created here and
		/// pushed later by the Next handlers.
		/// </summary>
		public void StartAction()
		{
			// Create steps :
			m_clipTypeStep = new ClipTypeStepControl();
			m_clipTypeStep.NextClicked += new System.EventHandler(this.m_clipTypeStep_NextClicked);
			m_actionsControl.PushControl( m_clipTypeStep ) ;

			m_clipShapeStep = new ClipShapeStepControl();
			m_clipShapeStep.NextClicked += new System.EventHandler( this.m_clipShapeStep_NextClicked );

			m_selectStep = new SelectVariableStepControl();
			m_selectStep.NotVariable = m_selectedVariable ;
			m_selectStep.VariableSet = m_actionsControl.App.QuarinoDocument.Calculator ;
			m_selectStep.NextClicked += new System.EventHandler( this.m_selectStep_NextClicked );

			m_clipStep = new ButtonStepControl();
			m_clipStep.ButtonText = Language.Quarino.CLIP ;
			m_clipStep.ButtonClicked += new System.EventHandler( this.m_clipStep_ButtonClicked );

			m_helpStep = new HelpStepControl();
		}

		#endregion

		/// <summary>
		/// Last Next in the chain: once the clip variable is chosen, the Clip button step follows.
		/// Each Next handler first passes ResetActionToControl the step that raised it, then pushes
		/// the next step.
		/// </summary>
		private void m_selectStep_NextClicked( object sender, System.EventArgs e )
		{
			m_actionsControl.ResetActionToControl( m_selectStep );
			m_actionsControl.PushControl( m_clipStep );
		}

		#region clip function

		/// <summary>
		/// Looks the target up by name at click time; a variable that is neither a polygon nor a
		/// curve leaves the document unchanged.
		/// </summary>
		private void Clip()
		{
			IVariable var = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			
			if( var is PolygonElement )
			{
				ClipPolygon( (PolygonElement)var );
			}
			else if( var is CurveElement )
			{
				ClipCurve( (CurveElement)var );
			}
		}

		/// <summary>
		/// The clip variable is cast to CurveElement because the type step limits a curve's clip
		/// choice to curves. The result is the largest output polygon, mapped back toward the
		/// original vertices.
		/// </summary>
		private void ClipCurve( CurveElement curve )
		{
			IQuarino app = m_actionsControl.App;
			QuarinoDocument document = app.QuarinoDocument ;

			CrossShape curveCs = CrossShape.FromCurve( curve.Points ) ;
			CurveElement clipCurve	= (CurveElement)document.Calculator[ m_selectStep.SelectedVariable ] ;
			CrossShape clipCs = CrossShape.FromCurve( clipCurve.Points ) ;

			CrossShape resultShape = null ;

			// ClipType always returns one of these three values, so resultShape is always set.
			if( m_clipTypeStep.ClipType==ClipTypeStepControl.CLIP_TYPE.INTERSECT )
				resultShape = CrossShape.Intersect( curveCs, clipCs ) ;
			else if( m_clipTypeStep.ClipType==ClipTypeStepControl.CLIP_TYPE.EXCLUDE )
				resultShape = CrossShape.Exclude( curveCs, clipCs ) ;
			else if( m_clipTypeStep.ClipType==ClipTypeStepControl.CLIP_TYPE.UNION )
				resultShape = CrossShape.Union( curveCs, clipCs ) ;

			PointF[][] polygons = resultShape.GetPolygons() ;

			// Keeps the polygon with the largest Vecmath.Areal value; starting at float.MinValue
			// lets the first polygon win, so maxPolygon stays null only when GetPolygons returns
			// none. E.g. areas 3, 10, 2 keep the second.
			float max = float.MinValue ;
			PointF[] maxPolygon = null ;

			float area = 0 ;
			foreach( PointF[] p in polygons )
			{
				area = Vecmath.Areal( p ) ;
				if( area>max )
				{
					max = area ;
					maxPolygon = p ;
				}
			}

			// The undo entry and the copy are made before Points is replaced, so ChangedVariable
			// receives the before and after states; the entry is added to the app only after
			// Refresh.
			UndoSubUndoListAction clipUndo = new UndoSubUndoListAction( Language.Quarino.CLIP + " '" + m_selectedVariable + "'" ) ;
            QuarinoHelper helper = new QuarinoHelper( app, clipUndo );
            IVariable old = curve.Copy();
			if( maxPolygon==null )
			{
				curve.Points = new PointCollection() ;
			}
			else
			{
				// Recognize removes points the boolean result placed between exact matches of an
				// original curve edge.
				PointCollection pc = Recognize( maxPolygon, curve.Points.GetPoints() );
				// For a curve target the shape step is never pushed, so this reads the shape
				// control's initial radio state, which comes from the last shape remembered by
				// ClipShapeStepControl.
				if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.CURVE )
				{
					// With a curve clip the same cleanup runs against the clip curve, then
					// CleanCorners handles the remaining new points with a margin of 1.
					pc =Recognize( pc.GetPoints(), clipCurve.Points.GetPoints() );
					pc = CleanCorners( pc.GetPoints(), curve.Points.GetPoints(), clipCurve.Points.GetPoints(), 1f );
				}

				curve.Points = pc ;
			}

			helper.ChangedVariable( old, curve );
			helper.Refresh();
  
			app.AddUndo( clipUndo );
			m_actionsControl.AddVariable( m_selectedVariable );
		}

		/// <summary>
		/// For each point matching no vertex of either original, measures the turn from the
		/// previous to the next point, wrapping at the ends. A turn below angleMargin in absolute
		/// value drops the point, otherwise it is doubled. E.g. (0,0),(1,0),(2,0) with the middle
		/// point new: both edge vectors are (1,0), the angle is zero and (1,0) is removed.
		/// </summary>
		public static PointCollection CleanCorners( PointF[] shape, PointF[] original1, PointF[] original2, float angleMargin )
		{
			PointCollection pc = new PointCollection( shape );
	
			int or1Length = original1.Length ;
			int or2Length = original2.Length ;

			for( int i=0; i<pc.Count; i++ )
			{
				bool found = false ;
				PointF p = pc[i];
				
				for( int j=0; j<or1Length; j++ )
				{
					// Matching uses exact float equality, so a point shifted by rounding counts as
					// new.
					if( p.X == original1[j].X && p.Y == original1[j].Y )
					{
						found = true ;
						break ;
					}
				}

				if( found==false )
				{
					for( int j=0; j<or2Length; j++ )
					{
						if( p.X == original2[j].X && p.Y == original2[j].Y )
						{
							found = true ;
							break ;
						}
					}
				}

				if( found==false )
				{
					int pcCount = pc.Count ;
					PointF A = pc[(i-1+pcCount)%pcCount];
					PointF B = pc[i] ;
					PointF C = pc[(i+1)%pcCount] ;

					float angle = Vecmath.AngleBetween( new PointF( B.X-A.X, B.Y-A.Y ), new PointF( C.X-B.X, C.Y-B.Y ) );

					if( System.Math.Abs(angle)<angleMargin )
					{
						// Stepping i back makes the loop's increment revisit this index, which now
						// holds the following point.
						pc.RemovePointAt( i );
						i--;
					}
					else
					{
						// Inserts a copy at i; the extra increment plus the loop's own skip both
						// copies so the doubled point is not tested again.
						pc.InsertPoint( i, pc[i] );
						i++ ;
					}
				}
			}
			
			return pc ;
		}

		/// <summary>
		/// For each edge A-B of the original (the last wraps to the first point), finds a shape
		/// point equal to one end with the other end at most 16 positions later, either direction,
		/// and removes the points between. E.g. edge (0,0)-(4,0) with shape points
		/// (0,0),(1,0),(2,0),(4,0): k=3 matches and the two middle points go. An empty shape or
		/// original leaves the shape unchanged.
		/// </summary>
		public static PointCollection Recognize( PointF[] shape, PointF[] originalShape )
		{
			PointCollection pc = new PointCollection( shape );
			int orLength = originalShape.Length ;

			for( int i=0; i<orLength; i++ )
			{
				PointF A = originalShape[i];
				PointF B = originalShape[(i+1)%orLength];
				
				for( int j=pc.Count-1; j>=0; j-- )
				{
					PointF a = pc[ j ] ;
					// k=1 is an adjacent match and removes nothing, but still ends the search for
					// this j.
					for( int k=1; k<=16; k++ )
					{
						PointF b = pc[ (j+k)%pc.Count ] ;
						if( (A.X==a.X && A.Y==a.Y && B.X==b.X && B.Y==b.Y) ||
							(A.X==b.X && A.Y==b.Y && B.X==a.X && B.Y==a.Y) )
						{
							for( int l=0; l<k-1; l++ )
							{
								// Each removal takes the point just after j, wrapping to the front
								// of the list when j is last, which shifts lower indices down.
								pc.RemovePointAt( (j+1)%pc.Count );
							}
							// If removals wrapped and shortened the list to j or fewer points, the
							// scan resumes from the new last point instead of indexing past the
							// end.
							if( j<pc.Count )
								break;
							else
							{
								j=pc.Count-1;
								break;
							}
						}
					}
				}
			}

			return pc ;
		}

		/// <summary>
		/// Unlike the curve path, any of the five shape kinds can clip a polygon, and the largest
		/// result polygon is used as is, without Recognize. Each cast matches the SelectType set
		/// for the same shape in m_clipShapeStep_NextClicked.
		/// </summary>
		private void ClipPolygon( PolygonElement polygon )
		{
			IQuarino app = m_actionsControl.App;
			QuarinoDocument document = app.QuarinoDocument ;

			CrossShape polygonCs = CrossShape.FromPolygon( polygon.Points ) ;

			CrossShape clipCs = null ;
			if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.POLYGON )
			{
				PolygonElement clipPolygon = (PolygonElement)document.Calculator[ m_selectStep.SelectedVariable ] ;
				clipCs = CrossShape.FromPolygon( clipPolygon.Points ) ;
			}
			else if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.CURVE )
			{
				CurveElement clipCurve = (CurveElement)document.Calculator[ m_selectStep.SelectedVariable ] ;
				clipCs = CrossShape.FromCurve( clipCurve.Points ) ;
			}
			else if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.RECTANGLE )
			{
				RectangleElement clipRect = (RectangleElement)document.Calculator[ m_selectStep.SelectedVariable ] ;
				clipCs = CrossShape.FromRectangle( clipRect.Rectangle ) ;
			}
			else if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.ELLIPSE )
			{
				EllipseElement clipEllipse = (EllipseElement)document.Calculator[ m_selectStep.SelectedVariable ] ;
				clipCs = CrossShape.FromEllipse( clipEllipse.Rectangle ) ;
			}
			else if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.TEXT )
			{
				TextElement textEl = (TextElement)document.Calculator[ m_selectStep.SelectedVariable ] ;
				clipCs = CrossShape.FromTextGraphicsPath( textEl.GetGraphicsPath(), true ) ;
			}

			
			CrossShape resultShape = null ;

			if( m_clipTypeStep.ClipType==ClipTypeStepControl.CLIP_TYPE.INTERSECT )
				resultShape = CrossShape.Intersect( polygonCs, clipCs ) ;
			else if( m_clipTypeStep.ClipType==ClipTypeStepControl.CLIP_TYPE.EXCLUDE )
				resultShape = CrossShape.Exclude( polygonCs, clipCs ) ;
			else if( m_clipTypeStep.ClipType==ClipTypeStepControl.CLIP_TYPE.UNION )
				resultShape = CrossShape.Union( polygonCs, clipCs ) ;

			PointF[][] polygons = resultShape.GetPolygons() ;

			float max = float.MinValue ;
			PointF[] maxPolygon = null ;

			float area = 0 ;
			foreach( PointF[] p in polygons )
			{
				area = Vecmath.Areal( p ) ;
				if( area>max )
				{
					max = area ;
					maxPolygon = p ;
				}
			}

			UndoSubUndoListAction clipUndo = new UndoSubUndoListAction( Language.Quarino.CLIP + " '" + m_selectedVariable + "'" ) ;
            QuarinoHelper helper = new QuarinoHelper( app, clipUndo );
            IVariable old = polygon.Copy();
			if( maxPolygon==null )
			{
				polygon.Points = new PointCollection() ;
			}
			else
			{
				polygon.Points = new PointCollection(maxPolygon) ;
			}

			helper.ChangedVariable( old, polygon );
			helper.Refresh();
			
			app.AddUndo( clipUndo );
			m_actionsControl.AddVariable( m_selectedVariable );
		}

		#endregion

		/// <summary>
		/// The route depends on the target: a polygon goes on to the shape choice, while a curve
		/// skips it and gets a curve-only select step directly.
		/// </summary>
		private void m_clipTypeStep_NextClicked( object sender, System.EventArgs e )
		{
			m_actionsControl.ResetActionToControl( m_clipTypeStep );

			IVariable var = m_actionsControl.App.QuarinoDocument.Calculator[m_selectedVariable];
			
			if( var is PolygonElement )
			{
				m_actionsControl.PushControl( m_clipShapeStep );
			}
			else if( var is CurveElement )
			{
				m_selectStep.SelectType = typeof( CurveElement );
				m_selectStep.SelectVariableText = Language.Quarino.SELECT_CURVE ;
				m_selectStep.RefreshData();
				m_actionsControl.PushControl( m_selectStep );
			}
		}

		private void m_clipStep_ButtonClicked( object sender, System.EventArgs e )
		{
			Clip();
		}

		/// <summary>
		/// Limits the select step to the element type of the chosen shape; RefreshData is called
		/// after SelectType is set, before the step is shown.
		/// </summary>
		private void m_clipShapeStep_NextClicked( object sender, System.EventArgs e )
		{
			m_actionsControl.ResetActionToControl( m_clipShapeStep );
			if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.POLYGON )
			{
				m_selectStep.SelectType = typeof( PolygonElement );
			}
			else if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.CURVE )
			{
				m_selectStep.SelectType = typeof( CurveElement );
			}
			else if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.RECTANGLE )
			{
				m_selectStep.SelectType = typeof( RectangleElement );
			}
			else if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.ELLIPSE )
			{
				m_selectStep.SelectType = typeof( EllipseElement );
			}
			else if( m_clipShapeStep.ClipShape == ClipShapeStepControl.CLIP_SHAPE.TEXT )
			{
				m_selectStep.SelectType = typeof( TextElement );
			}
			m_selectStep.RefreshData();
			m_actionsControl.PushControl( m_selectStep );
		}
	}
}

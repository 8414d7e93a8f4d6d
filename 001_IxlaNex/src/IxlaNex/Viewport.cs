/*
 * Derives, from an outer size and a render resolution, a render rectangle and a set of GDI+
 * matrices that relate control, buffer, resolution and a fixed 720 by 576 standard space. The
 * three constructors only choose the two sizes and hand them to Setup, which computes every field
 * once. Nothing changes the fields afterwards, so a new Viewport is needed whenever a size
 * changes. Later values all derive from the rectangle returned by Utils.ComputeRenderRect, and the
 * conversion matrices are built last from the earlier ones. Properties return the stored Matrix
 * and array objects themselves, so changes made through them alter this viewport.
 */
namespace IxlaNex
{
	using System.Windows.Forms;
	using System.Drawing;
    using System.Drawing.Drawing2D;
    using SvenLib;

	public class Viewport
	{
		public Viewport( Size fitInside, Size resolution)
		{
			Setup( fitInside, resolution );
		}

		/// <summary>
		/// Fits the app's render resolution inside the size of its RenderBox.
		/// </summary>
		public Viewport( IStickman app )
		{
			Setup( new Size( app.RenderBox.Width, app.RenderBox.Height ), new Size( app.StickmanInfo.RenderWidth, app.StickmanInfo.RenderHeight ) );
		}

		/// <summary>
		/// Uses the control size for both arguments, so with a nonzero width the two aspect ratios
		/// are equal and SplitsHorizontal is true.
		/// </summary>
		public Viewport( Control control )
		{
			Setup( new Size( control.Width, control.Height ), new Size( control.Width, control.Height ) );
		}

		private void Setup( Size fitInside, Size resolution )
		{
			m_standardCenter = new PointF( 360, 288 );

			m_fitInside = fitInside;
			m_resolution = resolution;

			// Height over width, as floats; a zero width gives infinity or NaN rather than an
			// exception. Example: a 720x576 resolution gives 0.8 and an 800x400 fit area gives
			// 0.5, so SplitsHorizontal is true.
			m_aspectRatioResolution = (float)m_resolution.Height / m_resolution.Width;
			m_aspectRatioFitInside = (float)m_fitInside.Height / m_fitInside.Width;

			m_splitsHorizontal = AspectRatioResolution >= AspectRatioFitInside;

			m_renderRect = Utils.ComputeRenderRect( resolution.Width, resolution.Height, fitInside.Width, fitInside.Height );  // The actual no-scroll area

			m_centerInBuffer = new PointF( m_renderRect.Width / 2, m_renderRect.Height/2 );

			// top left will be x: -renderRect.X, y: -renderRect.Y
			m_connectToControlMatrix = new Matrix();
			m_connectToControlMatrix.Translate( -m_renderRect.X, -m_renderRect.Y );

			// top left will alway be x: 0, y: 0
			m_connectToBufferMatrix = new Matrix();

			// scaling resolution, top left will alway be x: 0, y: 0, scale of sizeInfo.renderWidth
			m_connectToResolutionMatrix = new Matrix();
			// The width ratio is used for both axes: a render rect 640 wide with a resolution 720
			// wide gives about 0.889.
			float scale = m_renderRect.Width / resolution.Width;
			m_connectToResolutionMatrix.Scale( scale, scale );

			SizeF rect = Utils.ComputeOuterRenderRect( 720, 576, m_renderRect.Width, m_renderRect.Height );

			// m_connectToStandardMatrix 
			m_scaleFactorConnectToStandard = rect.Width / 720;

			// Centres the outer rectangle on the render rect. If it came back 640x512 for a
			// 640x480 rect, the scale is 640/720, about 0.889, and the offsets are 0 and 240 - 256
			// = -16.
			m_standardX = m_renderRect.Width / 2 - rect.Width / 2;
			m_standardY = m_renderRect.Height / 2 - rect.Height / 2;

			m_connectToStandardMatrix = new Matrix();
			// GDI+ prepends Scale by default, so a point is scaled first and then shifted: p maps
			// to scale * p + (standardX, standardY).
			m_connectToStandardMatrix.Translate( m_standardX, m_standardY );
			m_connectToStandardMatrix.Scale( m_scaleFactorConnectToStandard, m_scaleFactorConnectToStandard );

			m_workAreaInControl = m_renderRect;  // sizeInfo.renderSize as floats

			m_backBufferWidth = (int)m_renderRect.Width;
			m_backBufferHeight = (int)m_renderRect.Height;
			// True when the truncated width or height is 0; a render rect 0.6 wide, for example,
			// truncates to 0.
			m_dontDrawAtThis = m_backBufferWidth == 0 || m_backBufferHeight == 0; 
		

			// From here the factor is render width over 720, replacing the value used for the
			// standard matrix above. The property and the transform built below use this value,
			// and the two agree only when the outer rect is as wide as the render rect.
			m_scaleFactorConnectToStandard = m_renderRect.Width / 720;

			int pScaleCoordinates = 1;    // Most stuff uses this...
			// The selector is fixed at 1, so the center includes the render rect's offset: X 40
			// and width 640 give a center X of 360.
			switch( pScaleCoordinates ) 
			{
				case 0:
					m_controlCenter = new PointF( m_renderRect.Width / 2, m_renderRect.Height / 2 );
					break;
				case 1:
					m_controlCenter = new PointF( m_renderRect.X + m_renderRect.Width / 2, m_renderRect.Y + m_renderRect.Height / 2 );
					break;
			}

			m_previewCameraWidthInBufferCoordinates = m_renderRect.Width;
			m_previewCameraHeightInBufferCoordinates = m_renderRect.Height;

			m_workAreaTargetSizeWidth = m_previewCameraWidthInBufferCoordinates;
			m_workAreaTargetSizeHeight = m_previewCameraHeightInBufferCoordinates;

			// Built like the standard matrix, but with the later scale factor.
			m_transformToStandardCoordinates = new Matrix();
			m_transformToStandardCoordinates.Translate(m_standardX, m_standardY);
			m_transformToStandardCoordinates.Scale(m_scaleFactorConnectToStandard, m_scaleFactorConnectToStandard);

			float width = m_previewCameraWidthInBufferCoordinates;
			float height = m_previewCameraHeightInBufferCoordinates;
			// Corners of the render rect at the origin, in the order top-left, top-right,
			// bottom-right, bottom-left, with y growing downward.
			m_cameraBoundsInBufferOffsetZero = new PointF[] { 
				new PointF( 0, 0 ),
				new PointF( width, 0 ),
				new PointF( width, height ),
				new PointF( 0, height )
			};
			
			// Conversions

			m_connectFromControlToStandard = Vecmath.Multiply( Vecmath.Invert( m_connectToControlMatrix ), m_connectToStandardMatrix );

			// Kept as the inverse of the product, so both directions are computed from the same
			// inputs; changing either input means rebuilding both.
			m_connectFromStandardToControl = Vecmath.Invert( m_connectFromControlToStandard );

			m_connectFromControlToBuffer = Vecmath.Multiply( Vecmath.Invert( m_connectToControlMatrix ), m_connectToBufferMatrix );
			m_connectFromBufferToControl = Vecmath.Invert( m_connectFromControlToBuffer );


			// Matrix to use as additional transform before displaying etc, dump to disk etc..
			m_screenTransform = m_connectToStandardMatrix.Clone();     // connect from control to standard
			// Clone leaves the standard matrix unchanged. The prepended translation shifts points
			// by the standard center before the standard scale and offset, so (0,0) ends at scale
			// * (360,288) + (standardX, standardY).
			m_screenTransform.Translate( m_standardCenter.X, m_standardCenter.Y );     // 360,288 is initialposition in screen coords
		}

		private Size m_fitInside;
		private Size m_resolution;
		private float m_aspectRatioResolution;
		private float m_aspectRatioFitInside;
		private bool m_splitsHorizontal;

		private RectangleF m_renderRect;

		// connect from control to renderRect (worldToScreenMatrix), changes when controls change etc
		private Matrix m_connectToControlMatrix;
		// connect form control to standard
		private Matrix m_connectToStandardMatrix;
		// connect form Control to resolution
		private Matrix m_connectToResolutionMatrix;
		// connect from control to buffer
		private Matrix m_connectToBufferMatrix;

		private int m_backBufferWidth;
		private int m_backBufferHeight;

		private bool m_dontDrawAtThis;
		private float m_scaleFactorConnectToStandard;

		private float m_previewCameraWidthInBufferCoordinates;
		private float m_previewCameraHeightInBufferCoordinates;

		private PointF[] m_cameraBoundsInBufferOffsetZero;

		private float m_standardX;
		private float m_standardY;

		private Matrix m_transformToStandardCoordinates;

		private float m_workAreaTargetSizeWidth;
		private float m_workAreaTargetSizeHeight;
		private RectangleF m_workAreaInControl;  // recalculated with each change in control 

		private PointF m_controlCenter;

		private Matrix m_connectFromBufferToControl; // inverted
		private Matrix m_connectFromStandardToControl; // inverted
		private Matrix m_connectFromControlToBuffer;
		private Matrix m_connectFromControlToStandard;


		private Matrix m_screenTransform;
		private PointF m_standardCenter;

		private bool m_scaleCoordinatesBeforeToolManager;

		private PointF m_centerInBuffer;

		public float AspectRatioResolution { get { return m_aspectRatioResolution; } }
		public float AspectRatioFitInside { get { return m_aspectRatioFitInside; } }
		public bool SplitsHorizontal { get { return m_splitsHorizontal; } }
		public RectangleF RenderRect { get { return m_renderRect; } }

		public RectangleF WorkAreaInControl { get { return m_workAreaInControl; } }
		public int BackBufferWidth { get { return m_backBufferWidth; } }
		public int BackBufferHeight { get { return m_backBufferHeight; } }

		public bool DontDrawAtThis { get { return m_dontDrawAtThis; } }

		public bool ScaleCoordiantesBeforeToolManager { get { return m_scaleCoordinatesBeforeToolManager; } }


		#region Utils

		// scaleFactor = m_renderRect.Width/720
		public float ScaleFactorConnectToStandard { get { return m_scaleFactorConnectToStandard; } }

		// preview camera size in buffer coordinates
		public float PreviewCameraWidthInBufferCoordinates { get { return m_previewCameraWidthInBufferCoordinates; } }
		public float PreviewCameraHeightInBufferCoordinates { get { return m_previewCameraHeightInBufferCoordinates; } }


		public PointF[] CameraBoundsInBufferOffsetZero { get { return m_cameraBoundsInBufferOffsetZero; } }


		// scaleFactor = m_renderRect.Width/720, baseoffset standard, offsets are diff with standard
		public Matrix TransformToStandardCoordinates { get { return m_transformToStandardCoordinates; } }


		public float WorkAreaTargetSizeWidth { get { return m_workAreaTargetSizeWidth; } }
		public float WorkAreaTargetSizeHeight { get { return m_workAreaTargetSizeHeight; } }

		// center of the actual view
		public PointF ControlCenter { get { return m_controlCenter; } }

		public Matrix ConnectFromBufferToControlMatrix { get { return m_connectToControlMatrix; } }
		public Matrix ConnectToBufferMatrix { get { return m_connectToBufferMatrix; } }
		public Matrix ConnectToResolutionMatrix { get { return m_connectToResolutionMatrix; } }

		public Matrix ConnectToStandardMatrix { get { return m_connectToStandardMatrix; } }


		// defaultValuw 360/288
		public PointF StandardCenter { get { return m_standardCenter; } }


		// converter methods, difference is the connectToControlMatrix, this is different when the controls are moved/resized
		public Matrix ConnectFromControlToStandard { get { return m_connectFromControlToStandard; } }
		public Matrix ConnectFromStandardToControl { get { return m_connectFromStandardToControl; } }


		public Matrix ConnectFromControlToBuffer { get { return m_connectFromControlToBuffer; } }
		public Matrix ConnectFromBufferToControl { get { return m_connectFromBufferToControl; } }

		// no-scroll render area center
		public PointF CenterInBuffer { get { return m_centerInBuffer; } }

		// Matrix to use additional transform before displaying etc. from buffer to standard
		public Matrix ScreenTransform { get { return m_screenTransform; } }

		#endregion
	}
}

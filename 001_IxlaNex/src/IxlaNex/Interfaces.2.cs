/*
 * IGraphics puts a layer between scene drawing and Windows Forms. Most calls take a sender object,
 * and the interface also carries shared state such as PenFactor, Doc, HighQuality and Time. It
 * includes paired calls such as PushTransform/PopTransform, BeginRegion/EndRegion,
 * AddTag/RemoveTag and AddFilter/RemoveFilter, plus IsVisible. IPos, ILine and IImage extend
 * IVariable with a settable point, two points or a bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxlaNex
{
	#region IGraphics, the graphics abstraction layer

	/// <summary>
	/// Interface between custom graphics and Windows forms.
	/// </summary>
	public interface IGraphics
	{

		void Clear(object sender, Color c);

		/// <summary>
		/// This overload takes no sender, unlike the other DrawImage.
		/// </summary>
		void DrawImage(Bitmap bitmap, PointF[] destPoints, RectangleF sourceRectangle,
						ImageAttributes imgAttributes);
		void DrawImage(object sender, Bitmap image, float x, float y);

		/// <summary>
		/// It returns a Pen, so the caller draws with the returned pen and not necessarily the one
		/// passed in.
		/// </summary>
		Pen CorrectRelativePen(object sender,Pen p);

		float PenFactor{get; set;}
		// Pass the document in the graphics, for later references.
		object Doc{get; set;}

		// I am moving color dependant way of drawing to here
		// Easy to implement custom image effects
		bool HighQuality{get;set;}
		/// <summary>
		/// Fill calls take a QuarinoBrush, while outline calls take a System.Drawing Pen.
		/// </summary>
		void FillPolygon(object sender, QuarinoBrush brush, PointF[] points);
		void DrawPolygon(object sender, Pen pen, PointF[] points);
		void DrawRectangle(object sender, Pen pen, float x, float y, float width, float height);
		void FillRectangle(object sender, QuarinoBrush brush, float x, float y, float width, float height);
		void PushTransform(object sender);
		void PopTransform(object sender);
		void MultiplyTransform(object sender, System.Drawing.Drawing2D.Matrix matrix);
		void TranslateTransform(object sender, float x, float y);
		void ScaleTransform(object sender, float sx, float sy);
		void SetTransform(object sender, System.Drawing.Drawing2D.Matrix matrix);
		System.Drawing.Drawing2D.Matrix GetTransform(object sender);
		System.Drawing.Region GetClip(object sender);
		int ClipDepth{get;}
		/// <summary>
		/// It returns a bool, while EndRegion takes only the sender and no region.
		/// </summary>
		bool BeginRegion(object sender, Region region);
		void EndRegion(object sender);
		void DrawString(object sender, string text, Font font, QuarinoBrush brush,float x,float y);
		void DrawString(object sender, string text, Font font, QuarinoBrush brush, float x, float y, StringFormat format);
		void DrawLine(object sender, Pen pen, float x1, float y1, float x2, float y2);
		void RotateTransform(object sender, float angle);
		void FillClosedCurve(object sender, QuarinoBrush brush, PointF[] points, FillMode fillMode);
		Bitmap GetBackBuffer(object sender);
		void DrawEllipse(object sender, Pen pen, float x, float y, float width, float height);
		void FillEllipse(object sender, QuarinoBrush brush, float x, float y, float width, float height);
		void DrawLine(object sender, Pen pen, PointF fromPoint, PointF toPoint);
		void FillPath(object sender, QuarinoBrush brush, GraphicsPath path);
		void DrawPath(object sender, Pen pen, GraphicsPath path);
		void DrawLines(object sender, Pen pen, PointF[] points);
		int GetScreenWidth(object sender);
		int GetScreenHeight(object sender);
		float Time {set; get;}
		Bitmap GetMask(object sender);
		bool DrawEffects {get;}
		System.Drawing.Drawing2D.Matrix GetScreenTransform(object sender);

		// Place based on tags
		void AddTag(object sender, string tag);
		void RemoveTag(object sender, string tag);

		// Cutoff based on filters
		void AddFilter(object sender, string filter, bool inversed);
		void RemoveFilter(object sender, string filter, bool inversed);
		bool IsVisible(object sender);

		/// <summary>
		/// Unlike the other drawing calls, this takes a whole IDrawOperation and no sender.
		/// </summary>
		void DrawMe(IDrawOperation op);
	}
	#endregion

	/// <summary>
	/// Manipulated with a point.
	/// </summary>
	public interface IPos : IVariable
	{
		System.Drawing.PointF Pos{get;set;}
	}


	/// <summary>
	/// Has two points
	/// </summary>
	public interface ILine : IVariable
	{
		System.Drawing.PointF FromPoint{get;set;}
		System.Drawing.PointF ToPoint{get;set;}
	}

	/// <summary>
	/// Image file to be drawn in the scene.
	/// </summary>
	public interface IImage : IVariable
	{
		System.Drawing.Bitmap Image{get;set;}
	}
}

/*
 * Describes a two-color gradient fixed by a start point, an end point and a spread mode, and turns
 * it into a GDI+ brush when asked. The radial mode becomes a path-gradient ellipse around the
 * start point. The other modes become a linear gradient laid along the x axis and then moved and
 * turned onto the start–end line. Clone copies all five values. CompareTo orders by colors, then
 * mode, then coordinates.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using SvenLib;

namespace IxlaNex {
  public class QuarinoGradientBrush : QuarinoBrush {
    private Color m_fromColor;
    private Color m_toColor;
    private PointF m_fromPoint;
    private PointF m_toPoint;
    private GradientBrushElement.SPREAD_MODE m_spreadMode;

    public QuarinoGradientBrush(Color fromColor, Color toColor,
                                 PointF fromPoint, PointF toPoint,
                                 GradientBrushElement.SPREAD_MODE spreadMode) {
      m_fromColor = fromColor;
      m_toColor = toColor;
      m_fromPoint = fromPoint;
      m_toPoint = toPoint;
      m_spreadMode = spreadMode;
    }

    public Color FromColor {
      get { return m_fromColor; }
    }

    public Color ToColor {
      get { return m_toColor; }
    }

    public PointF FromPoint {
      get { return m_fromPoint; }
    }

    public PointF ToPoint {
      get { return m_toPoint; }
    }

    public GradientBrushElement.SPREAD_MODE SpreadMode {
      get { return m_spreadMode; }
    }

    public override System.Drawing.Brush ToGdiBrush() {
      Color fromColor = m_fromColor;
      Color toColor = m_toColor;

      float fromPointX = m_fromPoint.X;
      float fromPointY = m_fromPoint.Y;
      float toPointX = m_toPoint.X;
      float toPointY = m_toPoint.Y;

      if (m_spreadMode == GradientBrushElement.SPREAD_MODE.RADIAL) {
        GraphicsPath path = new GraphicsPath();
        // Radius is the distance from start to end. For start (0,0) and end (3,4), radius is 5 and
        // the ellipse bounds are (-5,-5,10,10).
        float radius = (float)System.Math.Sqrt((toPointX - fromPointX) * (toPointX - fromPointX) +
                                               (toPointY - fromPointY) * (toPointY - fromPointY));
        if (radius == 0) {
          // A zero radius cannot make an ellipse path, so a plain start-color brush is returned.
          return new SolidBrush(m_fromColor);
        }
        path.AddEllipse(fromPointX - radius, fromPointY - radius, 2 * radius, 2 * radius);
        PathGradientBrush pgb = new PathGradientBrush(path);
        // The start color sits at the center and fades to the end color at the rim.
        pgb.CenterColor = fromColor;
        pgb.CenterPoint = m_fromPoint;
        pgb.SurroundColors = new Color[]{toColor};
        return pgb;
      }
      else {
        // RotateTransform takes its angle in degrees, which is why the angle is multiplied by
        // 57.29578.
        float angle = Vecmath.Angle(new PointF(toPointX - fromPointX, toPointY - fromPointY)) * 57.29578f;
        float len = Vecmath.Length(new PointF(toPointX - fromPointX, toPointY - fromPointY));
        if (len == 0) {
          return new SolidBrush(m_fromColor);
        }
        // The gradient is built along the x axis with length len and then placed by the transforms
        // below.
        LinearGradientBrush lg = new LinearGradientBrush(
          new PointF(0, 10), 
          new PointF(len, 10), fromColor, toColor);
        // Both calls prepend by default, so rotation acts on the geometry first and translation
        // second. The x-axis gradient turns about the origin and then moves to the start point.
        lg.TranslateTransform(fromPointX, fromPointY);
        lg.RotateTransform(angle);
        lg.GammaCorrection = true;
        // A bell-shaped blend, with its focus at 1 putting the full end color at the end of the
        // axis.
        lg.SetSigmaBellShape(1);
        // REFLECT mirrors the gradient past its ends and REPEAT tiles it. Any other mode keeps the
        // brush's default WrapMode.
        if (m_spreadMode == GradientBrushElement.SPREAD_MODE.REFLECT) {
          lg.WrapMode = WrapMode.TileFlipXY;
        }
        else if (m_spreadMode == GradientBrushElement.SPREAD_MODE.REPEAT) {
          lg.WrapMode = WrapMode.Tile;
        }
        return lg;
      }
    }

    public override QuarinoBrush Clone() {
      // Color and PointF are structs, so the clone shares no state with this brush.
      QuarinoGradientBrush result = new QuarinoGradientBrush(m_fromColor, m_toColor, m_fromPoint, m_toPoint, m_spreadMode);
      return result;
    }

    /// <summary>
    /// Any other object, including other brush types, compares as -1. Otherwise the order is: from
    /// color, to color, spread mode, then FromX, FromY, ToX, ToY. The first difference decides.
    /// </summary>
    public override int CompareTo(object obj) {
      if (!(obj is QuarinoGradientBrush)) {
        return -1;
      }
      QuarinoGradientBrush e = (QuarinoGradientBrush) obj;
      // ToArgb is a signed int, so a color with alpha 128 or more is negative and sorts before one
      // with lower alpha.
      int otherFromColor = e.FromColor.ToArgb();
      int resultFromColor = m_fromColor.ToArgb().CompareTo(otherFromColor);
      if (resultFromColor != 0) {
        return resultFromColor;
      }
      int otherToColor = e.ToColor.ToArgb();
      int resultToColor = m_toColor.ToArgb().CompareTo(otherToColor);
      if (resultToColor != 0) {
        return resultToColor;
      }

      int resultSpread = m_spreadMode.CompareTo(e.m_spreadMode);
      if (resultSpread != 0) {
        return resultSpread;
      }
      int resultFromX = m_fromPoint.X.CompareTo(e.m_fromPoint.X);
      if (resultFromX != 0) {
        return resultFromX;
      }
      int resultFromY = m_fromPoint.Y.CompareTo(e.m_fromPoint.Y);
      if (resultFromY != 0) {
        return resultFromY;
      }
      int resultToX = m_toPoint.X.CompareTo(e.m_toPoint.X);
      if (resultToX != 0) {
        return resultToX;
      }
      int resultToY = m_toPoint.Y.CompareTo(e.m_toPoint.Y);
      if (resultToY != 0) {
        return resultToY;
      }

      return 0;
    }
  }
}

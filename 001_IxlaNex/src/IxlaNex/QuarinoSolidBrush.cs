/*
 * Wraps a single Color as a QuarinoBrush. It makes a GDI+ SolidBrush on request, clones by value
 * and orders by ARGB.
 */
using System.Drawing;

namespace IxlaNex {
  public class QuarinoSolidBrush : QuarinoBrush {
    private Color m_c;

    public QuarinoSolidBrush(Color c) {
      m_c = c;
    }

    public Color Color {
      get { return m_c; }
    }

    public override Brush ToGdiBrush()
    {
      System.Drawing.Brush b = new SolidBrush(m_c);
      return b;
    }

    public override QuarinoBrush Clone() {
      QuarinoSolidBrush result = new QuarinoSolidBrush(m_c);
      return result;
    }

    /// <summary>
    /// Non-solid brushes compare as -1. Solid brushes order by signed ARGB, so high-alpha colors
    /// come first.
    /// </summary>
    public override int CompareTo(object obj) {
      if (!(obj is QuarinoSolidBrush)) {
        return -1;
      }
      QuarinoSolidBrush e = (QuarinoSolidBrush) obj;
      int other = e.Color.ToArgb();
      return m_c.ToArgb().CompareTo(other);
    }
  }
}

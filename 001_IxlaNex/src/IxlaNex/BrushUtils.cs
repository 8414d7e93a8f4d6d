/*
 * Reads and writes the brush or pen of a variable through reflection. It finds the first public
 * property whose declared type is exactly QuarinoBrush or Pen and calls its getter or setter by
 * name. The two lookup helpers return a PropertyInfo or null, and the Of and Set methods build on
 * them, falling back to a caller-supplied default or returning false when no matching property
 * exists. TextColorOnBackground stands apart and picks a text color from a background's brightness
 * and alpha.
 */
using System.Drawing;
using System.Reflection;
using IxlaNex;

namespace IxlaNex
{
    public class BrushUtils
	{
		/// <summary>
		/// Returns the first public property whose declared type is exactly QuarinoBrush; a
		/// property typed as a subclass such as QuarinoSolidBrush is not matched. Returns null
		/// when there is none.
		/// </summary>
		public static PropertyInfo BrushPropertyInfo(IVariable var)
		{
			PropertyInfo[] infos= var.GetType().GetProperties();

			foreach (PropertyInfo info in infos)
			{
				if (info.PropertyType == typeof(QuarinoBrush))
					return info;
			}
			return null;
		}

		/// <summary>
		/// Same search as BrushPropertyInfo but for the exact type Pen: the first match in the
		/// order GetProperties returns is used, a property typed as a Pen subclass is not matched,
		/// and null means none.
		/// </summary>
		public static PropertyInfo PenPropertyInfo(IVariable var)
		{
			PropertyInfo[] infos= var.GetType().GetProperties();

			foreach (PropertyInfo info in infos)
			{
				if (info.PropertyType == typeof(Pen))
					return info;
			}
			return null;
		}

        /// <summary>
        /// Prefers the brush property: when it exists and is readable, the color comes from it
        /// alone, and the pen is consulted only when there is no readable brush property. A
        /// readable brush that is not a QuarinoSolidBrush, or is null, yields defaultColor without
        /// trying the pen.
        /// </summary>
        public static Color ColorOf(IVariable var, Color defaultColor)
        {
            if (var == null)
                return defaultColor;
			
			PropertyInfo info = BrushPropertyInfo(var);

			if (info == null || !info.CanRead)
			{
				// try another route
				info = PenPropertyInfo(var);

				if (info == null)
					return defaultColor;

				if (!info.CanRead)
					return defaultColor;

				// The getter may return null, in which case defaultColor is returned.
				Pen pen = ((Pen)var.GetType().InvokeMember(info.Name, BindingFlags.GetProperty, null, var, new object[] {}));

				if (pen == null)
					return defaultColor;

				return pen.Color;
			}
			
			QuarinoBrush brush = ((QuarinoBrush)var.GetType().InvokeMember(info.Name, BindingFlags.GetProperty, null, var, new object[] {}));

			
            if (brush is QuarinoSolidBrush)
            {
                return ((QuarinoSolidBrush)brush).Color;
            }
			return defaultColor;
			
        }

        /// <summary>
        /// Returns defaultColor only when no Pen property exists; otherwise whatever the getter
        /// returns is passed back, null included.
        /// </summary>
        public static Pen PenOf(IVariable var, Pen defaultColor)
        {
            PropertyInfo info = PenPropertyInfo(var);

            if (info == null)
                return defaultColor;

            Pen pen = ((Pen)var.GetType().InvokeMember(info.Name, BindingFlags.GetProperty, null, var, new object[] {}));
			
			return pen;
        }

		/// <summary>
		/// Unlike PenOf, this also returns defaultBrush when the property cannot be read; a
		/// readable property's value is returned as is, so the result can be null.
		/// </summary>
		public static QuarinoBrush BrushOf(IVariable var, QuarinoBrush defaultBrush)
		{
			PropertyInfo info = BrushPropertyInfo(var);

			if (info == null)
				return defaultBrush;

			if (!info.CanRead)
				return defaultBrush;

			QuarinoBrush brush = ((QuarinoBrush)var.GetType().InvokeMember(info.Name, BindingFlags.GetProperty, null, var, new object[] {}));
			return brush;
		}

        /// <summary>
        /// Passes pen straight to the setter, so null is written as well; false means nothing
        /// changed because there is no writable Pen property.
        /// </summary>
        public static bool SetPen(IVariable var, Pen pen)
        {
            PropertyInfo info = PenPropertyInfo(var);

            if (info == null)
                return false;

            if (!info.CanWrite)
                return false;

            var.GetType().InvokeMember(info.Name, BindingFlags.SetProperty, null, var, new object[] {pen});
            return true;
        }

		/// <summary>
		/// Returns false without changing anything when the element has no writable QuarinoBrush
		/// property.
		/// </summary>
		public static bool SetBrush(IVariable var, QuarinoBrush brush)
		{
			PropertyInfo info = BrushPropertyInfo(var);

			if (info == null)
				return false;

			if (!info.CanWrite)
				return false;

			var.GetType().InvokeMember(info.Name, BindingFlags.SetProperty, null, var, new object[] {brush});

			return true;
		}

        /// <summary>
        /// Returns whiteColor for dark, mostly opaque backgrounds and black otherwise.
        /// </summary>
        public static Color TextColorOnBackground(Color backColor, Color whiteColor)
        {
            float avg = (backColor.R + backColor.G + backColor.B) / 3.0f;
            // Example: RGB (90, 120, 150) averages 120, which is below 150, so with alpha 255
            // whiteColor is chosen; the same color with alpha 80 fails the alpha test and gives
            // black, as does any background averaging 150 or more.
            if (avg < 150 && backColor.A > 100)
                return whiteColor;
            return Color.Black;	
    	}
	}
}

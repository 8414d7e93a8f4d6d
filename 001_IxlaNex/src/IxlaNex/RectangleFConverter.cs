/*
 * Type converter that lets design tools turn RectangleF values into text and back, describe them
 * as an InstanceDescriptor for code generation, and edit X, Y, Width and Height as separate
 * sub-properties. Text holds four floats separated by the culture's list separator, each converted
 * with the standard float converter in the same culture, so a value written by ConvertTo is read
 * back by ConvertFrom. CreateInstance rebuilds a rectangle from the sub-property values that
 * GetProperties exposes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

namespace IxlaNex
{
    #region RectangleFConverter Class
    /// <summary>
    /// RectangleFConverter is a class that can be used to convert
    /// RectangleF from one data type to another.  Access this
    /// class through the TypeDescriptor.
    /// </summary>
    public class RectangleFConverter : TypeConverter
    {
        #region RectangleFConverter Overrides
        /// <summary>
        /// CanConvertFrom Method
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // Strings are accepted in addition to whatever the base converter supports.
            if (object.ReferenceEquals(sourceType, typeof(string)))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// CanConvertTo Method
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            // InstanceDescriptor is added so designer serialization can emit a constructor call;
            // conversion to string is left to the base check.
            if (object.ReferenceEquals(destinationType, typeof(InstanceDescriptor)))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// ConvertFrom Method
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string text = ((string)(value)).Trim();

                // Empty or all-whitespace text gives null rather than a rectangle.
                if (text.Length == 0)
                {
                    return null;
                }
                else
                {
                    // Parse 4 float values.
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }
                    // Only the first character of the list separator splits the text, so "1, 2, 3,
                    // 4" gives four items under a culture whose separator is a comma.
                    char sep = culture.TextInfo.ListSeparator[0];
                    char[] sep2 = { sep };
                    string[] items = text.Split(sep2);
                    float[] values = new float[items.Length];

                    // Note: ConvertFromString will raise exception if value cannot be converted.
                    TypeConverter floatConverter = TypeDescriptor.GetConverter(typeof(float));
                    for (int i = 0; i <= values.Length - 1; i++)
                    {
                        // Each item is parsed in the same culture; an item that is not a number
                        // throws here, before the count is checked.
                        values[i] = (float)(floatConverter.ConvertFromString(context, culture, items[i]));
                    }

                    // Create RectangleF.
                    if (values.Length == 4)
                    {
                        // Exactly four values are required; "1, 2, 3" gives three values and
                        // throws the ArgumentException below.
                        return new RectangleF(values[0], values[1], values[2], values[3]);
                    }
                    else
                    {
                        throw new ArgumentException("Parameter must be of format 'x, y, width, height'");
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// ConvertTo Method
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // A null destination is rejected before any conversion is attempted.
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (object.ReferenceEquals(destinationType, typeof(string)) && value is RectangleF)
            {
                // Create string representation.
                RectangleF rect = (RectangleF)(value);
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                // The separator is followed by a space, so X=1, Y=2, Width=30, Height=40 becomes
                // "1, 2, 30, 40" under a comma culture.
                string sep = culture.TextInfo.ListSeparator + " ";
                TypeConverter floatConverter = TypeDescriptor.GetConverter(typeof(float));
                string[] items = new string[4];
                int i = 0;
                items[i] = floatConverter.ConvertToString(context, culture, rect.X);
                i += 1;
                items[i] = floatConverter.ConvertToString(context, culture, rect.Y);
                i += 1;
                items[i] = floatConverter.ConvertToString(context, culture, rect.Width);
                i += 1;
                items[i] = floatConverter.ConvertToString(context, culture, rect.Height);
                i += 1;
                return string.Join(sep, items);
            }
            if (object.ReferenceEquals(destinationType, typeof(InstanceDescriptor)) && value is RectangleF)
            {
                RectangleF rect = (RectangleF)(value);

                System.Type[] ctorParams = { typeof(float), typeof(float), typeof(float), typeof(float) };
                // The four-float constructor is looked up by reflection; if it is not found, the
                // call falls through to the base conversion.
                ConstructorInfo ctor = typeof(RectangleF).GetConstructor(ctorParams);
                if (ctor != null)
                {
                    object[] ctorValues = { rect.X, rect.Y, rect.Width, rect.Height };
                    return new InstanceDescriptor(ctor, ctorValues);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// CreateInstance Method
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Each entry must be present and boxed as a float; a missing key or a value of another
            // type makes the cast throw.
            return new RectangleF((float)(propertyValues["X"]), (float)(propertyValues["Y"]), (float)(propertyValues["Width"]), (float)(propertyValues["Height"]));
        }

        /// <summary>
        /// GetCreateInstanceSupported Method
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true lets a property grid rebuild the rectangle through CreateInstance
            // after a sub-property is edited.
            return true;
        }

        /// <summary>
        /// GetProperties Method
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(RectangleF), attributes);
            string[] sortValues = { "X", "Y", "Width", "Height" };
            // Sorting fixes the display order to X, Y, Width, Height instead of the default order.
            return props.Sort(sortValues);
        }

        /// <summary>
        /// GetPropertiesSupported Method
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the rectangle expandable so its four sub-properties can be
            // edited.
            return true;
        }
        #endregion
    }
    #endregion
}

/*
 * Converts Pen objects to and from text of the form A;R;G;B;width. It can also turn a pen into an
 * InstanceDescriptor that rebuilds it from its color and width through the Pen(Color, float)
 * constructor. ConvertFrom splits a string on semicolons and parses exactly five parts, and
 * ConvertTo joins the four color channels and the width with the same separator in the same order.
 * CreateInstance builds a pen from A, R, G, B and Width entries of a property dictionary, while
 * GetProperties exposes no sub-properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Reflection;

namespace IxlaNex {

    public class PenConverter : TypeConverter {
        /// <summary>
        /// Strings are the only extra source type accepted; all others are left to the base
        /// converter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            if (ReferenceEquals(sourceType, typeof(string))) {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Adds InstanceDescriptor as a target so a pen can be written out as a constructor call;
        /// string targets come from the base converter.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            if (ReferenceEquals(destinationType, typeof(InstanceDescriptor))) {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            if (!( value is string )) {
                return base.ConvertFrom(context, culture, value);
            }
            string str = ((string )value).Trim();
            // Trimming first means a blank or whitespace-only string yields null instead of a pen.
            if (str.Length == 0) {
                return null;
            }
            if (culture == null) {
                culture = CultureInfo.CurrentCulture;
            }
            char ch = ';';
            char[] chArray = new char[] {
                                            ch};
            string[] aStr = str.Split(chArray);
            int num = aStr.Length;
            // Example: "255;0;0;255;2" gives five parts and an opaque blue pen of width 2. Any
            // other count, such as four parts with no width, throws ArgumentException.
            if (num == 5) {
                // int.Parse throws FormatException for a non-numeric part, and Color.FromArgb
                // throws if a channel lies outside 0 to 255.
                int alpha = int.Parse(aStr[0]);
                int red = int.Parse(aStr[1]);
                int green = int.Parse(aStr[2]);
                int blue = int.Parse(aStr[3]);
                float width = float.Parse(aStr[4]);
                return new Pen(Color.FromArgb(alpha, red, green, blue), width);
            }
            throw new ArgumentException("Parameter must be of format 'A;R;G;B;width'");
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            if (destinationType == null) {
                throw new ArgumentNullException("destinationType");
            }
            // Order of the parts written here is alpha, red, green, blue, width, the same order
            // ConvertFrom reads them back in.
            if (( ReferenceEquals(destinationType, typeof(string)) && value is Pen )) {
                Pen pen = (Pen)value;
                if (culture == null) {
                    culture = CultureInfo.CurrentCulture;
                }
                // Output joins with ';', matching the separator that ConvertFrom splits on.
                string separator = ";";
                TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color));
                TypeConverter converter2 = System.ComponentModel.TypeDescriptor.GetConverter(typeof(float));
                string[] aStr = new string[5];
                int num = 0;
                aStr[num] = converter.ConvertToString(context, culture, pen.Color.A);
                num++;
                aStr[num] = converter.ConvertToString(context, culture, pen.Color.R);
                num++;
                aStr[num] = converter.ConvertToString(context, culture, pen.Color.G);
                num++;
                aStr[num] = converter.ConvertToString(context, culture, pen.Color.B);
                num++;
                aStr[num] = converter2.ConvertToString(context, culture, pen.Width);
                num++;
                return string.Join(separator, aStr);
            }
            // Describes the pen as a call to the Pen(Color, float) constructor with its current
            // color and width. If that constructor cannot be found, the base converter handles the
            // request.
            if (( ReferenceEquals(destinationType, typeof(InstanceDescriptor)) && value is Pen )) {
                Pen pen = (Pen)value;
                Type[] types = new Type[] {
                                              typeof(Color),
                                              typeof(float)};
                ConstructorInfo info = typeof(Pen).GetConstructor(types);
                if (info != null) {
                    object[] objArray = new object[] {
                                                         pen.Color,
                                                         pen.Width};
                    return new InstanceDescriptor(info, objArray);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Expects boxed int values under A, R, G and B and a boxed float under Width; a missing
        /// key or a value of another type makes the unboxing cast throw.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues) {
            return new Pen(Color.FromArgb((int)propertyValues["A"], (int)propertyValues["R"], (int)propertyValues["G"], (int)propertyValues["B"]), (float)propertyValues["Width"]);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            return null;
        }

        /// <summary>
        /// With no sub-properties reported, a property grid cannot expand a pen into its parts and
        /// edits it only as a whole.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            return false;
        }
    }
}

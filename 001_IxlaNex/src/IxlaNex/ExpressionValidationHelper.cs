using System;
using System.Reflection;
using ExpressionLib;

namespace IxlaNex
{
	/// <summary>
	/// Checks a formula before it is bound to "variable.Property".
	/// </summary>
	public class ExpressionValidationHelper
	{
		public static void ValidateCompatiblePropertyType(Calculator calc, string key, string code)
		{
			// The key must contain a dot. Without one, idx is -1 and Substring(0, -1) throws.
			int idx = key.IndexOf('.');

			string propertyName = key.Substring(idx + 1);
			string varName = key.Substring(0, idx);
			
			// Testing if expression is blowing a fuse
			object testValue = calc.Compute(code, calc.Variable(varName));

			// Testing if expression produce a value compatible with the property type
			try
			{
				// Any conversion failure is reported as an ExpressionException that spans the
				// whole code.
				testValue = ConvertValue(calc, key, testValue);
			}
			catch
			{
				throw new ExpressionException("Incompatible with the property type.", 0, code.Length);
			}
			
			// Testing if the value can be applied to the variable.
			IVariable oldVar = calc[varName];
			// The formula's value is applied to a copy, so a failing setter leaves the real
			// variable unchanged.
			IVariable testCopy = oldVar.Copy();
			try
			{
				testCopy.GetType().InvokeMember(propertyName, 
					BindingFlags.SetProperty, 
					null,
					testCopy,
					new object[] { testValue });

			}
			catch
			{
				throw new ExpressionException("Incompatible with the property type.", 0, code.Length);
			}
			
		}

		public static void ValidateRecursive(Calculator calc, string key, string code)
		{
			if (calc.IsRecursive(key, code))
				throw new ExpressionException("Expression refers to it self directly or indirectly", 0, code.Length);
		}

		public static void Validate(Calculator calc, string key, string code)
		{
			// The recursion check runs first, because Compute below evaluates the expression.
			ValidateRecursive(calc, key, code);
			ValidateCompatiblePropertyType(calc, key, code);
		}

		/// <summary>
		/// Converting value for special cases. Throws exception upon incompatibility.
		/// </summary>
		/// <param name="key">Identifies a property in a variable of the calculator.</param>
		/// <param name="calcValue">Result of compuation of the code.</param>
		public static object ConvertValue(Calculator calc, string key, object calcValue)
		{
			int idx = key.IndexOf('.');
			string varName = key.Substring(0, idx);
			string propertyName = key.Substring(idx+1);

			IVariable var = calc.Variable(varName);
			PropertyInfo propInfo = var.GetType().GetProperty(propertyName);
			Type propType = propInfo.PropertyType;

			// A value whose type is already assignable is returned unchanged. Otherwise only
			// float, int, bool and string targets are converted.
			if ( propType.IsAssignableFrom(calcValue.GetType()) )
				return calcValue;

			if ( Object.ReferenceEquals(propType, typeof(System.Single)) )
				calcValue = Convert.ToSingle(calcValue);
			else if ( Object.ReferenceEquals(propType, typeof(System.Int32)) )
				calcValue = Convert.ToInt32(calcValue);
			else if ( Object.ReferenceEquals(propType, typeof(System.Boolean)) )
				calcValue = Convert.ToBoolean(calcValue);
			else if ( Object.ReferenceEquals(propType, typeof(System.String)) )
				calcValue = Convert.ToString(calcValue);
			else
				throw new Exception("Incompatible with property type");

			return calcValue;
		}

		/// <summary>
		/// Extracts variable from a normalized key. No error checking is performed, so just assume exception will be thrown from calculator.Variable method.
		/// </summary>
		public static IVariable GetVariable(Calculator calc, string key)
		{
			int idx = key.IndexOf('.');
			string varName = key.Substring(0, idx);
			IVariable var = calc.Variable(varName);
			return var;
		}

		/// <summary>
		/// Extracts the poperty name from a normalized key. No error checking is performed.
		/// </summary>
		public static string GetProperty(Calculator calc, string key)
		{
			// The variable name is split out but not used. Only the text after the first dot is
			// returned.
			int idx = key.IndexOf('.');
			string varName = key.Substring(0, idx);
			string propertyName = key.Substring(idx+1);
			return propertyName;
		}
	}
}

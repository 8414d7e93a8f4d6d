/*
 * Exercises the expression calculator end to end: most tests build a fresh Calculator with
 * NewCalculator, register named elements with AddNew, then evaluate text with Compute or store
 * per-property expressions with AddExpression. Stored expressions run either through an
 * OptimizeManager, which orders them by what they read, or directly through ComputeExpressions,
 * which collects failures in Exceptions keyed by property. Faulty text raises ExpressionException,
 * carrying a column and length into the source.
 */
using System;
using System.Drawing;
using ExpressionLib;
using Xunit;

namespace IxlaNex.Tests
{
	/// <summary>The expression language: parsing, operators, variables, expression passes and errors.</summary>
	public class ExpressionLibTests
	{
		/// <summary>
		/// Registers the function classes that the operators and named calls in these tests resolve
		/// to; Foo is not among them and fails to compute.
		/// </summary>
		private static Calculator NewCalculator()
		{
			Calculator calc = new Calculator();
			calc.Functions.AddSharedFunctions(new ISharedFunction[] {
				new AddFunction(), new SubtractFunction(), new MultiplyFunction(), new DivideFunction(),
				new ModFunction(), new EqualFunction(), new MoreFunction(), new AndFunction(), new NotFunction(),
				new AbsFunction(), new MaxFunction(), new BetweenFunction(), new RotateFunction() });
			return calc;
		}

		/// <summary>
		/// Names and registers a number element so expressions can reach it as name.Value; the
		/// returned instance lets a test set or read the value directly.
		/// </summary>
		private static NumberElement Number(Calculator calc, string name, float value)
		{
			NumberElement n = new NumberElement();
			n.Name = name;
			n.Value = value;
			calc.AddNew(n);
			return n;
		}

		[Fact]
		public void OperatorsFollowPrecedenceAndCallTheFunctionClasses()
		{
			Calculator calc = NewCalculator();
			// 1+2*3 gives 7, not 9, so multiplication binds tighter; 10-4-3 gives 3 and 8/2/2
			// gives 2, so operators of equal precedence group from the left.
			Assert.Equal(7.0, calc.Compute("1+2*3"));
			Assert.Equal(9.0, calc.Compute("(1 + 2) * 3"));
			Assert.Equal(3.0, calc.Compute("10-4-3"));
			Assert.Equal(2.0, calc.Compute("8/2/2"));
			// A minus right after an operator is read as a sign, so 2*-3 gives -6.
			Assert.Equal(-6.0, calc.Compute("2*-3"));
			Assert.Equal(3.0, calc.Compute("7 % 4"));
			// Numbers written in a comma culture, arguments split by ';'.
			Assert.Equal(2.5, calc.Compute("1,5+1"));
			Assert.Equal(5.0, calc.Compute("Max(2;Abs(-5))"));
			// Compute returns object, so Assert.Equal compares the boxed value including its type:
			// literal arithmetic comes back as double, while Between yields a float.
			Assert.Equal(15f, calc.Compute("Between(15;20;10)"));
			Assert.Equal(true, calc.Compute("3 > 2 && !(1 == 2)"));
			// Inside a quoted string, a doubled quote stands for one quote character.
			Assert.Equal("a\"b", calc.Compute("\"a\"\"b\""));
		}

		[Fact]
		public void VariablesAreReadWholeByPropertyAndRelative()
		{
			Calculator calc = NewCalculator();
			NumberElement a = Number(calc, "a", 3);
			Number(calc, "b", 4);
			PointElement p = new PointElement(1, 2);
			p.Name = "p";
			calc.AddNew(p);
			// A name followed by .Value reads that element's property: 3*4 gives 12.
			Assert.Equal(12.0, calc.Compute("a.Value*b.Value"));
			// A leading dot reads from the element passed as context, here a with value 3, giving
			// 4.
			Assert.Equal(4.0, calc.Compute(".Value+1", a));
			Assert.Equal(new PointF(2, 4), calc.Compute("Multiply(p.Pos;2)"));
			// A bare name yields the very element instance, not a value taken from it.
			Assert.Same(p, calc.Compute("p"));
			Assert.Equal(2f, calc.Compute("p.Pos.Y"));
		}

		[Fact]
		public void ExpressionsRunInTheOrderTheyReadEachOther()
		{
			Calculator calc = NewCalculator();
			NumberElement a = Number(calc, "a", 3);
			NumberElement b = Number(calc, "b", 0);
			NumberElement c = Number(calc, "c", 0);
			NumberElement t = Number(calc, "t", 0);
			// c's expression is added before the b expression it reads, yet results come out in
			// dependency order: b = 3*2 = 6, then c = 6+1 = 7.
			calc.AddExpression("c.Value", "b.Value+1");
			calc.AddExpression("b.Value", "a.Value*2");
			// Reading its own property relatively gives the value it had: a counter.
			calc.AddExpression("t.Value", ".Value+1");
			OptimizeManager optimizer = new OptimizeManager();
			optimizer.Calculator = calc;
			optimizer.ComputeAll();
			Assert.Equal(6f, b.Value);
			Assert.Equal(7f, c.Value);
			// After a changes to 5, Optimize and Compute rerun the chain, giving b = 10 and c =
			// 11; t, already 1 from ComputeAll, counts on to 2.
			a.Value = 5;
			calc.RunExpressions = true;
			optimizer.Optimize();
			optimizer.Compute();
			Assert.Equal(11f, c.Value);
			Assert.Equal(2f, t.Value);
			Assert.Equal(0, calc.Exceptions.Count);
			Assert.Equal("a.Value*2", calc.GetExpression("b.Value"));
			Assert.False(calc.IsExpressionFree("b.Value"));
		}

		[Fact]
		public void RecursionIsFoundThroughOtherExpressions()
		{
			Calculator calc = NewCalculator();
			Number(calc, "a", 1);
			Number(calc, "b", 1);
			calc.AddExpression("b.Value", "a.Value*2");
			// Storing b.Value+1 in a.Value would loop, because b's stored expression reads
			// a.Value.
			Assert.True(calc.IsRecursive("a.Value", "b.Value+1"));
			Assert.True(calc.IsRecursive("a.Value", "a.Value"));
			Assert.False(calc.IsRecursive("a.Value", ".Value+1"));
			// Assigning a.Value to b.Value replaces b's own expression, and a has none, so no
			// cycle forms.
			Assert.False(calc.IsRecursive("b.Value", "a.Value"));
		}

		[Fact]
		public void InvalidExpressionsReportTheFaultySpan()
		{
			Calculator calc = NewCalculator();
			NumberElement a = Number(calc, "a", 1);
			ExpressionException e = Assert.Throws<ExpressionException>(() => calc.Compute("Max(1;2"));
			// For a missing closing bracket, the column is the end of the text: 7 for "Max(1;2".
			Assert.Equal(7, e.Column);
			e = Assert.Throws<ExpressionException>(() => calc.Compute("1 + Foo(2)"));
			// Columns are zero-based: Foo starts at index 4, and the span covers all six
			// characters of "Foo(2)".
			Assert.Equal(4, e.Column);
			Assert.Equal(6, e.Length);
			e = Assert.Throws<ExpressionException>(() => calc.Compute("2 * zz.Value"));
			Assert.Contains("zz", e.Message);
			Assert.Equal(4, e.Column);
			// Two values with no operator between them are refused.
			Assert.Throws<ExpressionException>(() => calc.Compute("1 2"));
			Assert.Throws<ExpressionException>(() => calc.AddExpression("a.Value", "1 +"));
			// A rejected expression is not stored under its key.
			Assert.False(calc.ContainsExpression("a.Value"));

			// A failing expression is collected under its key; the others still run.
			NumberElement b = Number(calc, "b", 0);
			// This text passes AddExpression; the unknown property fails only when the expression
			// runs.
			calc.AddExpression("a.Value", "a.Value.Nope");
			calc.AddExpression("b.Value", "2");
			calc.ComputeExpressions(calc.GetExpressions());
			Assert.Equal(2f, b.Value);
			Assert.Equal(1, calc.Exceptions.Count);
			Assert.Equal("a.Value", calc.Exceptions[0].Key);
		}

		[Fact]
		public void RotateStaysNearThePreviousAngle()
		{
			// The new angle 3 is shifted by whole turns to land nearest the previous angle -3: 3 -
			// 2*PI is about -3.28, which is 0.28 away, whereas 3 itself is 6 away.
			Assert.Equal(3 - 2 * Math.PI, RotateFunction.Rotate(3f, -3f), 4);
			// Straight down from (0,0) to (0,1), a full turn on from 2*PI.
			Assert.Equal(Math.PI / 2 + 2 * Math.PI, RotateFunction.Rotate(new PointF(0, 1), new PointF(0, 0), 7f), 4);
			Calculator calc = NewCalculator();
			PointElement p1 = new PointElement(0, 0);
			p1.Name = "p1";
			calc.AddNew(p1);
			PointElement p2 = new PointElement(-1, 0);
			p2.Name = "p2";
			calc.AddNew(p2);
			// Pointing left is PI, or -PI: the one nearest the previous angle -3 is taken.
			Assert.Equal(-Math.PI, (float)calc.Compute("Rotate(p2.Pos;p1.Pos;-3)"), 4);
		}

		[Fact]
		public void PointCollectionWalksIndexRangesBackwards()
		{
			PointCollection pts = new PointCollection(new PointF[] { new PointF(0, 0), new PointF(1, 0), new PointF(2, 0), new PointF(3, 0) });
			// The arguments are the collection, a start index, an end index and a step; walking
			// from 2 down to 0 by -1 includes both ends and yields three points.
			PointCollection walked = (PointCollection)new PointCollectionFunction().Run(new object[] { pts, 2, 0, -1 });
			Assert.Equal(new PointF[] { new PointF(2, 0), new PointF(1, 0), new PointF(0, 0) }, walked.GetPoints());
		}

		[Fact]
		public void RenamedVariablesAreFoundUnderTheNewName()
		{
			Calculator calc = NewCalculator();
			int added = 0, removed = 0;
			calc.VariableAdded += delegate { added++; };
			calc.VariableRemoved += delegate { removed++; };
			NumberElement a = Number(calc, "a", 1);
			// The element is removed before renaming and added after, so it is filed under the new
			// name; the two AddNew calls and one RemoveChild give event counts of 2 and 1.
			calc.RemoveChild(a);
			a.Name = "renamed";
			calc.AddNew(a);
			Assert.Null(calc["a"]);
			Assert.Same(a, calc.Variable("renamed"));
			Assert.Equal(2, added);
			Assert.Equal(1, removed);
			// With renamed already taken, GenerateNewName appends 1 to reach a free name.
			Assert.Equal("renamed1", calc.GenerateNewName("renamed"));
			// A name that starts with a digit is refused.
			Assert.False(calc.IsValidName("1a"));
		}
	}
}

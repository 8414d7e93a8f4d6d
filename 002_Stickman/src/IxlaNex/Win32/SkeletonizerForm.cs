using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaNex;

namespace IxlaNex.Win32
{
	/// <summary>
	/// Asks for a skeleton to start a new figure with: a human of a given height, or a chain of
	/// a given number of segments. Manager.Generate adds its points, and the bones that keep
	/// them at their distances, to a document.
	/// </summary>
	public class SkeletonizerForm : OkCancelForm
	{
		/// <summary>
		/// Builds the chosen skeleton into a figure document.
		/// </summary>
		public class SkeletonManager
		{
			// The human at height 1: the points, then the bones as pairs of point indexes.
			private static readonly string[] HUMAN_NAMES = { "neck", "head", "hip", "leftElbow", "leftHand", "rightElbow", "rightHand", "leftKnee", "leftFoot", "rightKnee", "rightFoot" };
			private static readonly float[] HUMAN_POINTS = { 0, -0.8f, 0, -1, 0, -0.4f, -0.17f, -0.6f, -0.26f, -0.4f, 0.17f, -0.6f, 0.26f, -0.4f, -0.11f, -0.2f, -0.14f, 0, 0.11f, -0.2f, 0.14f, 0 };
			private static readonly int[] HUMAN_BONES = { 0, 1, 0, 2, 0, 3, 3, 4, 0, 5, 5, 6, 2, 7, 7, 8, 2, 9, 9, 10 };

			private bool m_human;
			private float m_size;
			private int m_segments;

			public SkeletonManager(bool human, float size, int segments)
			{
				m_human = human;
				m_size = size;
				m_segments = segments;
			}

			public void Generate(QuarinoDocument doc)
			{
				PointElement[] points;
				int[] bones;
				if (m_human)
				{
					points = new PointElement[HUMAN_NAMES.Length];
					for (int i = 0; i < points.Length; i++)
						points[i] = AddPoint(doc, HUMAN_NAMES[i], new PointF(HUMAN_POINTS[2 * i] * m_size, HUMAN_POINTS[2 * i + 1] * m_size));
					bones = HUMAN_BONES;
				}
				else
				{
					points = new PointElement[m_segments + 1];
					bones = new int[2 * m_segments];
					for (int i = 0; i <= m_segments; i++)
						points[i] = AddPoint(doc, "point", new PointF(i * m_size / m_segments, 0));
					for (int i = 0; i < m_segments; i++)
					{
						bones[2 * i] = i;
						bones[2 * i + 1] = i + 1;
					}
				}
				for (int i = 0; i < bones.Length; i += 2)
				{
					PointElement p1 = points[bones[i]];
					PointElement p2 = points[bones[i + 1]];
					BoneElement bone = new BoneElement();
					bone.Name = doc.Calculator.GenerateNewName("bone");
					bone.Distance = (float)Math.Sqrt((p2.Pos.X - p1.Pos.X) * (p2.Pos.X - p1.Pos.X) + (p2.Pos.Y - p1.Pos.Y) * (p2.Pos.Y - p1.Pos.Y));
					doc.Calculator.AddNew(bone);
					doc.Calculator.AddExpression(bone.Name + ".P1", p1.Name);
					doc.Calculator.AddExpression(bone.Name + ".P2", p2.Name);
				}
			}

			private static PointElement AddPoint(QuarinoDocument doc, string name, PointF pos)
			{
				PointElement point = new PointElement();
				point.Name = doc.Calculator.GenerateNewName(name);
				point.Pos = pos;
				doc.Calculator.AddNew(point);
				EmptyDrawOperation op = new EmptyDrawOperation();
				op.Tag = point;
				doc.DrawOrderManager.AddChild(op);
				return point;
			}
		}

		private RadioButton m_human = new RadioButton();
		private RadioButton m_chain = new RadioButton();
		private NumericUpDown m_size = Numeric(10, 10000, 200, 0);
		private NumericUpDown m_segments = Numeric(1, 100, 5, 0);

		public SkeletonizerForm()
		{
			Text = "New Skeletonizer";
			m_human.Text = "Human";
			m_human.Checked = true;
			m_chain.Text = "Chain";
			AddRow("Skeleton", m_human);
			AddRow("", m_chain);
			AddRow("Size", m_size);
			AddRow("Chain Segments", m_segments);
		}

		public SkeletonManager Manager
		{
			get { return new SkeletonManager(m_human.Checked, (float)m_size.Value, (int)m_segments.Value); }
		}
	}
}

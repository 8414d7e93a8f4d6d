using System.Collections;
using SvenLib;

namespace IxlaNex
{
	/// <summary>
	/// A bone tied to a point. Dragging the point in design mode gives the bone a new rest length;
	/// Distance keeps the length it had when the pattern was found, for undo.
	/// </summary>
	public class BonePattern
	{
		private BoneElement m_bone;
		private PointElement m_p1;
		private PointElement m_p2;
		private float m_distance;

		private BonePattern(BoneElement bone, PointElement p1, PointElement p2)
		{
			m_bone = bone;
			m_p1 = p1;
			m_p2 = p2;
			m_distance = bone.Distance;
		}

		public BoneElement Bone
		{
			get { return m_bone; }
		}

		public PointElement P1
		{
			get { return m_p1; }
		}

		public PointElement P2
		{
			get { return m_p2; }
		}

		public float Distance
		{
			get { return m_distance; }
		}

		/// <summary>
		/// The two points the bone's P1 and P2 expressions name, or null when either is missing.
		/// </summary>
		public static PointElement[] GetBoneControlPoints(BoneElement bone, QuarinoDocument doc)
		{
			PointElement p1 = doc.Calculator.Variable(doc.Calculator.GetExpression(bone.Name + ".P1") ?? "") as PointElement;
			PointElement p2 = doc.Calculator.Variable(doc.Calculator.GetExpression(bone.Name + ".P2") ?? "") as PointElement;
			if (p1 == null || p2 == null)
				return null;
			return new PointElement[] { p1, p2 };
		}

		/// <summary>
		/// The bones whose P1 or P2 expression names the point.
		/// </summary>
		public static BonePattern[] AnalyzeByControlPoint(PointElement point, QuarinoDocument doc)
		{
			ArrayList list = new ArrayList();
			foreach (IVariable var in doc.Calculator.GetVariables())
			{
				BoneElement bone = var as BoneElement;
				if (bone == null)
					continue;
				PointElement[] points = GetBoneControlPoints(bone, doc);
				if (points != null && (points[0] == point || points[1] == point))
					list.Add(new BonePattern(bone, points[0], points[1]));
			}
			return (BonePattern[])list.ToArray(typeof(BonePattern));
		}

		public void Update(QuarinoDocument doc)
		{
			m_bone.Distance = Vecmath.Length(Vecmath.Subtract(m_p2.Pos, m_p1.Pos));
		}
	}
}

/*
 * Finds the simulation manager's bones that have an end point among the control points, keeping
 * the bones' order; all three properties must be set before GetControlBones runs.
 */
namespace IxlaNex
{
	using System;
	using System.Collections;

	public class ControlBoneCollection
	{
		private ControlPointCollection m_controlPoints;
		private SimulationManager m_boneManager;
		private QuarinoDocument m_doc;

		public ControlBoneCollection() 
		{
		}

		public ControlPointCollection ControlPoints
		{
			get
			{
				return m_controlPoints;
			}
			set
			{
				m_controlPoints = value;
			}
		}

		public SimulationManager BoneManager
		{
			get
			{
				return m_boneManager;
			}
			set
			{
				m_boneManager = value;
			}
		}

		public QuarinoDocument Doc
		{
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;
			}
		}

		public BoneElement[] GetControlBones()
		{
			ArrayList array = new ArrayList();

			BoneElement[] bones = m_boneManager.GetBones();
			PointElement[] points = m_controlPoints.GetPoints();
			foreach(BoneElement bone in bones)
			{
				PointElement[] pts = BonePattern.GetBoneControlPoints(bone, m_doc);
				if(pts != null)
				{
					foreach(PointElement point in points)
					{
						// Casting to object makes this a reference check, so only the same point
						// instances match.
						if((object)pts[0] == (object)point || (object)pts[1] == (object)point)
						{
							array.Add(bone);
							// Stopping here adds a bone once even when both its end points are
							// control points.
							break;
						}
					}
				}
			}

			BoneElement[] finalBones = new BoneElement[array.Count];
			array.CopyTo(finalBones, 0);

			return finalBones;
		}
	}
}

/*
 * Models one directed edge leaving an intersection along a polygon: the polygon number, the vertex
 * indices it runs between, its outgoing direction, and how far along that edge the intersection
 * sits. EndPath walks a list of CrossPoint objects and lets each point's CloserCrossPoint decide
 * whether one of its paths beats the best found so far, carrying that best forward.
 */
using System;
using System.Collections;
using System.Drawing;
using SvenLib;

namespace CrossLib
{
	/// <summary>
	/// Summary description for CrossPath.
	/// </summary>
	public class CrossPath
	{
		public const int TIME_FULL=100000;
		public int Polygon;
		public float AngleOut;
		public int	Time;
		public int	IndexIn, IndexOut;

		public CrossPath EndPath(ArrayList crossPoints, ref int bestPathIndex, ref CrossPoint closestPoint)
		{
			CrossPath bestEndPath=null;
			int curBestIndex=-1;

			foreach(CrossPoint p in crossPoints)
			{
				curBestIndex=p.CloserCrossPoint(this, bestEndPath);
				if(curBestIndex!=-1)
				{
					bestEndPath=(CrossPath)p.Paths[curBestIndex];
					// The ref outputs are written only when some point improves the best, so
					// callers keep their initial values when nothing matches.
					bestPathIndex=curBestIndex;
					closestPoint=p;
				}
			}
			return bestEndPath;
		}

		public bool Searched=false;
		
		private	CrossPath()
		{
		}

		public CrossPath(PointF intersection, PointF outPoint, PointF inPoint, int polygon, int inIndex, int outIndex)
		{
			AngleOut=Vecmath.Angle((outPoint.X-intersection.X), (outPoint.Y-intersection.Y));
			// Time is the distance from the in-vertex to the intersection over the edge length,
			// scaled to TIME_FULL and rounded: an intersection a quarter of the way along gives
			// 25000, one on the in-vertex gives 0.
			Time=(int)Math.Round(Math.Sqrt(
				(double)(intersection.X-inPoint.X)*(double)(intersection.X-inPoint.X)+
				(double)(intersection.Y-inPoint.Y)*(double)(intersection.Y-inPoint.Y))*
				(double)TIME_FULL/Math.Sqrt(
				(double)(outPoint.X-inPoint.X)*(double)(outPoint.X-inPoint.X)+
				(double)(outPoint.Y-inPoint.Y)*(double)(outPoint.Y-inPoint.Y)));
			IndexIn = inIndex;
			IndexOut = outIndex;
			Polygon = polygon;
		}

		// Needed for the PathList class
		public override bool Equals(object obj)
		{
			CrossPath p2=(CrossPath)obj;
			if(Polygon==p2.Polygon &&
				IndexIn==p2.IndexIn && IndexOut==p2.IndexOut
				&& Time==p2.Time)		// to catch duplicate points at the intersection.
				return true;
			else
				return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode (); // Get Hash code just not to lose the override alert
		}
	}
}

/*
 * Holds the directed paths leaving one intersection point and answers routing questions about
 * them. CompletePaths gives each path a partner running the other way along its polygon. The
 * pickers then choose the next path by the angle it makes with the reversed incoming direction,
 * preferring another polygon on ties, and some skip paths whose Searched flag is set. The inside
 * and outside queries classify paths by the sector between a forward path and its straight
 * partner, so they expect CompletePaths to have run first.
 */
using System;
using System.Collections;
using System.Drawing;
using IxlaNex;
using SvenLib;

namespace CrossLib
{
	/// <summary>
	/// Summary description for CrossPoint.
	/// </summary>
	public class CrossPoint
	{
		/// <summary>
		/// Integer key for the tree lookup: the position times 1000, truncated toward zero, so
		/// 1.2349 becomes 1234 and points in the same thousandth cell share a key.
		/// </summary>
		public int X, Y;
		public PointF Pos;
		public ArrayList Paths= new ArrayList();

		public CrossPoint(PointF intersection)
		{
			Pos=intersection;
			X=(int)(intersection.X*1000);
			Y=(int)(intersection.Y*1000);
		}

		// Returns -1 if no new Path, else the index of closer path
		public int CloserCrossPoint(CrossPath path, CrossPath bestEndPath)
		{
			// Candidates are paths on the same polygon as path whose IndexOut-IndexIn differs from
			// path's, compared against a running best that may come from an earlier point; the
			// parameter changes only locally, so the returned index refers to this point's Paths.
			int count=Paths.Count;
			CrossPath p;
			int bestEndPathIndex=-1;
			for(int i=0; i<count; i++)
			{
				p=(CrossPath)Paths[i];
				if(path.Polygon==p.Polygon &&
					path.IndexOut-path.IndexIn!=p.IndexOut-p.IndexIn)
				{
					// With no best yet, the first qualifying candidate wins outright.
					if(bestEndPath==null)
					{
						bestEndPath=p;
						bestEndPathIndex=i;
					}
					else
					{
						// Same edge as the current best: when path is that edge reversed, its
						// position maps to TIME_FULL-path.Time on the candidate's scale,
						// candidates below that mark beat those at or above it, and within either
						// group the larger Time wins.
						if(bestEndPath.IndexIn==p.IndexIn && bestEndPath.IndexOut==p.IndexOut)
						{
							if(path.IndexIn==p.IndexOut && path.IndexOut==p.IndexIn)
							{
								// Example: path.Time 30000 gives a mark of 70000, so a candidate
								// at 60000 replaces a best at 80000, but a candidate at 80000
								// never replaces a best at 60000.
								int time=CrossPath.TIME_FULL-path.Time;
								if(p.Time<time && bestEndPath.Time>=time)
								{
									bestEndPath=p;
									bestEndPathIndex=i;
								}
								else if(p.Time<time && bestEndPath.Time<time)
								{
									if(p.Time>bestEndPath.Time)
									{
										bestEndPath=p;
										bestEndPathIndex=i;
									}
								}
								else if(p.Time>=time && bestEndPath.Time>=time)
								{
									if(p.Time>bestEndPath.Time)
									{
										bestEndPath=p;
										bestEndPathIndex=i;
									}
								}
							}
							else
							{
								// Not the reverse edge, so the larger Time simply wins.
								if(p.Time>bestEndPath.Time)
								{
									bestEndPath=p;
									bestEndPathIndex=i;
								}
							}
						} 
						else if(path.IndexOut-path.IndexIn>0) 
						{ // CW
							if(p.IndexOut==path.IndexIn && p.IndexIn==path.IndexOut)
							{
								int time=CrossPath.TIME_FULL-path.Time;
								if(p.Time<time)
								{
									bestEndPath=p;
									bestEndPathIndex=i;
								}
							}
							else if(bestEndPath.IndexOut==path.IndexIn && bestEndPath.IndexIn==path.IndexOut)
							{
								int time=CrossPath.TIME_FULL-path.Time;
								if(bestEndPath.Time>=time)
								{
									bestEndPath=p;
									bestEndPathIndex=i;
								}
							}
							else if(p.IndexOut>=path.IndexOut && bestEndPath.IndexOut<path.IndexOut)
							{
								bestEndPath=p;
								bestEndPathIndex=i;
							}
							else if(p.IndexOut>=path.IndexOut && bestEndPath.IndexOut>=path.IndexOut && p.IndexOut<bestEndPath.IndexOut)
							{
								bestEndPath=p;
								bestEndPathIndex=i;
							}
							else if(p.IndexOut<path.IndexOut && bestEndPath.IndexOut<path.IndexOut && p.IndexOut<bestEndPath.IndexOut)
							{
								bestEndPath=p;
								bestEndPathIndex=i;
							}
						}
						else 
						{ // CCW
							if(p.IndexOut==path.IndexIn && p.IndexIn==path.IndexOut)
							{
								int time=CrossPath.TIME_FULL-path.Time;
								if(p.Time<time)
								{
									bestEndPath=p;
									bestEndPathIndex=i;
								}
							}
							else if(bestEndPath.IndexOut==path.IndexIn && bestEndPath.IndexIn==path.IndexOut)
							{
								int time=CrossPath.TIME_FULL-path.Time;
								if(bestEndPath.Time>=time)
								{
									bestEndPath=p;
									bestEndPathIndex=i;
								}
							}
							else if(p.IndexOut<=path.IndexOut && bestEndPath.IndexOut>path.IndexOut)
							{
								bestEndPath=p;
								bestEndPathIndex=i;
							}
							else if(p.IndexOut<=path.IndexOut && bestEndPath.IndexOut<=path.IndexOut && p.IndexOut>bestEndPath.IndexOut)
							{
								bestEndPath=p;
								bestEndPathIndex=i;
							}
							else if(p.IndexOut>path.IndexOut && bestEndPath.IndexOut>path.IndexOut && p.IndexOut>bestEndPath.IndexOut)
							{
								bestEndPath=p;
								bestEndPathIndex=i;
							}
						}
					}
				}
			}
			return bestEndPathIndex;
		}

		public bool ContainsDifferentPolygons()
		{
			if(Paths.Count==0)
				return false;

			int polygon=((CrossPath)Paths[0]).Polygon;
			for(int i=1; i<Paths.Count; i++)
				if(((CrossPath)Paths[i]).Polygon!=polygon)
					return true;

			return false;
		}

		/// <summary>
		/// The partner is another path on the same polygon starting from the same vertex modulo
		/// pointCount, so indices 0 and pointCount match, or the exact reverse of the in-path; the
		/// first match in list order is returned, null when none exists.
		/// </summary>
		public CrossPath GetStraightPath(int inPath, int pointCount)
		{
			CrossPath path=(CrossPath)Paths[inPath];
			int count=Paths.Count;
			CrossPath p;
			for(int i=0; i<count; i++)
			{
				if(i!=inPath)
				{
					p=(CrossPath)Paths[i];
					if(p.Polygon==path.Polygon)
					{
						if(p.IndexIn%pointCount==path.IndexIn%pointCount
							|| (p.IndexIn==path.IndexOut && p.IndexOut==path.IndexIn))
							return p;
					}
				}
			}

			return null;
		}

		public void CompletePaths(CrossGraph graph)
		{
			// count is read once, so partners appended inside this loop are not themselves
			// visited.
			int count=Paths.Count;
			for(int i=0; i<count; i++)
			{
				CrossPath path=(CrossPath)Paths[i];
				int pointCount=graph.PointCount(path.Polygon);
				if(GetStraightPath(i, pointCount)==null)
				{
					int dif = path.IndexIn-path.IndexOut;
					int index1 = path.IndexIn;
					int index2 = -1;
					PointCollection pc = graph.Points(path.Polygon);
					PointF pos = pc[index1 % pointCount];
					// If this point sits on the in-vertex, the new path starts there and moves by
					// IndexIn-IndexOut, the opposite way, with 0 and pointCount swapped to keep
					// the index in range. Example: pointCount 5, IndexIn 0, IndexOut 1 gives
					// index1 5, index2 4, and Time 0.
					if(Pos.X == pos.X && Pos.Y == pos.Y)
					{
						if(index1==0)
							index1=pointCount;
						else if(index1==pointCount)
							index1=0;
						index2=index1+dif;
					}
					else
					{
						// Otherwise the partner is the same edge reversed, measured from the
						// IndexOut vertex.
						index1=path.IndexOut;
						index2=path.IndexIn;
						pos = pc[index1%pointCount];
					}
					PointF pos2=pc[index2  % pointCount];
					CrossPath newPath=new CrossPath(Pos, pos2, pos, path.Polygon, index1, index2);
					Paths.Add(newPath);
				}
			}
		}

		/// <summary>
		/// Returns the path with the largest angle to the reversed incoming direction, ties going
		/// to another polygon; the point must hold at least one path besides inPath.
		/// </summary>
		public CrossPath GetRightMostPath(int inPath)
		{
			float mostAng=float.MinValue;
			int selectedPath=-1;
			float curAng;

			CrossPath inP=(CrossPath)Paths[inPath];

			// Adding or subtracting π toward zero reverses the direction within one turn: 2.0
			// becomes about -1.14 and -2.0 about 1.14.
			float angle;
			// A enter path must be opposed to other paths
			if(inP.AngleOut<0)
				angle=(float)(inP.AngleOut+Math.PI);
			else
				angle=(float)(inP.AngleOut-Math.PI);

			int count=Paths.Count;
			CrossPath cur;
			for(int i=0; i<count; i++)
			{
				if(i!=inPath)
				{
					cur=(CrossPath)Paths[i];
					curAng=Vecmath.AngleBetween(cur.AngleOut, angle);
					
					// fix precision
					if(Math.Abs(curAng+Math.PI)<0.000001)
						curAng=(float)Math.PI;

					// If they are the same Angle just go in the Candidate Path in another Polygon
					if(Math.Abs(curAng-Math.PI)<0.000001 && selectedPath!=-1)
					{
						CrossPath cur2=(CrossPath)Paths[selectedPath];
						if(cur2.Polygon!=inP.Polygon)
							continue;
					}
					else if(Math.Abs(mostAng-Math.PI)<0.000001)
					{
						CrossPath cur2=(CrossPath)Paths[selectedPath];
						if(cur2.Polygon!=inP.Polygon)
							mostAng=float.MinValue;
					}

					// By here a candidate at π has been skipped when the current choice lies on
					// another polygon than the in-path, and a current choice at π on another
					// polygon has been cleared by resetting mostAng, so this candidate replaces
					// it.
					if(curAng>mostAng)
					{
						selectedPath=i;
						mostAng=curAng;
					}
					else if(curAng==mostAng && cur.Polygon!=inP.Polygon)
					{
						selectedPath=i;
						mostAng=curAng;
					}
				}
			}

			return (CrossPath)Paths[selectedPath];
		}

		/// <summary>
		/// Mirror of GetRightMostPath: the smallest angle wins, and -π takes the role π has there,
		/// with the same polygon-based skip and reset.
		/// </summary>
		public CrossPath GetLeftMostPath(int inPath)
		{
			float mostAng=float.MaxValue;
			int selectedPath=-1;
			float curAng;

			CrossPath inP=(CrossPath)Paths[inPath];

			float angle;
			// A enter path must be opposed to other paths
			if(inP.AngleOut<0)
				angle=(float)(inP.AngleOut+Math.PI);
			else
				angle=(float)(inP.AngleOut-Math.PI);

			int count=Paths.Count;
			CrossPath cur;
			for(int i=0; i<count; i++)
			{
				if(i!=inPath)
				{
					cur=(CrossPath)Paths[i];
					curAng=Vecmath.AngleBetween(cur.AngleOut, angle);

					// fix precision
					if(Math.Abs(curAng-Math.PI)<0.000001)
						curAng=(float)-Math.PI;
					if(Math.Abs(curAng+Math.PI)<0.000001 && selectedPath!=-1)
					{	
						CrossPath cur2=(CrossPath)Paths[selectedPath];
						if(cur2.Polygon!=inP.Polygon)
							continue;
					}
					else if(Math.Abs(mostAng+Math.PI)<0.000001)
					{
						CrossPath cur2=(CrossPath)Paths[selectedPath];
						if(cur2.Polygon!=inP.Polygon)
							mostAng=float.MaxValue;
					}

					if(curAng<mostAng)
					{
						selectedPath=i;
						mostAng=curAng;
					}
					else if(curAng==mostAng && cur.Polygon!=inP.Polygon)
					{
						selectedPath=i;
						mostAng=curAng;
					}
				}
			}

			return (CrossPath)Paths[selectedPath];
		}

		/// <summary>
		/// Like GetRightMostPath, but ignores Searched paths and paths at π unless the point holds
		/// at most two paths, and returns null when nothing qualifies.
		/// </summary>
		public CrossPath GetRightMostPathIntersect(int inPath)
		{
			float mostAng=float.MinValue;
			int selectedPath=-1;
			float curAng;

			CrossPath inP=(CrossPath)Paths[inPath];

			float angle;
			// A enter path must be opposed to other paths
			if(inP.AngleOut<0)
				angle=(float)(inP.AngleOut+Math.PI);
			else
				angle=(float)(inP.AngleOut-Math.PI);

			int count=Paths.Count;
			CrossPath cur;
			for(int i=0; i<count; i++)
			{
				if(i!=inPath)
				{
					cur=(CrossPath)Paths[i];
					curAng=Vecmath.AngleBetween(cur.AngleOut, angle);

					// fix precision
					if(Math.Abs(curAng+Math.PI)<0.000001)
						curAng=(float)Math.PI;

					if((!cur.Searched && !(Math.Abs(curAng-Math.PI)<0.000001)) || count<=2)
					{
						if(curAng>mostAng)
						{
							selectedPath=i;
							mostAng=curAng;
						}
						else if(curAng==mostAng && cur.Polygon!=inP.Polygon && !cur.Searched)
						{
							selectedPath=i;
							mostAng=curAng;
						}
					}
				}
			}
			
			if(selectedPath==-1)
				return null;
			else 
				return (CrossPath)Paths[selectedPath];
		}


		/// <summary>
		/// Like GetLeftMostPath over paths not yet Searched, but a candidate at -π is kept aside
		/// and returned only when no other unsearched path exists; with several, the last in list
		/// order is kept, and null is returned when there are none.
		/// </summary>
		public CrossPath GetLeftMostPathUnion(CrossGraph graph, int inPath)
		{
			float mostAng=float.MaxValue;
			int selectedPath=-1;
			float curAng;

			CrossPath inP=(CrossPath)Paths[inPath];
			float angle;
			// A enter path must be opposed to other paths
			if(inP.AngleOut<0)
				angle=(float)(inP.AngleOut+Math.PI);
			else
				angle=(float)(inP.AngleOut-Math.PI);

			int count=Paths.Count;
			CrossPath cur, special=null;
			for(int i=0; i<count; i++)
			{
				if(i!=inPath)
				{
					cur=(CrossPath)Paths[i];
					curAng=Vecmath.AngleBetween(cur.AngleOut, angle);

					// fix precision
					if(Math.Abs(curAng-Math.PI)<0.000001)
						curAng=(float)-Math.PI;

					if(!cur.Searched)
					{
						if(Math.Abs(curAng+Math.PI)<0.000001)
						{
							special=cur;
							continue;
						}
						else if(curAng<mostAng)
						{
							selectedPath=i;
							mostAng=curAng;
						}
						else if(curAng==mostAng && cur.Polygon!=inP.Polygon && !cur.Searched)
						{
							selectedPath=i;
							mostAng=curAng;
						}
					}
				}
			}

			if(selectedPath==-1 && special!=null)
				return (CrossPath)special;

			if(selectedPath==-1)
				return null;
			else
				return (CrossPath)Paths[selectedPath];
		}

		/// <summary>
		/// Keeps forward paths (IndexOut &gt; IndexIn) of the given polygon whose neighbours both
		/// belong to other polygons, the right one running backward and the left one forward, with
		/// neither neighbour at a zero angle to the path.
		/// </summary>
		public CrossPath[] GetOutsidePaths(int polygon)
		{
			ArrayList list=new ArrayList();

			int count=Paths.Count;
			CrossPath cur, mostLeft, mostRight;
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.Polygon==polygon && cur.IndexOut-cur.IndexIn>0) /* CW */
				{
					mostLeft=GetLeftMostPath(i);
					mostRight=GetRightMostPath(i);
					if(mostLeft.Polygon!=polygon 
						&& mostRight.Polygon!=polygon
						&& mostRight.IndexOut-mostRight.IndexIn<0 /* CCW */
						&& mostLeft.IndexOut-mostLeft.IndexIn>0 /* CW */)
					{
						float angleR=Vecmath.AngleBetween(mostLeft.AngleOut, cur.AngleOut);
						float angleL=Vecmath.AngleBetween(mostRight.AngleOut, cur.AngleOut);
						if(angleR!=0 && angleL!=0)
							list.Add(cur);
					}
				}
			}

			CrossPath[] paths=new CrossPath[list.Count];
			list.CopyTo(paths, 0);
			return paths;
		}

		/// <summary>
		/// Checks every path at this point: both neighbours must share one polygon and run in the
		/// pattern matching the path's own direction (backward path: right backward, left forward;
		/// forward path: the reverse), at non-zero angles.
		/// </summary>
		public CrossPath[] GetSelfIntersectOutsidePaths(int polygon)
		{
			ArrayList list=new ArrayList();

			int count=Paths.Count;
			CrossPath cur, mostLeft, mostRight;
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.IndexOut-cur.IndexIn<0)
				{
					mostLeft=GetLeftMostPath(i);
					mostRight=GetRightMostPath(i);
					if(mostLeft.Polygon==mostRight.Polygon &&
						mostRight.IndexOut-mostRight.IndexIn<0 /* CCW */
						&& mostLeft.IndexOut-mostLeft.IndexIn>0 /* CW */)
					{
						float angleR=Vecmath.AngleBetween(mostLeft.AngleOut, cur.AngleOut);
						float angleL=Vecmath.AngleBetween(mostRight.AngleOut, cur.AngleOut);
						if(angleR!=0 && angleL!=0)
							list.Add(cur);
					}
				}
				else
				{
					mostLeft=GetLeftMostPath(i);
					mostRight=GetRightMostPath(i);
					if(mostLeft.Polygon==mostRight.Polygon &&
						mostRight.IndexOut-mostRight.IndexIn>0 /* CW */
						&& mostLeft.IndexOut-mostLeft.IndexIn<0 /* CCW */)
					{
						float angleR=Vecmath.AngleBetween(mostLeft.AngleOut, cur.AngleOut);
						float angleL=Vecmath.AngleBetween(mostRight.AngleOut, cur.AngleOut);
						if(angleR!=0 && angleL!=0)
							list.Add(cur);
					}
				}
			}

			CrossPath[] paths=new CrossPath[list.Count];
			list.CopyTo(paths, 0);
			return paths;
		}

		/// <summary>
		/// Counterpart of GetOutsidePaths with the neighbour directions swapped and no zero-angle
		/// check.
		/// </summary>
		public CrossPath[] GetInsidePaths(int polygon)
		{
			ArrayList list=new ArrayList();

			int count=Paths.Count;
			CrossPath cur, mostLeft, mostRight;
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.Polygon==polygon && cur.IndexOut-cur.IndexIn>0)
				{
					mostLeft=GetLeftMostPath(i);
					mostRight=GetRightMostPath(i);
					if(mostLeft.Polygon!=polygon 
						&& mostRight.Polygon!=polygon
						&& mostRight.IndexOut-mostRight.IndexIn>0 /* CW */
						&& mostLeft.IndexOut-mostLeft.IndexIn<0 /* CCW */)
						list.Add(cur);
				}
			}

			CrossPath[] paths=new CrossPath[list.Count];
			list.CopyTo(paths, 0);
			return paths;
		}

		// Para Teste
		public bool[] IsSelfToggleInside(CrossGraph graph)
		{
			// For each forward path that has a partner, each other path whose angle lies strictly
			// between the partner and the path has its flag toggled, and the new flag is copied to
			// that path's own partner.
			ArrayList list=new ArrayList();

			int count=Paths.Count;
			CrossPath cur, curCmp;
			bool[] inside=new bool[count];
			
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.IndexOut-cur.IndexIn>0)
				{
					CrossPath straight=GetStraightPath(i, graph.PointCount(cur.Polygon));
					if(straight!=null)	
					{
						for(int j=0; j<count; j++)
						{
							curCmp=(CrossPath)Paths[j];
							if(curCmp!=cur && curCmp!=straight)
							{
								float alphaCur=Vecmath.AngleBetween(cur.AngleOut, straight.AngleOut);
								float alphaCmp=Vecmath.AngleBetween(curCmp.AngleOut, straight.AngleOut);
								// Positive angles drop by one full turn so both are measured the
								// same way from the partner; a candidate is then inside when
								// non-positive and greater than the path's angle. Example: path
								// -2.0, candidate -1.0 is inside, candidate -3.0 is not.
								if(alphaCur>0) alphaCur-=(float)(Math.PI*2);
								if(alphaCmp>0) alphaCmp-=(float)(Math.PI*2);

								if(alphaCmp<=0f && alphaCmp>alphaCur)
								{
									inside[j]=!inside[j];
									CrossPath straightInside=GetStraightPath(j, graph.PointCount(cur.Polygon));
									if(straightInside!=null)
										inside[Paths.IndexOf(straightInside)]=inside[j];
								}
							}
						}
					}
				}
			}
			return inside;
		}

		/// <summary>
		/// Marks instead of toggling, and every forward path's partner is used directly, so
		/// CompletePaths must have given each one a partner.
		/// </summary>
		public bool[] IsSelfInsidePaths(CrossGraph graph)
		{
			ArrayList list=new ArrayList();

			int count=Paths.Count;
			CrossPath cur, curCmp;
			bool[] inside=new bool[count];
			
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.IndexOut-cur.IndexIn>0)
				{
					CrossPath straight=GetStraightPath(i, graph.PointCount(cur.Polygon));
					for(int j=0; j<count; j++)
					{
						curCmp=(CrossPath)Paths[j];
						if(curCmp!=cur && curCmp!=straight)
						{
							float alphaCur=Vecmath.AngleBetween(cur.AngleOut, straight.AngleOut);
							float alphaCmp=Vecmath.AngleBetween(curCmp.AngleOut, straight.AngleOut);
							if(alphaCur>0) alphaCur-=(float)(Math.PI*2);
							if(alphaCmp>0) alphaCmp-=(float)(Math.PI*2);

							if(alphaCmp<=0f && alphaCmp>alphaCur)
							{
								inside[j]=true;
							}
						}
					}
				}
			}
		
			// Remove Ops
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.IndexOut-cur.IndexIn>0)
				{
					CrossPath straight=GetStraightPath(i, graph.PointCount(cur.Polygon));
					// if it's crossing other area, don't touch any Path
					if(!inside[i] && !inside[Paths.IndexOf(straight)])
					{
						for(int j=0; j<count; j++)
						{
							curCmp=(CrossPath)Paths[j];
							if(curCmp!=cur && curCmp!=straight)
							{
								float alphaCur=Vecmath.AngleBetween(cur.AngleOut, straight.AngleOut);
								float alphaCmp=Vecmath.AngleBetween(curCmp.AngleOut, straight.AngleOut);
								if(alphaCur>0) alphaCur-=(float)(Math.PI*2);
								if(alphaCmp>0) alphaCmp-=(float)(Math.PI*2);

								if(alphaCmp<=0f && alphaCmp>=alphaCur)
								{
									inside[j]=true;
								}
							}
						}
					}
				}
			}
			
			return inside;
		}

		/// <summary>
		/// Parity test against other polygons: each forward path toggles the flag of every forward
		/// path of another polygon inside its sector. The second pass marks still-unflagged
		/// candidates inside or on the edge of the sector of unflagged pairs; flags are read live,
		/// so a mark made early excludes that path later in the loop.
		/// </summary>
		public bool[] IsInsidePaths(CrossGraph graph)
		{
			ArrayList list=new ArrayList();

			int count=Paths.Count;
			CrossPath cur, curCmp;
			bool[] inside=new bool[count];
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.IndexOut-cur.IndexIn>0)
				{
					CrossPath straight=GetStraightPath(i, graph.PointCount(cur.Polygon));
					for(int j=0; j<count; j++)
					{
						curCmp=(CrossPath)Paths[j];
						if(curCmp.Polygon!=cur.Polygon && curCmp.IndexOut-curCmp.IndexIn>0)
						{
							float alphaCur=Vecmath.AngleBetween(cur.AngleOut, straight.AngleOut);
							float alphaCmp=Vecmath.AngleBetween(curCmp.AngleOut, straight.AngleOut);
							if(alphaCur>0) alphaCur-=(float)(Math.PI*2);
							if(alphaCmp>0) alphaCmp-=(float)(Math.PI*2);

							if(alphaCmp<=0f && alphaCmp>alphaCur)
							{
								inside[j]=!inside[j];
							}
						}
					}
				}
			}
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.IndexOut-cur.IndexIn>0)
				{
					CrossPath straight=GetStraightPath(i, graph.PointCount(cur.Polygon));
					// if it's crossing other area, don't touch any Path
					if(!inside[i] && !inside[Paths.IndexOf(straight)])
					{
						for(int j=0; j<count; j++)
						{
							curCmp=(CrossPath)Paths[j];
							if(!inside[j] && curCmp.Polygon!=cur.Polygon && curCmp.IndexOut-curCmp.IndexIn>0)
							{
								float alphaCur=Vecmath.AngleBetween(cur.AngleOut, straight.AngleOut);
								float alphaCmp=Vecmath.AngleBetween(curCmp.AngleOut, straight.AngleOut);
								if(alphaCur>0) alphaCur-=(float)(Math.PI*2);
								if(alphaCmp>0) alphaCmp-=(float)(Math.PI*2);

								if(alphaCmp<=0f && alphaCmp>=alphaCur)
								{
									inside[j]=!inside[j];
								}
							}
						}
					}
				}
			}
			return inside;
		}

		/// <summary>
		/// Runs the same two passes as IsInsidePaths and returns the marked paths in list order
		/// instead of the flags.
		/// </summary>
		public CrossPath[] GetInsidePaths(CrossGraph graph)
		{
			ArrayList list=new ArrayList();

			int count=Paths.Count;
			CrossPath cur, curCmp;
			bool[] inside=new bool[count];
			
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.IndexOut-cur.IndexIn>0)
				{
					CrossPath straight=GetStraightPath(i, graph.PointCount(cur.Polygon));
					for(int j=0; j<count; j++)
					{
						curCmp=(CrossPath)Paths[j];
						if(curCmp.Polygon!=cur.Polygon && curCmp.IndexOut-curCmp.IndexIn>0)
						{
							float alphaCur=Vecmath.AngleBetween(cur.AngleOut, straight.AngleOut);
							float alphaCmp=Vecmath.AngleBetween(curCmp.AngleOut, straight.AngleOut);
							if(alphaCur>0) alphaCur-=(float)(Math.PI*2);
							if(alphaCmp>0) alphaCmp-=(float)(Math.PI*2);

							if(alphaCmp<=0f && alphaCmp>alphaCur)
							{
								inside[j]=!inside[j];
							}
						}
					}
				}
			}
			
			for(int i=0; i<count; i++)
			{
				cur=(CrossPath)Paths[i];
				if(cur.IndexOut-cur.IndexIn>0)
				{
					CrossPath straight=GetStraightPath(i, graph.PointCount(cur.Polygon));
					// if it's crossing other area, don't touch any Path
					if(!inside[i] && !inside[Paths.IndexOf(straight)])
					{
						for(int j=0; j<count; j++)
						{
							curCmp=(CrossPath)Paths[j];
							if(!inside[j] && curCmp.Polygon!=cur.Polygon && curCmp.IndexOut-curCmp.IndexIn>0)
							{
								float alphaCur=Vecmath.AngleBetween(cur.AngleOut, straight.AngleOut);
								float alphaCmp=Vecmath.AngleBetween(curCmp.AngleOut, straight.AngleOut);
								if(alphaCur>0) alphaCur-=(float)(Math.PI*2);
								if(alphaCmp>0) alphaCmp-=(float)(Math.PI*2);

								if(alphaCmp<=0f && alphaCmp>=alphaCur)
								{
									inside[j]=!inside[j];
								}
							}
						}
					}
				}
			}

			for(int i=0; i<count; i++)
				if(inside[i])
					list.Add(Paths[i]);


			CrossPath[] paths=new CrossPath[list.Count];
			list.CopyTo(paths, 0);
			return paths;
		}
	}
}

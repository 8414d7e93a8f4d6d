/*
 * Splits a 32-bit ARGB bitmap into regions of similar color and renders them as a posterized
 * image, a background-removed image or a border map. SuperGroup walks the interior pixels row by
 * row and compares each with its already-visited neighbors inside a mask window. It grows, creates
 * or merges PixelGroup2 regions kept in an ArrayList, and each region's position in that list is
 * its group id. A sliding GroupBuffer window and a color-sum cache remember recent neighbors' ids,
 * so most lookups avoid a scan of all groups. Each public method runs SuperGroup with its own
 * merge tolerance and then hands the list to Paint, Paint2, RemoveBackground or GroupBorder2.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Runtime.CompilerServices;

namespace ImageLib
{
	public partial class ImageEffects
	{
		#region Inner Classes / Structures

		/// <summary>
		/// Orders groups by ascending Count, so after Sort the largest groups come last and paint
		/// over smaller ones where they meet. If either argument is null, the pair compares equal.
		/// </summary>
		private class SortPixelGroup2SmallestLast : IComparer
		{
			public int Compare(object x, object y) 
			{
				ImageEffects.PixelGroup2 g1 = (ImageEffects.PixelGroup2)x;
				ImageEffects.PixelGroup2 g2 = (ImageEffects.PixelGroup2)y;

				if (g1 != null && g2 != null)
				{
					return g1.Count.CompareTo(g2.Count);
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Cache that maps a color's channel sum (0 to 765, hence 766 slots) to a group id recorded
		/// for that sum, with -1 for an empty slot. Different colors with the same sum share a
		/// slot: (10,20,30) and (30,20,10) both use slot 60. SuperGroup therefore treats a hit only
		/// as a candidate and confirms it against the group's mask.
		/// </summary>
		private class ColorPixelGroupBuffer
		{
			public int[] S = new int[766];


			public ColorPixelGroupBuffer()
			{
				for (int i = 0; i < 766; i++)
				{
					S[i] = -1;
				}
			}

			/// <summary>
			/// Points every slot that holds oldGroupIndex at newGroupIndex, which is needed once a
			/// group has been merged away.
			/// </summary>
			public void Replace(int oldGroupIndex, int newGroupIndex)
			{
				for (int i = 0; i < 766; i++)
				{
					if (S[i] == oldGroupIndex)
					{
						S[i] = newGroupIndex;
					}
				}
			}

			public void SetGroupIndex(byte r, byte g, byte b, int groupIndex)
			{
				S[r+g+b] = groupIndex;
			}

			public int GroupIndex(byte r, byte g, byte b)
			{
				return S[r+g+b];
			}
		}

		private partial class GroupBuffer
		{
			/// <summary>
			/// Window of group ids around the current pixel, w columns wide but holding only the
			/// upper (maskSize+1)/2 rows. SuperGroup compares a pixel only with rows above it and
			/// with pixels to its left in its own row. UNKNOWN means an entry has not been resolved
			/// yet. NOTHING means it was looked up and no group covers that pixel.
			/// </summary>
			public const int UNKNOWN = -1;
			public const int NOTHING = -2;

			public int[,] mask = null;
			public int w = 0;
			public int h = 0;


			public GroupBuffer(int maskSize)
			{
				w = maskSize;
				// For maskSize 5 the window is 5 wide and 3 high. Row 2 is the current pixel's
				// row, and cell [2,2] is the current pixel.
				h = (maskSize+1) / 2;

				mask = new int[w,h];
				Clear();
			}

			public void Clear()
			{
				for (int x = 0; x < w; x++)
				{
					for (int y = 0; y < h; y++)
					{
						mask[x,y] = UNKNOWN;
					}
				}
			}

			/// <summary>
			/// Moves every column one step left and clears the rightmost column to UNKNOWN,
			/// matching a move of the window one pixel to the right. The id stored for an image
			/// pixel at column xPixel+1 now sits at xPixel, so ids resolved for the previous pixel
			/// are reused.
			/// </summary>
			public void MoveNext()
			{
				for (int x = 0; x < w-1; x++)
				{
					for (int y = 0; y < h; y++)
					{
						mask[x,y] = mask[x+1,y];
					}
				}

				for (int y = 0; y < h; y++)
				{
					mask[w-1,y] = UNKNOWN;
				}
			}
		}

		/// <summary>
		/// Square maskSize by maskSize window with the same markers, the same left shift and a
		/// value-wide Replace. SuperGroup compares group ids with its UNKNOWN, which has the same
		/// value, -1, as GroupBuffer.UNKNOWN.
		/// </summary>
		private class PixelBuffer
		{
			public const int UNKNOWN = -1;
			public const int NOTHING = -2;

			public int[,] mask = null;
			public int w = 0;
			public int h = 0;


			public PixelBuffer(int maskSize)
			{
				w = maskSize;
				h = maskSize;

				mask = new int[w,h];
				Clear();
			}

			public void Clear()
			{
				for (int x = 0; x < w; x++)
				{
					for (int y = 0; y < h; y++)
					{
						mask[x,y] = UNKNOWN;
					}
				}
			}

			public void MoveNext()
			{
				for (int x = 0; x < w-1; x++)
				{
					for (int y = 0; y < h; y++)
					{
						mask[x,y] = mask[x+1,y];
					}
				}

				for (int y = 0; y < h; y++)
				{
					mask[w-1,y] = UNKNOWN;
				}
			}


			public void Replace(int oldValue, int newValue)
			{
				for (int x = 0; x < w; x++)
				{
					for (int y = 0; y < h; y++)
					{
						if (mask[x,y] == oldValue)
						{
							mask[x,y] = newValue;
						}

					}
				}
			}
		}

		/// <summary>
		/// A region's pixel set and running mean color. The mask covers the inclusive box
		/// minX..maxX by minY..maxY and is indexed relative to minX and minY. Its size always
		/// equals maxX-minX+1 by maxY-minY+1, and the box reaches EXPAND past the furthest inserted
		/// pixel, so edge cells can be false. Membership must be read from mask cells, not just
		/// from the box.
		/// </summary>
		public class PixelGroup2
		{
			const int EXPAND = 1;

			public int minX;
			public int maxX;
			public int minY;
			public int maxY;

			public int Count;

			public bool[,] mask;

			public float avgR;
			public float avgG;
			public float avgB;


			/// <summary>
			/// Starts a one-pixel group with a 2 by 2 mask whose box runs from (x,y) to (x+1,y+1).
			/// Only [0,0] is set, which keeps the size invariant above.
			/// </summary>
			public PixelGroup2(int x, int y)
			{
				mask = new bool[2, 2];
				mask[0, 0] = true;

				minX = x;
				minY = y;
				maxX = x + 1;
				maxY = y + 1;

				Count = 1;
			}

			/// <summary>
			/// Also seeds the averages with this pixel's color, so the colored Insert weights it as
			/// the first sample.
			/// </summary>
			public PixelGroup2(int x, int y, int r, int g, int b)
			{
				mask = new bool[2, 2];
				mask[0, 0] = true;

				minX = x;
				minY = y;
				maxX = x + 1;
				maxY = y + 1;

				Count = 1;

				avgR = r;
				avgG = g;
				avgB = b;
			}


			/// <summary>
			/// Merges this group into group and leaves this group unchanged; the caller then drops
			/// this one from the list. If this box sticks out, group's mask is reallocated to the
			/// union box plus EXPAND and its cells are copied to their new offsets before this mask
			/// is ORed in. Averages are weighted by count: counts 3 and 1 with red averages 100 and
			/// 200 give 100*0.75 + 200*0.25 = 125, and Count becomes 4.
			/// </summary>
			public void InsertInto(PixelGroup2 group)
			{
				if (minX < group.minX || maxX > group.maxX || minY < group.minY || maxY > group.maxY)
				{
					int newMinX = minX < group.minX ? minX : group.minX;
					int newMinY = minY < group.minY ? minY : group.minY;
					int newMaxX = maxX > group.maxX ? maxX : group.maxX;
					int newMaxY = maxY > group.maxY ? maxY : group.maxY;

					// Sized so that, once maxX and maxY are raised by EXPAND below, the mask is
					// still maxX-minX+1 by maxY-minY+1.
					bool[,] copyOfMask = new bool[ newMaxX - newMinX + 1 + EXPAND, newMaxY - newMinY + 1 + EXPAND];


					for (int oldX = group.minX; oldX <= group.maxX; oldX++)
					{
						for (int oldY = group.minY; oldY <= group.maxY; oldY++)
						{
							copyOfMask[oldX - newMinX, oldY - newMinY] = group.mask[oldX - group.minX, oldY - group.minY];
						}
					}

					group.mask = copyOfMask;

					
					group.minX = newMinX;
					group.maxX = newMaxX + EXPAND;
					group.minY = newMinY;
					group.maxY = newMaxY + EXPAND;
				}



				int minX2 = group.minX;
				int minY2 = group.minY;

				bool[,] mask2 = group.mask;

				int x;
				int y;

				// After any growth, group's box contains this box, so every cell of this mask has
				// a place in mask2.
				for (x = minX; x <= maxX; x++)
				{
					for (y = minY; y <= maxY; y++)
					{
						mask2[x - minX2, y - minY2] = mask2[x - minX2, y - minY2] || mask[x - minX, y - minY];
					}
				}

				float pctOfthis = (float)this.Count / (float)(this.Count + group.Count);
				float pctOfGroup2 = (float)group.Count / (float)(this.Count + group.Count);

				group.avgR = (group.avgR * pctOfGroup2) + (this.avgR * pctOfthis);
				group.avgG = (group.avgG * pctOfGroup2) + (this.avgG * pctOfthis);
				group.avgB = (group.avgB * pctOfGroup2) + (this.avgB * pctOfthis);

				group.Count += this.Count;
			}

			public bool Exists(int x, int y)
			{
				// Bounds are tested first, so the mask index is never negative or past the array.
				return
					x >= minX && x <= maxX &&
					y >= minY && y <= maxY &&
					mask[x - minX, y - minY];
			}

			/// <summary>
			/// Adds a pixel without touching the averages. A pixel outside the box grows the mask
			/// to the union box plus EXPAND: a box 10..11 with x=8 becomes 8..12 (newMaxX 11 plus
			/// EXPAND) with mask width 5. Count rises even if the cell was already set, so the same
			/// pixel inserted twice is counted twice.
			/// </summary>
			public void Insert(int x, int y)
			{
				if (x < minX || x > maxX || y < minY || y > maxY)
				{
					int newMinX = x < minX ? x : minX;
					int newMaxX = x > maxX ? x : maxX;
					int newMinY = y < minY ? y : minY;
					int newMaxY = y > maxY ? y : maxY;


					bool[,] copyOfMask = new bool[newMaxX - newMinX + 1 + EXPAND, newMaxY - newMinY + 1 + EXPAND];


					for (int oldX = minX; oldX <= maxX; oldX++)
					{
						for (int oldY = minY; oldY <= maxY; oldY++)
						{
							copyOfMask[oldX - newMinX, oldY - newMinY] = mask[oldX - minX, oldY - minY];
						}
					}

					mask = copyOfMask;


					minX = newMinX;
					minY = newMinY;

					maxX = newMaxX + EXPAND;
					maxY = newMaxY + EXPAND;
				}

				mask[x - minX, y - minY] = true;

				Count++;
			}


			/// <summary>
			/// Grows the mask like the other Insert, then updates each channel's running mean as
			/// avg*(n-1)/n + value/n, with n the new Count. A group averaging 100 with Count 1 that
			/// receives 200 becomes 100/2 + 200/2 = 150.
			/// </summary>
			public void Insert(int x, int y, int r, int g, int b)
			{
				if (x < minX || x  > maxX || y < minY || y > maxY)
				{
					int newMinX = x < minX ? x : minX;
					int newMaxX = x > maxX ? x : maxX;
					int newMinY = y < minY ? y : minY;
					int newMaxY= y > maxY ? y : maxY;


					bool[,] newMask = new bool[newMaxX-newMinX+1+EXPAND, newMaxY-newMinY+1+EXPAND];

					int oldX;
					int oldY;

					for (oldX = minX; oldX <= maxX; oldX++)
					{
						for (oldY = minY; oldY <= maxY; oldY++)
						{
							newMask[oldX-newMinX, oldY-newMinY] = mask[oldX-minX, oldY-minY];
						}
					}

					mask = newMask;

					minX = newMinX;
					minY = newMinY;

					maxX = newMaxX + EXPAND;
					maxY = newMaxY + EXPAND;
				}

				mask[x-minX, y-minY] = true;

				Count++;

				float countD = (float)Count;

				avgR = avgR * (countD-1) / countD + r/countD;
				avgG = avgG * (countD-1) / countD + g/countD;
				avgB = avgB * (countD-1) / countD + b/countD;
			}
		}

		#endregion

		/// <summary>
		/// Carries the image row just finished: y in SuperGroup and y_bild in GroupBorder2.
		/// </summary>
		public class FinishedLineEventArgs : EventArgs
		{
			private int m_line = 0;
			public int Line { get { return m_line; } }


			public FinishedLineEventArgs(int line)
			{
				m_line = line;
			}
		}
		public delegate void FinishedLineDelegate(object sender, ImageEffects.FinishedLineEventArgs e);
		private FinishedLineDelegate lm;
		/// <summary>
		/// Add and remove are marked Synchronized, so subscribers changing at the same time take a
		/// lock on this instance while lm is updated.
		/// </summary>
		public event FinishedLineDelegate FinishedLine
		{
			[ MethodImplAttribute(MethodImplOptions.Synchronized) ]
			add { lm += value; }
			[ MethodImplAttribute(MethodImplOptions.Synchronized) ]
			remove { lm -= value; }
		}


		/// <summary>
		/// Number of groups returned by the last SuperGroup run; it stays 0 until a run finishes.
		/// </summary>
		private int m_groupsFound = 0;
		public int GroupsFound
		{
			get { return m_groupsFound; }
		}


		/// <summary>
		/// Builds the group list. For each visited pixel, every earlier neighbor whose largest
		/// channel difference is below margin has its id resolved from the window, then the cache,
		/// then a scan of the groups. The pixel joins the first such group it meets. A later
		/// similar neighbor in another group is merged with the pixel's group when that group's
		/// average is within avgMargin of the pixel's color. A pixel with no grouped similar
		/// neighbor starts a new group.
		/// </summary>
		private ArrayList SuperGroup(Bitmap bmp, int maskSize, int margin, int avgMargin)
		{
			unsafe {
				int width = bmp.Width; 
				int height = bmp.Height;
				// Only pixels at least halfMask from every edge are visited, so each window cell
				// lies inside the image. maskSize 5 gives halfMask 2, and the first visited pixel
				// is (2,2).
				int halfMask = (maskSize - 1) / 2;

				// Once there are 10000 or more groups, a failed lookup scans the newest 5000, then
				// the oldest 5000, then those in between, instead of making one pass from newest
				// to oldest.
				int maxGroupIndexToReplaceAround = 5000;


				int bottomBoundary = height-halfMask;
				int rightBoundary = width-halfMask;


				// Locked as Format32bppArgb, so each pixel is 4 bytes in B, G, R, A order and rows
				// are stride bytes apart. The bitmap is unlocked after the last row.
				BitmapData bData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				GroupBuffer buffer = new GroupBuffer(maskSize);

				int stride = bData.Stride;
				
				ArrayList groups = new ArrayList();
				// groupIndex mirrors groups.Count: it rises when a group is added and falls when a
				// merge removes one. Lookups accept only ids below it.
				int groupIndex = 0;


				ColorPixelGroupBuffer oldPixelBuffer = new ColorPixelGroupBuffer();

				byte *pP;

				byte *pPixel;

				byte r;
				byte g;
				byte b;

				byte dR;
				byte dG;
				byte dB;

				byte maxD;

				byte neighborR;
				byte neighborG;
				byte neighborB;

				int yActual;
				int xActual;

				PixelGroup2 pageBasedGroup = null;
				int pageBasedGroupID = -1;

				PixelGroup2 group = null;
				PixelGroup2 group2 = null;

				int x;
				int y;

				int checkingGroup;
				int xPixel;
				int yPixel;
				int xPixelCount;

				int countOfPixelsToBeChecked;

				int existingGroupIndex;
				
				pP = (byte*)bData.Scan0.ToPointer();

				r = 0;
				g = 0;
				b = 0;

				dR = 0;
				dG = 0;
				dB = 0;

				maxD = 0;

				neighborR = 0;
				neighborG = 0;
				neighborB = 0;

				yActual = 0;
				xActual = 0;

				pageBasedGroup = null;
				pageBasedGroupID = -1;

				group = null;
				group2 = null;

				checkingGroup = 0;
				xPixel = 0;
				yPixel = 0;
				xPixelCount = 0;

				countOfPixelsToBeChecked = 0;

				existingGroupIndex = 0;

				for (y = halfMask; y < bottomBoundary; y++)
				{
					for (x = halfMask; x < rightBoundary; x++)
					{
						// Byte address of the current pixel, found from its row offset plus 4
						// bytes per column.
						pPixel = pP + (y * stride) + x * 4;

						g = pPixel[1];
						r = pPixel[2];
						b = pPixel[0];


						// The pixel starts with no group. The id -1 equals PixelBuffer.UNKNOWN,
						// which the join step and the new-group step test.
						pageBasedGroup = null;
						pageBasedGroupID = -1;

						// Rows above the current one are scanned in full, while the current row
						// (yPixel == halfMask) is scanned only left of the pixel. Every neighbor
						// checked has therefore already been visited and grouped.
						for (yPixel = 0; yPixel < buffer.h; yPixel++)
						{
							yActual = y - halfMask + yPixel;

							if (yPixel != halfMask)
							{
								// Das Einhüllende Rechteck der Maske ist nicht
								// ganz verplant!
								xPixelCount = buffer.w;
							}
							else
							{
								// Nur die ersten "halfMask"-Pixel untersuchen.
								xPixelCount = halfMask;
							}

							for (xPixel = 0; xPixel < xPixelCount; xPixel++)
							{
								xActual = x - halfMask + xPixel;

								pPixel = pP + (yActual * stride) + xActual * 4;

								neighborG = pPixel[1];
								neighborR = pPixel[2];
								neighborB = pPixel[0];

								// Each difference is taken with the larger operand first, so the
								// byte subtraction never goes negative. Neighbor (120,80,60)
								// against (100,90,60) gives 20, 10 and 0, so maxD is 20.
								dR = (byte)(neighborR > r ? neighborR - r : r - neighborR);
								dG = (byte)(neighborG > g ? neighborG - g : g - neighborG);
								dB = (byte)(neighborB > b ? neighborB - b : b - neighborB);

								maxD = (byte)(dR > dG ? 
									dR > dB ? dR : 
									dB : dG > dB ? dG : dB);

								// Neighbors at or above margin are skipped, and their window entry
								// stays as it was.
								if (maxD < margin)
								{
									// Nachbarspixel gehört (potentiell) zur selben Gruppe.

									if (buffer.mask[xPixel,yPixel] == ImageEffects.GroupBuffer.UNKNOWN)
									{
										// Nachbarspixel hat NOCH KEINE Gruppe
										// zugewiesen bekommen - weise ich ihm die
										// Gruppe des Hauptpixels zu.

										existingGroupIndex = oldPixelBuffer.GroupIndex(neighborR, neighborG, neighborB);
										// A cache hit counts only if the id is below groupIndex
										// and that group's mask really holds this neighbor. The
										// slot may belong to another color with the same sum or
										// hold an outdated id.
										if (existingGroupIndex != -1 && existingGroupIndex < groupIndex)
										{
											group2 = (ImageEffects.PixelGroup2)groups[existingGroupIndex];

											if (xActual >= group2.minX && xActual <= group2.maxX && 
												yActual >= group2.minY && yActual <= group2.maxY && 
												group2.mask[xActual-group2.minX,yActual-group2.minY])
											{
												buffer.mask[xPixel,yPixel] = existingGroupIndex;
											}
										}

										if (buffer.mask[xPixel,yPixel] == ImageEffects.GroupBuffer.UNKNOWN)
										{
											// With fewer than 10000 groups, the search runs from
											// the newest group to the oldest and stops at the
											// first mask that contains the neighbor, so newer
											// groups win.
											if (groupIndex < maxGroupIndexToReplaceAround * 2)
											{
												for (checkingGroup = groupIndex-1; checkingGroup >= 0; checkingGroup--)
												{
													group2 = (ImageEffects.PixelGroup2)groups[checkingGroup];

										
													if (xActual >= group2.minX && xActual <= group2.maxX && 
														yActual >= group2.minY && yActual <= group2.maxY && 
														group2.mask[xActual-group2.minX,yActual-group2.minY])
													{
														buffer.mask[xPixel,yPixel] = checkingGroup;
														break;
													}
												}
											}
											else
											{
												// With groupIndex 12000, ids 11999 down to 7000 are
												// tried first, then 0 to 4999, then 6999 down to
												// 5000, which covers every group once.
												countOfPixelsToBeChecked = groupIndex - maxGroupIndexToReplaceAround;

												for (checkingGroup = groupIndex-1; checkingGroup >= countOfPixelsToBeChecked; checkingGroup--)
												{
													group2 = (ImageEffects.PixelGroup2)groups[checkingGroup];

										
													if (xActual >= group2.minX && xActual <= group2.maxX && 
														yActual >= group2.minY && yActual <= group2.maxY && 
														group2.mask[xActual-group2.minX,yActual-group2.minY])
													{
														buffer.mask[xPixel,yPixel] = checkingGroup;
														break;
													}
												}

												if (buffer.mask[xPixel,yPixel] == ImageEffects.GroupBuffer.UNKNOWN)
												{
													for (checkingGroup = 0; checkingGroup < maxGroupIndexToReplaceAround; checkingGroup++)
													{
														group2 = (ImageEffects.PixelGroup2)groups[checkingGroup];

													
														if (xActual >= group2.minX && xActual <= group2.maxX && 
															yActual >= group2.minY && yActual <= group2.maxY && 
															group2.mask[xActual-group2.minX,yActual-group2.minY])
														{
															buffer.mask[xPixel,yPixel] = checkingGroup;
															break;
														}
													}
												}

												if (buffer.mask[xPixel,yPixel] == ImageEffects.GroupBuffer.UNKNOWN)
												{
													for (checkingGroup = countOfPixelsToBeChecked-1; checkingGroup >= maxGroupIndexToReplaceAround; checkingGroup--)
													{
														group2 = (ImageEffects.PixelGroup2)groups[checkingGroup];

													
														if (xActual >= group2.minX && xActual <= group2.maxX && 
															yActual >= group2.minY && yActual <= group2.maxY && 
															group2.mask[xActual-group2.minX,yActual-group2.minY])
														{
															buffer.mask[xPixel,yPixel] = checkingGroup;
															break;
														}
													}
												}
											}
										}



										// A miss is stored as NOTHING, so this neighbor is not
										// searched again while its column stays in the window.
										if (buffer.mask[xPixel,yPixel] == ImageEffects.GroupBuffer.UNKNOWN)
										{
											buffer.mask[xPixel,yPixel] = ImageEffects.GroupBuffer.NOTHING;
										}
									}

								    // Neighbors without a group, or already in the pixel's group,
								    // need no further step.
								    int groupIndexOfNeighbor = buffer.mask[xPixel,yPixel];
								    
								    if (groupIndexOfNeighbor != ImageEffects.GroupBuffer.NOTHING && groupIndexOfNeighbor != pageBasedGroupID)
								    {
								    	if (pageBasedGroupID == ImageEffects.PixelBuffer.UNKNOWN)
									    {
									    	// Hauptpixel hat noch keine Gruppe zugewiesen bekommen,
									    	// die Gruppe des Nachbarspixels wird zu Hauptpixel-Gruppe.
									    	
									    	group = (ImageEffects.PixelGroup2)groups[groupIndexOfNeighbor];
									    	// The pixel is inserted with its color, so the group's
									    	// running average includes it.
									    	group.Insert(x, y, r, g, b);
									    	pageBasedGroup = group;
											pageBasedGroupID = groupIndexOfNeighbor;
									    }
									    else
									    {
										    // Hauptpixel hat schon eine Gruppe zugewiesen - die vom
										    // neighbor markierte Gruppe und die vom Hauptpixel sind 
										    // in Wirklichkeit also die gleiche Gruppe und müssen 
										    // entsprechend vereinigt werden. Zweck dieses Spielchens 
										    // ist es, die Gruppen bei den Nachbarpixeln immer gleich
										    // verfügbar zu haben und damit die Kontinuität der
										    // erkannten Flächen zu gewährleisten.
									
										    group2 = (ImageEffects.PixelGroup2)groups[groupIndexOfNeighbor];
										    
											// Wichtig ist, dass die Helligkeit der beiden zu vereinigenden Gruppen
											// nicht zu stark variiert. Sonst werden zwei Gruppen
											// vereinigt, die eigentlich noch in der ursprünglichen Toleranz
											// existieren.
										    
											dR = (byte)(group2.avgR > r ? group2.avgR - r : r - group2.avgR);
											dG = (byte)(group2.avgG > g ? group2.avgG - g : g - group2.avgG);
											dB = (byte)(group2.avgB > b ? group2.avgB - b : b - group2.avgB);
											
											maxD = (byte)(dR > dG ? 
												dR > dB ? dR : 
												dB : dG > dB ? dG : dB);

											// The neighbor group's average is compared with the
											// current pixel's color, not with the pixel group's
											// average. ToPaint passes 200 and RemoveBackground
											// passes 5. ToGroupBorder2 passes 255, so there a
											// merge is refused only when the truncated difference
											// reaches 255.
											if (maxD < avgMargin)
											{
												// vereinigen ist erlaubt, da der mittlere Unterschied
												// der beiden Gruppen sich in Toleranz befindet.
										    
											    if (pageBasedGroup.Count > group2.Count)
											    {
											    	// Pageg ist größer als GROUP2.
											    	
											    	group2.InsertInto(pageBasedGroup);
											    	
											    	// 'pageBasedGroup' IST ALSO NOCH ALT UND SOLLTE
											    	// EINGEFÄRBT WERDEN. DIE GRUPPENID IST NOCH GÜLTIG
											    	// und kann "gegessen" werden.
											    	
											    	if (pageBasedGroupID > groupIndexOfNeighbor)
											    	{
											    		// Removing the neighbor's entry moves every later
											    		// list position down by one, so the surviving id
											    		// drops by one if it lies above the removed one.
											    		// Keeping 7 while removing 4 makes it 6.
											    		pageBasedGroupID--;
											    	}
											    	
											    	// One group fewer keeps groupIndex equal to
											    	// groups.Count.
											    	groupIndex--;
											    	
											    	
											    	// The window is handed the removed id and the
											    	// surviving id. The cache slots below are rewritten
											    	// the same way.
											    	buffer.Replace(groupIndexOfNeighbor, pageBasedGroupID);
											    	
											    	
											    	for (checkingGroup = 0; checkingGroup < 766; checkingGroup++)
											    	{
											    		if (oldPixelBuffer.S[checkingGroup] == groupIndexOfNeighbor)
											    		{
											    			oldPixelBuffer.S[checkingGroup] = pageBasedGroupID;
											    		}
											    	}
											    	
											    	// Removal happens only after all ids were rewritten.
											    	// Ids above the removed one are renumbered in the
											    	// window but not in the cache, which is why cache hits are
											    	// rechecked against the mask.
											    	groups.RemoveAt(groupIndexOfNeighbor);
											    }
											    else
											    {
											    	// GROUP2 ist größer als Pageg
											    	
											    	pageBasedGroup.InsertInto(group2);
											    	
											    	// GROUP2 IST JETZT DIE ALTE GROUP2 UND SOLLTE
											    	// EINGEFÄRBT WERDEN. DIE GRUPPENID IST NOCH GÜLTIG.
											    	// Die PageG wird "gegessen", deren Gruppenid ist futsch.
											    	
											    	if (groupIndexOfNeighbor > pageBasedGroupID)
											    	{
											    		// Same renumbering with the roles swapped: the
											    		// pixel's group is removed, so the neighbor's id
											    		// drops by one if it was above it.
											    		groupIndexOfNeighbor--;
											    	}
											    	
											    	groupIndex--;
											    	
											    	buffer.Replace(pageBasedGroupID, groupIndexOfNeighbor);
											    	
											    	for (checkingGroup = 0; checkingGroup < 766; checkingGroup++)
											    	{
											    		if (oldPixelBuffer.S[checkingGroup] == pageBasedGroupID)
											    		{
											    			oldPixelBuffer.S[checkingGroup] = groupIndexOfNeighbor;
											    		}
											    	}
											    	
											    	// The old pixel-group id is still needed for the
											    	// removal, which is why pageBasedGroupID is
											    	// overwritten only afterwards.
											    	groups.RemoveAt(pageBasedGroupID);
											    	
											    	pageBasedGroupID = groupIndexOfNeighbor;
											    	pageBasedGroup = group2;	
											    }
											    
											    // Records the survivor under the neighbor's color
											    // sum, so later pixels of that sum try this group
											    // first.
											    oldPixelBuffer.SetGroupIndex(neighborR, neighborG, neighborB, pageBasedGroupID);
											}
										}
									}
								}
							}
						}

						// No similar grouped neighbor was found. ArrayList.Add returns the new
						// element's index, and that index becomes the group's id.
						if (pageBasedGroupID == ImageEffects.PixelBuffer.UNKNOWN)
						{
							pageBasedGroup = new ImageEffects.PixelGroup2(x, y, r, g, b);
							pageBasedGroupID = groups.Add(pageBasedGroup);

							groupIndex++;
						}

						// The center cell is the current pixel. After MoveNext it is the left
						// neighbor of the next pixel, so its id is reused without a search.
						buffer.mask[halfMask,halfMask] = pageBasedGroupID;


						buffer.MoveNext();
					}

					// Window columns do not carry over to the next row. Everything returns to
					// UNKNOWN, and the first pixels of each row resolve their neighbors through
					// the cache or a scan.
					buffer.Clear();


					if (lm != null)
					{
						lm(this, new FinishedLineEventArgs(y));
					}
				}
                bmp.UnlockBits(bData);

				// The count is taken after all merges, so it matches the returned list.
				m_groupsFound = groups.Count;

				return groups;
			}
		}


		#region Convert Color Image into Group Color Image

		/// <summary>
		/// Groups with avgMargin 200, which lets most merges through, then paints with Paint. The
		/// smooth flag adds an ImageProcessing.Smooth pass on the painted result.
		/// </summary>
		public Bitmap ToPaint(Bitmap bmp, int maskSize, int margin, bool smooth)
		{
			ArrayList groups = SuperGroup(bmp, maskSize, margin, 200);

			if (smooth)
			{
				bmp = Paint(bmp, groups);
				return ImageProcessing.Smooth(bmp);
			}
			else
			{
				return Paint(bmp, groups);
			}
		}

		/// <summary>
		/// Same as ToPaint, but the merge tolerance comes from the caller and Paint2 does the
		/// rendering.
		/// </summary>
		public Bitmap ToPaint2(Bitmap bmp, int maskSize, int margin, bool smooth, int avgmargin)
		{
			ArrayList groups = SuperGroup(bmp, maskSize, margin, avgmargin);

			if (smooth)
			{
				bmp = Paint2(bmp, groups);
				return ImageProcessing.Smooth(bmp);
			}
			else
			{
				return Paint2(bmp, groups);
			}
		}

		/// <summary>
		/// Groups with avgMargin 5, then clears groups close to backgroundColor using minCount 5
		/// and margin 10. SuperGroup never visits the outer halfMask rows and columns, so the loops
		/// below make that frame transparent. bmp is changed in place, and that same bitmap is
		/// returned unless smoothing replaces it.
		/// </summary>
		public Bitmap RemoveBackground(Bitmap bmp, int maskSize, int margin, bool smooth, Color backgroundColor)
		{
			ArrayList groups = SuperGroup(bmp, maskSize, margin, 5);

			RemoveBackground(bmp, backgroundColor, groups, 5, 10);

			int width = bmp.Width;
			int height = bmp.Height;

			int halfMask = (maskSize - 1)/ 2;

			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < halfMask; y++)
				{
					bmp.SetPixel(x, y, Color.Transparent);
					bmp.SetPixel(x, height-1-y, Color.Transparent);
				}
			}

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < halfMask; x++)
				{
					bmp.SetPixel(x, y, Color.Transparent);
					bmp.SetPixel(width-1-x, y, Color.Transparent);
				}
			}


			if (smooth)
			{
				bmp = ImageProcessing.Smooth(bmp);
			}

			return bmp;
		}

		/// <summary>
		/// A group within margin on every channel, or one smaller than minCount and within
		/// 2*margin, has all its member pixels made transparent. A small group within 3*margin
		/// keeps its color but gets alpha diff*50, where diff is the summed channel distance over
		/// 255. With margin 10 and distances 25, 20 and 15, alpha is (int)(60/255*50) = 11.
		/// </summary>
		private void RemoveBackground(Bitmap bmp, Color backgroundColor, ArrayList groups, int minCount, int margin)
		{
			PixelGroup2 group = null;
			int numberOfGroups = groups.Count;

			Color groupColor;

			int margin__2 = margin * 3;
			int margin__3 = margin * 2;

			for (int groupNumber = 0; groupNumber < numberOfGroups; groupNumber++)
			{
				group = (PixelGroup2)groups[groupNumber];

				// The casts truncate the float averages before comparison.
				groupColor = Color.FromArgb((int)group.avgR, (int)group.avgG, (int)group.avgB);

				if ((group.Count < minCount && 
					Math.Abs(groupColor.R - backgroundColor.R) <= margin__3 &&
					Math.Abs(groupColor.G - backgroundColor.G) <= margin__3 &&
					Math.Abs(groupColor.B - backgroundColor.B) <= margin__3) ||
					
					(
					Math.Abs(groupColor.R - backgroundColor.R) <= margin &&
					Math.Abs(groupColor.G - backgroundColor.G) <= margin &&
					Math.Abs(groupColor.B - backgroundColor.B) <= margin))
				{
					for (int x = group.minX; x <= group.maxX; x++)
					{
						for (int y = group.minY; y <= group.maxY; y++)
						{
							if (group.mask[x-group.minX,y-group.minY])
							{
								bmp.SetPixel(x, y, Color.Transparent);
							}
						}
					}
				}
				else if (group.Count < minCount && 
					Math.Abs(groupColor.R - backgroundColor.R) <= margin__2 &&
					Math.Abs(groupColor.G - backgroundColor.G) <= margin__2 &&
					Math.Abs(groupColor.B - backgroundColor.B) <= margin__2)
				{
					float diff = (Math.Abs(groupColor.R - backgroundColor.R) + 
						Math.Abs(groupColor.G - backgroundColor.G) + 
						Math.Abs(groupColor.B - backgroundColor.B)) / 255F;

					Color oldColor;

					for (int x = group.minX; x <= group.maxX; x++)
					{
						for (int y = group.minY; y <= group.maxY; y++)
						{
							if (group.mask[x-group.minX,y-group.minY])
							{
								oldColor = bmp.GetPixel(x, y);

								bmp.SetPixel(x, y, Color.FromArgb((int)(diff*50), oldColor));
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Draws into a new bitmap, pulling each member pixel toward its group's average with
		/// per-channel weight (1 - |d|/255)^2. Near values snap to the average, while distant ones
		/// mostly keep their own value: 150 against an average of 100 gives weight about 0.646 and
		/// result 117. Each in-image 3 by 3 neighbor is blended 80 percent old and 20 percent new.
		/// </summary>
		private Bitmap Paint2(Bitmap bmp, ArrayList groups)
		{
			// Ascending Count puts the larger groups last, so their writes land on top at shared
			// edges.
			groups.Sort(new SortPixelGroup2SmallestLast());

			int width = bmp.Width;
			int height = bmp.Height;

			Bitmap newBmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);

			unsafe
			{
				BitmapData bData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				BitmapData bData2 = newBmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
				PixelGroup2 group = null;

				int groupsCount = groups.Count;

				int dR = 0;
				int dG = 0;
				int dB = 0;

				float pctR = 0f;
				float pctG = 0f;
				float pctB = 0f;

				byte a, r, g, b;

				byte *p;
				byte *p2;

				int stride = bData.Stride;
				int stride2 = bData2.Stride;

				for (int groupIndex = 0; groupIndex < groupsCount; groupIndex++)
				{
					dR = 0;
					dG = 0;
					dB = 0;

					group = (PixelGroup2)groups[groupIndex];

					for (int px = group.minX; px <= group.maxX; px++)
					{
						for (int py = group.minY; py <= group.maxY; py++)
						{
							if (group.mask[px-group.minX, py-group.minY])
							{
								p = (byte*)bData.Scan0.ToPointer() + py*stride+px*4;
								a = p[3];
								r = p[2];
								g = p[1];
								b = p[0];

								dR = (int)(r - group.avgR);
								dG = (int)(g - group.avgG);
								dB = (int)(b - group.avgB);

								dR = dR >= 0 ? dR : -dR;
								dG = dG >= 0 ? dG : -dG;
								dB = dB >= 0 ? dB : -dB;

								pctR = 1f - (dR / 255f);
								pctG = 1f - (dG / 255f);
								pctB = 1f - (dB / 255f);
								
								pctR = pctR * pctR;
								pctG = pctG * pctG;
								pctB = pctB * pctB;
								
								dR = (int)((float)group.avgR * pctR + (float)r * (1f - pctR));
								dG = (int)((float)group.avgG * pctG + (float)g * (1f - pctG));
								dB = (int)((float)group.avgB * pctB + (float)b * (1f - pctB));

								for (int kernelX = -1; kernelX <= 1; kernelX++)
								{
									for (int kernelY = -1; kernelY <= 1; kernelY++)
									{
										// Kernel cells that fall outside the image are skipped.
										if (px+kernelX >= 0 && py+kernelY >= 0 && px+kernelX < width && py+kernelY < height)
										{
											p2 = (byte*)bData2.Scan0.ToPointer() + (py+kernelY)*stride2+(px+kernelX)*4;

											// The center gets the computed color and the source
											// alpha outright. Later writes from adjacent member
											// pixels can still blend into it.
											if (kernelX == 0 && kernelY == 0)
											{
												p2[0] = (byte)dB;
												p2[1] = (byte)dG;
												p2[2] = (byte)dR;
												p2[3] = a;
											}
											else
											{
												p2[0] = (byte)(((float)p2[0])*0.8f + (float)dB * 0.2f);
												p2[1] = (byte)(((float)p2[1])*0.8f + (float)dG * 0.2f);
												p2[2] = (byte)(((float)p2[2])*0.8f + (float)dR * 0.2f);
												p2[3] = (byte)(((float)p2[3])*0.8f + (float)a * 0.2f);
												
											}
										}
									}
								}

							}
						}						
					}
				}

				bmp.UnlockBits(bData);
				newBmp.UnlockBits(bData2);
			}

			return newBmp;
		}

		/// <summary>
		/// Uses the same per-channel weighting as Paint2, but through GetPixel and SetPixel. Every
		/// in-image cell of the 3 by 3 block is overwritten with the pixel's original alpha rather
		/// than blended. A pixel's final color therefore comes from the last member pixel, in paint
		/// order, whose block covers it.
		/// </summary>
		private Bitmap Paint(Bitmap bmp, ArrayList groups)
		{
			groups.Sort(new SortPixelGroup2SmallestLast());

			int width = bmp.Width;
			int height = bmp.Height;

			Bitmap newBmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);

			PixelGroup2 group = null;

			int groupsCount = groups.Count;

			int dR = 0;
			int dG = 0;
			int dB = 0;

			float pctR = 0f;
			float pctG = 0f;
			float pctB = 0f;
			
			for (int groupIndex = 0; groupIndex < groupsCount; groupIndex++)
			{
				dR = 0;
				dG = 0;
				dB = 0;

				group = (PixelGroup2)groups[groupIndex];

				Color color;

				for (int px = group.minX; px <= group.maxX; px++)
				{
					for (int py = group.minY; py <= group.maxY; py++)
					{
						if (group.mask[px-group.minX, py-group.minY])
						{
							color = bmp.GetPixel(px,py);
							
							dR = (int)(color.R - group.avgR);
							dG = (int)(color.G - group.avgG);
							dB = (int)(color.B - group.avgB);

							dR = dR >= 0 ? dR : -dR;
							dG = dG >= 0 ? dG : -dG;
							dB = dB >= 0 ? dB : -dB;


							pctR = 1f - (dR / 255f);
							pctG = 1f - (dG / 255f);
							pctB = 1f - (dB / 255f);

							pctR = pctR * pctR;
							pctG = pctG * pctG;
							pctB = pctB * pctB;
							
							dR = (int)(((float)group.avgR) * pctR + ((float)color.R) * (1f - pctR));
							dG = (int)(((float)group.avgG) * pctG + ((float)color.G) * (1f - pctG));
							dB = (int)(((float)group.avgB) * pctB + ((float)color.B) * (1f - pctB));

							// own drawing:
							for (int kernelX = -1; kernelX <= 1; kernelX++)
							{
								for (int kernelY = -1; kernelY <= 1; kernelY++)
								{
									if (px+kernelX >= 0 && py+kernelY >= 0 && px+kernelX < width && py+kernelY < height)
									{
										newBmp.SetPixel(px+kernelX, py+kernelY, 
											Color.FromArgb(color.A, dR, dG, dB));
									}
								}
							}
						}
					}						
				}
			}

			return newBmp;
		}
		#endregion

		#region Convert Color Image into a Group Border Image

		/// <summary>
		/// Groups with avgMargin 255, which allows nearly every merge, then draws the border map.
		/// border becomes the window size used inside GroupBorder2.
		/// </summary>
		public Bitmap ToGroupBorder2(Bitmap bmp, int maskSize, int margin, int border, int maxBorderCount, int minBorderCount, Color foreColor, Color backColor)
		{
			ArrayList groups = SuperGroup(bmp, maskSize, margin, 255);

			Bitmap newBMP = GroupBorder2(bmp, groups, border, maxBorderCount, minBorderCount, foreColor, backColor);

			return newBMP;
		}


		/// <summary>
		/// Colors each interior pixel on a scale from backColor to foreColor, depending on how much
		/// of a maskSize window belongs to the window's largest group. maskSize is made odd so the
		/// window centers on the pixel. Pixels closer than keyIndent to an edge keep backColor.
		/// </summary>
		private Bitmap GroupBorder2(Bitmap bmp, ArrayList groups, int maskSize, int maxBorderCount, int minBorderCount, Color foreColor, Color backColor)
		{
			if (maskSize % 2 == 0)
			{
				maskSize++;
			}

			int width = bmp.Width;
			int height = bmp.Height;

			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			
			Graphics g = Graphics.FromImage(bitmap);

			g.Clear(backColor);
			g.Flush();

			int keyIndent = (maskSize - 1) / 2;
			
			int cutoffWidth = width - keyIndent;
			int cutoffHeight = height - keyIndent;

			PixelGroup2 group = null;
			int groupsCount = groups.Count;

			int x = 0;
			int y = 0;

			int aBack = backColor.A; 
			int rBack = backColor.R; 
			int gBack = backColor.G;
			int bBack = backColor.B;

			int aFore = foreColor.A; 
			int rFore = foreColor.R; 
			int gFore = foreColor.G;
			int bFore = foreColor.B;
		
			float pct = 0;
			int borderCount = 0;

			float border__TransitionStartSize = 0.3f;

			// Half the window area, used as the reference fill; for maskSize 5 it is 12.5.
			float maskSizeBorder = maskSize * maskSize * 0.50f;

			float maskSizeBorder__TransitionStart = maskSizeBorder * border__TransitionStartSize;
			
			// pixels holds each covered position's list index, and pixelGroupCounts holds that
			// group's Count. Uncovered positions keep 0 in both, so a count of 0 marks them, even
			// though index 0 is also a real group.
			int[,] pixels = new int[width, height];
			int[,] pixelGroupCounts = new int[width, height];

			for (int groupIndex = 0; groupIndex < groupsCount; groupIndex++)
			{
				group = (PixelGroup2)groups[groupIndex];

				for (int ximg = group.minX; ximg <= group.maxX; ximg++)
				{
					for (int yimg = group.minY; yimg <= group.maxY; yimg++)
					{
						if (group.mask[ximg-group.minX, yimg-group.minY])
						{
							// Where masks share a position, a later group in the list overwrites
							// an earlier one.
							pixels[ximg, yimg] = groupIndex;
							pixelGroupCounts[ximg, yimg] = group.Count;
						}
					}
				}
			}

			int pixelGroupCountMostlyMatching = 0;
			int pixelGroupCountLeastMatching = 0;
			int pixelGroupCountMostlyMatching__Index = -1;

			for (int y_bild = keyIndent; y_bild < cutoffHeight; y_bild++)
			{
				for (int x_bild = keyIndent; x_bild < cutoffWidth; x_bild++)
				{
					borderCount = 0;
					pixelGroupCountMostlyMatching = 0;
					pixelGroupCountLeastMatching = int.MaxValue;

					for (int ymask = 0; ymask < maskSize; ymask++)
					{
						y = y_bild - keyIndent + ymask;

						for (int xmask = 0; xmask < maskSize; xmask++)
						{
							x = x_bild - keyIndent + xmask;

							// Strictly greater keeps the first position, scanning row by row, that
							// has the largest count.
							if (pixelGroupCounts[x,y] > pixelGroupCountMostlyMatching)
							{
								pixelGroupCountMostlyMatching = pixelGroupCounts[x,y];
								pixelGroupCountMostlyMatching__Index = pixels[x,y];
							}

							if (pixelGroupCounts[x,y] < pixelGroupCountLeastMatching)
							{
								pixelGroupCountLeastMatching = pixelGroupCounts[x,y];
							}
						}
					}


					for (int ymask = 0; ymask < maskSize; ymask++)
					{
						y = y_bild - keyIndent + ymask;

						for (int xmask = 0; xmask < maskSize; xmask++)
						{
							x = x_bild - keyIndent + xmask;

							// borderCount is the number of window cells belonging to that largest
							// group.
							if (pixels[x,y] == pixelGroupCountMostlyMatching__Index)
							{
								borderCount++;
							}
						}
					}

					// t = clamp((largest count - minBorderCount) / (maxBorderCount -
					// minBorderCount), 0, 1), and the peak fill is t times half the window. Larger
					// groups thus peak at a fuller window.
					border__TransitionStartSize = (float)(pixelGroupCountMostlyMatching - minBorderCount) / (float)(maxBorderCount - minBorderCount);
					border__TransitionStartSize = border__TransitionStartSize > 1f ? 1f : border__TransitionStartSize;
					border__TransitionStartSize = border__TransitionStartSize < 0f ? 0f : border__TransitionStartSize;

					maskSizeBorder__TransitionStart = maskSizeBorder * border__TransitionStartSize;
					
					// pct is 1 when the dominant group fills exactly the peak level and falls
					// linearly to 0 at twice that level or at zero cells. With maskSize 5, t = 1
					// and borderCount 15, pct is 1 - 2.5/12.5 = 0.8.
					pct = (borderCount - maskSizeBorder__TransitionStart) / maskSizeBorder__TransitionStart;

					pct = 1f - (pct > 0f ? pct : -pct);
					pct = pct < 0f ? 0f : pct;


					// Any uncovered cell in the window has count 0 and forces backColor. This also
					// covers the case where every count is 0 and the dominant index still holds
					// the previous pixel's value.
					if (pixelGroupCountLeastMatching < 1)
					{
						pct = 0;
					}

					// Interpolates each channel linearly from backColor toward foreColor by pct.
					bitmap.SetPixel(x_bild, y_bild, 
						Color.FromArgb(
							aBack + (int)((float)(aFore - aBack) * pct),
							rBack + (int)((float)(rFore - rBack) * pct),
							gBack + (int)((float)(gFore - gBack) * pct),
							bBack + (int)((float)(bFore - bBack) * pct)));

				}

				// Raised after each row, as in SuperGroup.
				if (lm != null)
				{
					lm(this, new FinishedLineEventArgs(y_bild));
				}
			}

			return bitmap;
		}
		#endregion
	}
}

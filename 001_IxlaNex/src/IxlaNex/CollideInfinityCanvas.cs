/*
 * Keeps square tiles of closest-pixel tables in a sparse grid of nested hashtables, keyed by tile
 * column and row, and finds the stored pixel nearest to a query point. GetNearestPixel walks every
 * tile that All returns and skips the tiles that are out of range. When the query lies in a tile
 * it reads the inside table; otherwise it reads the outside table where the line from the tile
 * centre to the query meets the tile's inscribed circle. SizeOfTile feeds the keys, the range test
 * and the table indexes, so it has to match each tile's table size.
 */
using System;
using System.Collections;
using System.Drawing;
using IxlaNex;
using SvenLib;

namespace IxlaNex
{
	public class CollideInfinityCanvas
	{
		/// <summary>
		/// Tables are indexed [x, y] by tile-local whole pixels from 0 to SizeOfTile - 1 and hold
		/// positions relative to Pos; a NaN coordinate marks an entry with no answer.
		/// </summary>
		public class Tile 
		{
			public Tile(PointF[,] insideClosestPos, PointF[,] outsideClosestPos, PointF pos)
			{
				Pos = pos;
				InsideClosestPos = insideClosestPos;
				OutsideClosestPos = outsideClosestPos;
			}
			
			public PointF[,] InsideClosestPos;
			public PointF[,] OutsideClosestPos;
			public PointF Pos;
		}

		/// <summary>
		/// The outer table is keyed by HashKey of the tile column, and each value is an inner table
		/// keyed by HashKey of the row.
		/// </summary>
		private Hashtable m_horizontalHash = new Hashtable();
		private int m_size;
		private int m_minusOffset = 1000000;

		public int SizeOfTile
		{
			get
			{
				return m_size;
			}
			set
			{
				m_size = value;
			}
		}

		public PointF GetNearestPixel(float x, float y, float radius)
		{
			Tile [] tiles = All();

			float maxValue = float.MaxValue;
			Color col = Color.Transparent;

			float val;

			float outX;
			float outY;
			float minX = float.NaN;
			float minY = float.NaN;

			for(int i = 0; i < tiles.Length; i++)
			{
				Tile t = tiles[i];
				float centerX = t.Pos.X + m_size / 2.0f;
				float centerY =  t.Pos.Y + m_size / 2.0f;
				val = ((centerX - x) * (centerX - x) + (centerY - y) * (centerY - y));

				// Squared distances on both sides avoid a square root; a tile is skipped when its
				// centre lies farther than radius plus one tile size from the query.
				if(val > (radius + m_size) * (radius + m_size))
				{
					continue;
				}

				PointF pos;
				float xDiff = x - t.Pos.X;
				float yDiff = y - t.Pos.Y;
				// The comparisons are strict, so a query lying exactly on a tile's left or top
				// edge goes to the outside table.
				if(xDiff > 0 && yDiff > 0 && xDiff < m_size && yDiff < m_size)
				{
					pos = t.InsideClosestPos[(int)xDiff, (int)yDiff];				
				}
				else
				{
					// Example with size 10, tile at (0,0) and query (20,5): the offset from the
					// centre, (15,0), normalises to (1,0), scales to (5,0), shifts to (10,5) and
					// clamps to index [9,5] on the tile border.
					xDiff = x - t.Pos.X - m_size / 2.0f;
					yDiff = y - t.Pos.Y - m_size / 2.0f;

					float absolute = Vecmath.Sqrt(xDiff * xDiff + yDiff * yDiff);
					xDiff /=absolute;
					yDiff /=absolute;

					xDiff *= m_size / 2.0f;
					yDiff *= m_size / 2.0f;
				
					xDiff += m_size / 2.0f;
					yDiff += m_size / 2.0f;

					if(xDiff >= m_size)
					{
						xDiff = m_size - 1;
					}
					if(yDiff >= m_size)
					{
						yDiff = m_size - 1;
					}
					if(xDiff < 0)
					{
						xDiff = 0;
					}
					if(yDiff < 0)
					{
						yDiff = 0;
					}
					
					pos = t.OutsideClosestPos[(int)xDiff, (int)yDiff];				
				}
				if(!(float.IsNaN(pos.X) || float.IsNaN(pos.Y)))
				{
					outX = pos.X + t.Pos.X;
					outY = pos.Y + t.Pos.Y;
					val = ((outX - x) * (outX - x) + (outY - y) * (outY - y));

					if(val < maxValue)
					{
						maxValue = val;
						minX = outX;
						minY = outY;
					}
				}
			}

			// Stays (NaN, NaN) when no tile was in range or every entry looked up was NaN.
			return new PointF(minX, minY);
		}

		private void AddTile(Tile tile)
		{
			int x = (int)(tile.Pos.X / m_size);
			int y = (int)(tile.Pos.Y / m_size);
			int xHashKey = HashKey(x);
			int yHashKey = HashKey(y);
			Hashtable vertical = m_horizontalHash[xHashKey] as Hashtable;
			if(vertical == null)
			{
				vertical = new Hashtable();
				m_horizontalHash[xHashKey] = vertical;
			}
			
			if(vertical.Contains(yHashKey))
			{
				throw new System.Exception("Contains already tile: " + x + " " + y);
			}
			vertical[yHashKey] = tile;
		}

		/// <summary>
		/// Negative indices map above m_minusOffset so they do not share keys with positive ones;
		/// FromHashKey reverses it. With the offset of 1000000, -3 becomes 1000003.
		/// </summary>
		private int HashKey(int val)
		{
			if(val < 0)
			{
			 	return m_minusOffset - val;
			}
			return val;
		}

		private int FromHashKey(int val)
		{
			if(val > m_minusOffset)
			{
			 	return -(val - m_minusOffset);
			}
			return val;
		}

		public Tile [] All()
		{
			ArrayList list = new ArrayList();

			foreach(DictionaryEntry entry1 in m_horizontalHash)
			{
				int horKey = FromHashKey((int)entry1.Key);				
				Hashtable vertical = entry1.Value as Hashtable;
				if(vertical != null)
				{
					foreach(DictionaryEntry entry2 in vertical)
					{				
						int verKey = FromHashKey((int)entry2.Key);				
						Tile tile = entry2.Value as Tile;

						if(tile != null)
						{
							list.Add(tile);
						}
					}
				}
			}
			Tile [] tiles = new Tile[list.Count];
			list.CopyTo(tiles, 0);
			return tiles;
		}
	}
}

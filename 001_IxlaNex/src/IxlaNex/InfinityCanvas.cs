/*
 * Keeps an unbounded, sparse raster as square tiles addressed by column and row in nested hash
 * tables. Each tile image is held as PNG bytes, with a decoded bitmap cached on demand. Writers go
 * through ByRect with readOnly false, which creates blank tiles over the requested area and clones
 * any image still shared with another canvas. ProjectBitmap uses this to paint a transformed
 * picture into tiles, then drops tiles that ended up transparent. Copy and CopyFrom share tile
 * images between canvases and mark them as copied on both sides, so each canvas clones an image
 * before its first write. Readers such as GetPixel, GetNormal and the Draw overloads fetch tiles
 * through ByRect or All and decode their bitmaps.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;

using ImageLib;
using AntiGrain;
using System.Drawing.Drawing2D;


namespace IxlaNex
{
	public class InfinityCanvas:IVariable
	{
		/// <summary>
		/// Static, so the lock in Draw and ProjectBitmap serializes those calls across every canvas
		/// instance, not just this one.
		/// </summary>
		private static object m_dummy = new object ();
		private string m_name;
		/// <summary>
		/// Maps a column hash key to a Hashtable of row hash key to CompressedBitmap; both keys
		/// pass through HashKey so negative indices fit.
		/// </summary>
		private Hashtable m_horizontalHash = new Hashtable ();
		/// <summary>
		/// Uses the same key layout as m_horizontalHash; a true entry means the image at that cell
		/// may be shared with another canvas and must be cloned before writing.
		/// </summary>
		private Hashtable m_isCopiedHash = new Hashtable ();
		private int m_size = 32;
		/// <summary>
		/// Tiles created by ByRect are one pixel wider and taller than m_size, e.g. 33 by 33 for
		/// size 32, so neighbouring tiles overlap by one pixel.
		/// </summary>
		private int m_extraPixel = 1;
		/// <summary>
		/// Added to the magnitude of negative indices: -3 maps to 1000003. Keys stay distinct only
		/// while non-negative indices stay at or below this value.
		/// </summary>
		private int m_minusOffset = 1000000;

		public class CompressedBitmap
		{


			/// <summary>
			/// PNG-encoded pixels; this is the stored data, re-encoded on every Bitmap assignment.
			/// </summary>
			private byte[] m_bytes;

			public byte[] PngBytes {
				get { return m_bytes; }

			}

			public int Width, Height;

     
            /// <summary>
            /// Copies the encoded bytes and size but not the decoded cache, so the clone decodes on
            /// first access; needs m_bytes to be set.
            /// </summary>
            public CompressedBitmap Clone()
            {
                CompressedBitmap result = new CompressedBitmap();
                result.m_bytes = (byte[]) m_bytes.Clone();
                result.Width = Width;
                result.Height = Height;
                return result;
            }


            /// <summary>
            /// Routes a blank bitmap through the Bitmap setter, so the tile starts as encoded bytes
            /// with no cached decode.
            /// </summary>
            public CompressedBitmap (int width, int height, PixelFormat format)
            {
                Bitmap = new Bitmap(width, height, format);
            }


            public CompressedBitmap ()
            {

            }

            /// <summary>
            /// Instances with a decoded bitmap, in decode order and shared by all instances; at
            /// 10000 entries the oldest loses its cache, which bounds how many decoded buffers stay
            /// alive.
            /// </summary>
            static Queue q = new Queue (10000);

			private Bitmap m_buffer;

			public Bitmap Bitmap {
				get {




					if (m_buffer != null) {
						return m_buffer;
					}

					// An evicted instance just decodes its bytes again on its next access.
					if (q.Count >= 10000) {
						CompressedBitmap wasted = q.Dequeue () as CompressedBitmap;
						wasted.m_buffer = null;
					}


					MemoryStream ms = new MemoryStream (m_bytes);
					m_buffer = new Bitmap (ms);
					ms = null;
					q.Enqueue (this);


					return m_buffer;
				}
				set {

					MemoryStream ms = new MemoryStream ();


					// Every assignment re-encodes to PNG, so a caller must assign a modified
					// bitmap back for the change to persist.
					value.Save (ms, System.Drawing.Imaging.ImageFormat.Png);
					Width = value.Width;
					Height = value.Height;


					m_bytes = ms.ToArray ();
					ms = null;






					// When the caller assigns back the cached bitmap itself, as ProjectBitmap
					// does, the cache already matches the new bytes and is kept; any other bitmap
					// drops the cache so the next get decodes the stored bytes.
					if (value != m_buffer) {
						m_buffer = null;
					}





				}
			}


		}

		/// <summary>
		/// Pairs an image with its canvas position; the canvas stores only the image and rebuilds
		/// positions from the cell index when tiles are read.
		/// </summary>
		public class Tile
		{


			public Tile (CompressedBitmap img, PointF pos)
			{
				this.Img = img;
				this.Pos = pos;
			}

			public Tile (Bitmap bmp, PointF pos)
			{
				this.Img = new CompressedBitmap ();
				Img.Bitmap = bmp;
				this.Pos = pos;
			}


			public CompressedBitmap Img;
			public PointF Pos;




		}

		public InfinityCanvas ()
		{

		}


		public int SizeOfTile {
			get { return this.m_size; }
			set { this.m_size = value; }
		}

		public void Clear ()
		{
			m_horizontalHash.Clear ();
			m_isCopiedHash.Clear ();
		}

		/// <summary>
		/// ByRect pads by one tile on each side, so a point yields up to nine existing tiles.
		/// Because tiles overlap by one pixel, a point on a shared edge can match two, and the
		/// first found wins. Returns Color.Transparent when no tile covers the point.
		/// </summary>
		public Color GetPixel (float x, float y)
		{

			Tile[] tiles = this.ByRect (x, y, x, y, true, false);

			foreach (Tile tile in tiles) {
				if (x >= tile.Pos.X && y >= tile.Pos.Y && x < tile.Pos.X + tile.Img.Width && y < tile.Pos.Y + tile.Img.Height) {
					return tile.Img.Bitmap.GetPixel ((int)(x - tile.Pos.X), (int)(y - tile.Pos.Y));
				}
			}


			return Color.Transparent;

		}


		/// <summary>
		/// Scans every tile, skipping those whose centre lies farther than radius plus SizeOfTile:
		/// with size 32 and radius 10, a squared centre distance above 1764 is skipped. The radius
		/// filters only tiles; the chosen pixel's distance is not checked against it. Returns NaN,
		/// NaN when no tile yields a pixel.
		/// </summary>
		public PointF GetNearestPixel (float x, float y, float radius)
		{


			Tile[] tiles = All ();

			float nearestDistance = float.MaxValue;

			float distance;

			Color transparent1 = Color.Transparent;



			PointF current;

			float pixelX, pixelY;

			float bestX = float.NaN;
			float bestY = float.NaN;

			foreach (Tile tile in tiles) {

				float xx = tile.Pos.X + SizeOfTile / 2f;
				float yy = tile.Pos.Y + SizeOfTile / 2f;

				distance = (xx - x) * (xx - x) + (yy - y) * (yy - y);

				if (distance > (radius + SizeOfTile) * (radius + SizeOfTile)) {
					continue;
				}


				Bitmap b = tile.Img.Bitmap;


				// Coordinates are made tile-local for the search and converted back to canvas
				// coordinates below.
				current = ImageMath.ClosestPixel (b, x - tile.Pos.X, y - tile.Pos.Y, transparent1);

				if (float.IsNaN (current.X) || float.IsNaN (current.Y)) {
					continue;
				}



				pixelX = current.X + tile.Pos.X;
				pixelY = current.Y + tile.Pos.Y;



				distance = (pixelX - x) * (pixelX - x) + (pixelY - y) * (pixelY - y);

				if (distance < nearestDistance) {
					nearestDistance = distance;
					bestX = pixelX;
					bestY = pixelY;


				}




			}


			return new PointF (bestX, bestY);

		}

		/// <summary>
		/// Uses the same lookup as GetPixel and returns (0, 0) when no tile covers the point.
		/// </summary>
		public PointF GetNormal (float x, float y)
		{
			Tile[] tiles = this.ByRect (x, y, x, y, true, false);


			foreach (Tile tile in tiles) {
				if (x >= tile.Pos.X && y >= tile.Pos.Y && x < tile.Pos.X + tile.Img.Width && y < tile.Pos.Y + tile.Img.Height) {
				
					Bitmap bmp = tile.Img.Bitmap;

					return ImageMath.NormalAtPixel (bmp, x - tile.Pos.X, y - tile.Pos.Y);

                    
				}
			}


			return new PointF (0, 0);





		}


		/// <summary>
		/// The cell index truncates toward zero, so a position of -10 with size 32 gives column 0,
		/// while -32 gives -1. Only the image is stored; the position is later recomputed as index
		/// times size, which snaps unaligned positions.
		/// </summary>
		public void AddTile (Tile tile, bool isCopied)
		{




			int tileX = (int)((tile.Pos.X) / m_size);
			int tileY = (int)((tile.Pos.Y) / m_size);

			int hashTileX = this.HashKey (tileX);
			int hashTileY = this.HashKey (tileY);


			Hashtable tiles = m_horizontalHash [hashTileX] as Hashtable;


			if (tiles == null) {
				tiles = new Hashtable ();
				m_horizontalHash [hashTileX] = tiles;
			}



			// Checked before the copy mark is set, so a rejected add leaves no copy mark behind.
			if (tiles.Contains (hashTileY)) {
				throw new Exception ("Contains already tile: " + tileX.ToString () + " " + tileY.ToString ());
			}


			if (isCopied) {
				Hashtable isCopiedTiles = m_isCopiedHash [hashTileX] as Hashtable;

				if (isCopiedTiles == null) {
					isCopiedTiles = new Hashtable ();
					m_isCopiedHash [hashTileX] = isCopiedTiles;
				}

				isCopiedTiles [hashTileY] = true;


			}



			tiles [hashTileY] = tile.Img;

		}


		/// <summary>
		/// Overwrites whatever occupies the cell and sets or clears its copy mark to match
		/// isCopied, so a stale mark cannot make a later ByRect clone the new image.
		/// </summary>
		public void ReplaceTile (Tile tile, bool isCopied)
		{




			int tileX = (int)((tile.Pos.X) / m_size);
			int tileY = (int)((tile.Pos.Y) / m_size);

			int hashTileX = this.HashKey (tileX);
			int hashTileY = this.HashKey (tileY);


			Hashtable tiles = m_horizontalHash [hashTileX] as Hashtable;


			if (tiles == null) {
				tiles = new Hashtable ();
				m_horizontalHash [hashTileX] = tiles;
			}


			Hashtable isCopiedTiles = m_isCopiedHash [hashTileX] as Hashtable;

			if (isCopiedTiles == null) {
				isCopiedTiles = new Hashtable ();
				m_isCopiedHash [hashTileX] = isCopiedTiles;
			}


			if (isCopied) {
				isCopiedTiles [hashTileY] = isCopied;
			} else {
				isCopiedTiles.Remove (hashTileY);
			}

			tiles [hashTileY] = tile.Img;

		}


		/// <summary>
		/// Resolves the cell the same way as AddTile and removes both the image and the copy mark;
		/// emptied column tables are kept.
		/// </summary>
		public void RemoveTile (Tile tile)
		{


			int tileX = (int)((tile.Pos.X) / m_size);
			int tileY = (int)((tile.Pos.Y) / m_size);

			int hashTileX = this.HashKey (tileX);
			int hashTileY = this.HashKey (tileY);


			Hashtable tiles = m_horizontalHash [hashTileX] as Hashtable;

			if (tiles == null) {
				return;
			}



			tiles.Remove (hashTileY);


			Hashtable isCopiedTiles = m_isCopiedHash [hashTileX] as Hashtable;

			if (isCopiedTiles == null) {
				return;
			}




			isCopiedTiles.Remove (hashTileY);







		}

		private int HashKey (int val)
		{
			if (val < 0) {
				return m_minusOffset - val;
			} else {
				return val;
			}


		}

		/// <summary>
		/// Inverts HashKey: 1000003 gives -3, and values up to m_minusOffset come back unchanged.
		/// </summary>
		private int FromHashKey (int val)
		{

			if (val > m_minusOffset) {
				return -(val - m_minusOffset);
			} else {
				return val;
			}
		}

		/// <summary>
		/// Returns a Tile for each occupied cell in the padded range. With readOnly false it fills
		/// missing cells with blank tiles and clones shared images first, so later writes stay
		/// private to this canvas. With createCopies the returned images are clones and the stored
		/// ones are untouched.
		/// </summary>
		public Tile[] ByRect (float minX, float minY, float maxX, float maxY, bool readOnly, bool createCopies)
		{



			// Integer division truncates toward zero and tiles carry an extra pixel, so the range
			// is widened by one cell each way: minX -5, maxX 40 and size 32 give columns -1
			// through 2.
			int tileMinX = (int)minX / m_size - 1;
			int tileMinY = (int)minY / m_size - 1;

			int tileMaxX = (int)maxX / m_size + 1;
			int tileMaxY = (int)maxY / m_size + 1;






			ArrayList resultList = new ArrayList ();

			for (int i = tileMinX; i <= tileMaxX; i++) {

				int hashX = HashKey (i);

				Hashtable tiles = m_horizontalHash [hashX] as Hashtable;
				Hashtable isCopiedTiles = m_isCopiedHash [hashX] as Hashtable;


				// Column tables are created even on read-only calls.
				if (tiles == null) {
					tiles = new Hashtable ();
					m_horizontalHash [hashX] = tiles;
				}

                

				for (int j = tileMinY; j <= tileMaxY; j++) {



					int hashY = HashKey (j);

					CompressedBitmap cb = tiles [hashY] as CompressedBitmap;




					// A writable fetch replaces a shared image with its own clone and clears the
					// mark, so the other canvas keeps the original.
					if (isCopiedTiles != null && !readOnly) {


						bool tileIsCopied = ((isCopiedTiles != null) && (isCopiedTiles.Contains (hashY)));



						if (tileIsCopied) {

							cb = cb.Clone ();

							isCopiedTiles.Remove (hashY);
						}




					} 




					if (cb == null) {


						if (readOnly) {
							continue;
						} else {




							cb = new CompressedBitmap (m_size + m_extraPixel, m_size + m_extraPixel, PixelFormat.Format32bppArgb);

						}


					}



					// Stores back the possibly cloned or newly created image; on a read-only pass
					// this rewrites the same object.
					tiles [hashY] = cb;


					// The clone is made after storing, so the canvas keeps its own image and the
					// caller gets an independent copy.
					if (createCopies) {

                        CompressedBitmap cb2 = cb.Clone();

						cb = cb2;




					}



					// The position is rebuilt from the cell index, e.g. column -1 at size 32 gives
					// x -32.
					PointF tilePostition = new PointF (i * m_size, j * m_size);





					resultList.Add (new Tile (cb, tilePostition));


				}


			}


			Tile[] resultArray = new Tile[resultList.Count];
			resultList.CopyTo (resultArray, 0);



			return resultArray;




		}




		/// <summary>
		/// Returns tiles wrapping the stored images themselves, in hash table order, and ignores
		/// copy marks, so writing through them would also change any canvas sharing those images.
		/// </summary>
		public Tile[] All ()
		{
			ArrayList resultList = new ArrayList ();


			foreach (DictionaryEntry hi in m_horizontalHash) {



				int x = (int)FromHashKey ((int)hi.Key);



				Hashtable vtable = hi.Value as Hashtable;



				if (vtable != null) {



					foreach (DictionaryEntry vi in vtable) {



						int y = (int)FromHashKey ((int)vi.Key);



						CompressedBitmap cb = vi.Value as CompressedBitmap;

						if (cb != null) {



							PointF position = new PointF ((float)x * m_size, (float)y * m_size);



							resultList.Add (new Tile (cb, position));

						}



					}






				}






			}



			Tile[] resultArray = new Tile[resultList.Count];
			resultList.CopyTo (resultArray, 0);



			return resultArray;





		}




		/// <summary>
		/// Traverses like All, but each tile gets a clone, so the result is independent of this
		/// canvas and of any canvas sharing its images.
		/// </summary>
		public Tile[] CopyAll ()
		{
			ArrayList resultList = new ArrayList ();


			foreach (DictionaryEntry hi in m_horizontalHash) {



				int x = (int)FromHashKey ((int)hi.Key);



				Hashtable vtable = hi.Value as Hashtable;



				if (vtable != null) {



					foreach (DictionaryEntry vi in vtable) {



						int y = (int)FromHashKey ((int)vi.Key);



						CompressedBitmap cb = vi.Value as CompressedBitmap;

						if (cb != null) {



							PointF position = new PointF ((float)x * m_size, (float)y * m_size);



							resultList.Add (new Tile (cb.Clone(), position));

						}



					}






				}






			}



			Tile[] resultArray = new Tile[resultList.Count];
			resultList.CopyTo (resultArray, 0);



			return resultArray;





		}










		/// <summary>
		/// The Graphics supplies only its transform; each tile is drawn into buffer through that
		/// transform followed by a translation to the tile's position. Tiles come in hash table
		/// order, so which tile wins on a shared one-pixel edge is not fixed.
		/// </summary>
		public void Draw (Graphics g, Bitmap buffer)
		{


			lock (m_dummy) {




				Tile[] tiles = this.All ();



				Matrix origTransform = g.Transform.Clone ();

				foreach (Tile tile in tiles) {

					int tileX = (int)tile.Pos.X;
					int tileY = (int)tile.Pos.Y;


					Matrix m = origTransform.Clone ();

					m.Translate (tileX, tileY);

					Bitmap b = tile.Img.Bitmap;

					ImageDrawing.DrawImageFast (b, buffer, m);

				}
			}


		}

		/// <summary>
		/// Clears buffer to transparent, then draws every tile through transform translated to the
		/// tile's position, passing mask when one is given. Unlike the Draw overloads it takes no
		/// lock.
		/// </summary>
		public void GenerateBitmap (Bitmap buffer, Bitmap mask, Matrix transform)
		{


			Graphics g = Graphics.FromImage (buffer);
			g.Clear (Color.Transparent);
			float tileX, tileY;


			Bitmap imgTile;
			Tile[] tiles = this.All ();


			Matrix m;

			foreach (Tile tile in tiles) {

				tileX = tile.Pos.X;
				tileY = tile.Pos.Y;


				m = transform.Clone ();

				m.Translate (tileX, tileY);

				imgTile = tile.Img.Bitmap;


				if (mask != null) {
					ImageDrawing.DrawImageFastIfTransparent (imgTile, buffer, m, mask);

				} else {
					ImageDrawing.DrawImageFastIfTransparent (imgTile, buffer, m);

				}
			}




		}




		/// <summary>
		/// Maps the picture's corners through the inverse of transform to find the canvas area it
		/// covers. A 100 by 50 picture under a transform that scales canvas to picture by 2 covers
		/// 0..50 by 0..25. ByRect widens this to columns -1..2 and rows -1..1, twelve tiles.
		/// </summary>
		public void ProjectBitmap (Bitmap picture, Matrix transform)
		{




			lock (m_dummy) {




				//compute affected infinity regions






				int pictureWidth = picture.Width;
				int pictureHeight = picture.Height;


				PointF[] pictureCorners = new PointF[4]{new PointF (0, 0), new PointF (pictureWidth, 0), new PointF (0, pictureHeight), new PointF (pictureWidth, pictureHeight)};


				Matrix transformInv = transform.Clone ();


				transformInv.Invert ();


				transformInv.TransformPoints (pictureCorners);



				float minX = float.MaxValue;
				float maxX = float.MinValue;

				float minY = float.MaxValue;
				float maxY = float.MinValue;


				for (int i = 0; i < pictureCorners.Length; i++) {
					if (pictureCorners [i].X < minX) {
						minX = pictureCorners [i].X;

					}

					if (pictureCorners [i].X > maxX) {
						maxX = pictureCorners [i].X;

					}

					if (pictureCorners [i].Y < minY) {
						minY = pictureCorners [i].Y;

					}


					if (pictureCorners [i].Y > maxY) {
						maxY = pictureCorners [i].Y;

					}


				}


				// This writable fetch creates blank tiles over the area and breaks sharing before
				// any pixel changes.
				Tile[] tiles = this.ByRect (minX, minY, maxX, maxY, false, false);



				foreach (Tile tile in tiles) {






					// Transform with the tile offset prepended maps tile-local points into the
					// picture; its inverse maps picture pixels into the tile.
					Matrix m = transform.Clone ();

					m.Translate (tile.Pos.X, tile.Pos.Y);
					m.Invert ();




					Bitmap img = tile.Img.Bitmap;

					ImageDrawing.DrawImageFastIfTransparent (picture, img, m);



					// Assigning the same bitmap back re-encodes the edited pixels; without it the
					// change would be lost once the decode cache is evicted.
					tile.Img.Bitmap = img;






				}

				// Drops every tile ImageMath reports as transparent, including blank tiles ByRect
				// just created where the picture did not reach.
				RemoveTransparentTiles ();

			}








		}

		/// <summary>
		/// Decodes every tile, which can cycle many images through the shared decode cache.
		/// </summary>
		private void RemoveTransparentTiles ()
		{
			Tile[] tiles = this.All ();



			for (int i = 0; i < tiles.Length; i++) {
				if (ImageMath.IsTransparent (tiles [i].Img.Bitmap)) {
					this.RemoveTile (tiles [i]);
				}
			}
		}


		public string Name {
			get { return this.m_name; }
			set { this.m_name = value; }
		}

		/// <summary>
		/// Replaces the target's tables and tile size and shares each image by reference; copying
		/// onto itself returns early so its tables are not reset.
		/// </summary>
		private static void CopyStructure (InfinityCanvas from, InfinityCanvas to)
		{

			if (from == to) {
				return;
			}


			to.m_horizontalHash = new Hashtable ();
			to.m_isCopiedHash = new Hashtable ();
			to.m_size = from.m_size;

			foreach (DictionaryEntry source_horizontal in from.m_horizontalHash) {

				Hashtable target_vertical = new Hashtable ();

				Hashtable source_vertical = source_horizontal.Value as Hashtable;

				Hashtable isCopied_vertical = new Hashtable ();

				int key = (int)source_horizontal.Key;

				// The source may lack a mark table for this column; one is created so its tiles
				// can be marked too.
				Hashtable sourceIsCopied_vertical = from.m_isCopiedHash [key] as Hashtable;

				if (sourceIsCopied_vertical == null) {
					sourceIsCopied_vertical = new Hashtable ();
					from.m_isCopiedHash [key] = sourceIsCopied_vertical;
				}

				foreach (DictionaryEntry pair in source_vertical) {
					int sourceKey = (int)pair.Key;

					CompressedBitmap img = pair.Value as CompressedBitmap;


					target_vertical [sourceKey] = img;

					// Every image is shared by reference with the source canvas and marked as
					// copied, so the first writable ByRect on either side clones it. The source's
					// own marks are set as well.
					isCopied_vertical [sourceKey] = true;
					sourceIsCopied_vertical [sourceKey] = true;
				}




				to.m_horizontalHash [key] = target_vertical;
				to.m_isCopiedHash [key] = isCopied_vertical;



			}







		}

		/// <summary>
		/// Shares images with this canvas and copies the name; the first writable access on either
		/// canvas clones the images it touches.
		/// </summary>
		public IVariable Copy ()
		{

			InfinityCanvas result = new InfinityCanvas ();

			CopyStructure (this, result);





			result.m_name = this.m_name;



			return result;
		}

		/// <summary>
		/// Throws InvalidCastException for any other IVariable; the name is not copied.
		/// </summary>
		public void CopyFrom (IVariable variable)
		{
			InfinityCanvas from = (InfinityCanvas)variable;


			CopyStructure (from, this);



		}

		/// <summary>
		/// Picks one of three paths. If a back buffer exists, it draws there with GDI+ using the
		/// supplied transform and clip. For AggGraphics it composites into a pooled buffer.
		/// Otherwise it hands each tile to IGraphics.DrawImage.
		/// </summary>
		public void Draw (IGraphics graphics)
		{

			lock (m_dummy) {

				Bitmap buffer = graphics.GetBackBuffer (this);





				Tile[] tiles = this.All ();




				if (buffer != null) {


					Graphics g = Graphics.FromImage (buffer);



					Matrix tr = graphics.GetTransform (this).Clone ();


					g.Transform = tr;


					Region clip = graphics.GetClip (this);

					if (clip != null) {
						g.Clip = clip;
					}




					foreach (Tile tile in tiles) {




						float tileX = tile.Pos.X;
						float tileY = tile.Pos.Y;




						Bitmap img = tile.Img.Bitmap;

						g.DrawImage (img, tileX, tileY);

					}



					g.Flush ();



				} 

				else if (graphics is AggGraphics) {
					AggGraphics aggGraphics = (AggGraphics)graphics;

					Agg agg = aggGraphics.Agg;



					// This pooled buffer matches the Agg target's size and is returned through
					// Deliver after use.
					Bitmap buffer2 = ImageBufferLibrary.GetBuffer (agg.BufferWidth, agg.BufferHeight);

					Graphics g = Graphics.FromImage (buffer2);
					g.Clear (Color.Transparent);


					Matrix tr = graphics.GetTransform (this).Clone ();
					Bitmap mask = graphics.GetMask (this);



					foreach (Tile tile in tiles) {




						float tileX = tile.Pos.X;
						float tileY = tile.Pos.Y;


						Matrix m = tr.Clone ();

						m.Translate (tileX, tileY);

						Bitmap img = tile.Img.Bitmap;

						if (mask != null) {
							ImageDrawing.DrawImageFastIfTransparent (img, buffer2, m, mask);
						} else {
							ImageDrawing.DrawImageFastIfTransparent (img, buffer2, m);
						}


					}



					// Tile transforms are already applied in buffer2, so the Agg transform is set
					// to identity for the blit and then restored.
					Matrix tr2 = agg.Transform.Clone ();

					agg.Transform = new Matrix ();
					agg.DrawImage (buffer2, 0, 0);

					agg.Transform = tr2;

					ImageBufferLibrary.Deliver (buffer2);




				} else {


					IGraphics iGraphics = graphics;

					foreach (Tile tile in tiles) {
						// Tile positions are truncated to integers here.
						iGraphics.DrawImage (this, tile.Img.Bitmap, (int)tile.Pos.X, (int)tile.Pos.Y);
					}
				}







			}



		}


	}
}

/*
 * Value types for shape records: an end-of-shape marker and an edge record whose fields hold a
 * line-or-curve flag, coordinate bit sizes, and control, anchor and plain X/Y deltas.
 */
using System;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace FlashLib
{
	public struct ShapeRecordEnd : ShapeRecord
	{
		public bool ShapeRecordType;	// Always 0 for an end of shape
		public Byte EndOfShape;

        /// <summary>
        /// Sets the record type flag to false and EndOfShape to 0.
        /// </summary>
        public ShapeRecordEnd(bool ok)
        {
            ShapeRecordType = false;
            EndOfShape = 0;
        }
	}

	public struct ShapeRecordEdge : ShapeRecord
	{
		public bool ShapeRecordType;    // Always 1 for edge
		public bool ShapeEdgeType;  // If 1, line. Else a curve.
		public Byte ShapeCoordSize; // NumBits
		public Byte ShapeCoordRealSize; // NumBitsReal

		public int ShapeControlDeltaX;
		public int ShapeControlDeltaY;

		public int ShapeAnchorDeltaX;
		public int ShapeAnchorDeltaY;

		public int ShapeDeltaX;
		public int ShapeDeltaY;

        /// <summary>
        /// Every field starts at zero or false, so the edge flags say curve, and all deltas and bit
        /// sizes stay 0 until a caller assigns them.
        /// </summary>
        public ShapeRecordEdge(System.Drawing.PointF x1, System.Drawing.PointF x2)
        {
            ShapeRecordType = false;
            ShapeEdgeType = false;
            ShapeCoordSize = 0;
            ShapeCoordRealSize = 0;

            ShapeControlDeltaX = 0;
            ShapeControlDeltaY = 0;

            ShapeAnchorDeltaX = 0;
            ShapeAnchorDeltaY = 0;

            ShapeDeltaX = 0;
            ShapeDeltaY = 0;
        }
	}
}

 using System;

namespace RenderLib
{
    /// <summary>
    /// This class adresses blocks of the grid
    /// </summary>
    public class BlockAddress
    {
        /// <summary>
        /// Kind of block addressed; TYPE_LINE is the default.
        /// </summary>
        public const int TYPE_RECT = 0;
        public const int TYPE_LINE = 1;

        public int Type = BlockAddress.TYPE_LINE;
        public int Pos;
    }
}

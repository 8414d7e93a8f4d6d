/*
 * Elementwise helpers for float blocks; each one touches only the first BLOCK_LENGTH entries of
 * the arrays passed in.
 */
namespace RenderLib
{
    public class Operations
    {
        /// <summary>
        /// An array shorter than this raises IndexOutOfRangeException once an index passes its end,
        /// and entries past this length are never touched.
        /// </summary>
        private const int BLOCK_LENGTH = 4096;

        public static void Add(float[] block, float val)
        {
            for (int i = 0; i < BLOCK_LENGTH; i++)
            {
                block[i] += val;
            }
        }

        public static void Multiply(float[] block, float val)
        {
            for (int i = 0; i < BLOCK_LENGTH; i++)
            {
                block[i] *= val;
            }
        }

        public static bool IsZero(float[] block)
        {
            for (int i = 0; i < BLOCK_LENGTH; i++)
            {
                if (block[i] != 0)
                    return false;
            }
            return true;
        }

        public static void SetZero(float[] block)
        {
            for (int i = 0; i < BLOCK_LENGTH; i++)
            {
                block[i] = 0;
            }
        }

        public static void CopyTo(float[] from, float[] to)
        {
            for (int i = 0; i < BLOCK_LENGTH; i++)
            {
                to[i] = from[i];
            }
        }
    }
}

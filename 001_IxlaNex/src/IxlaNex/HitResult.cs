/*
 * Pairs a draw operation with a color; both public fields are set by the constructor.
 */
using System.Drawing;

namespace IxlaNex {
    public class HitResult {
        public IDrawOperation DrawOperation = null;
        public Color HitColor;

        public HitResult(IDrawOperation drawOperation, Color hitColor) {
            DrawOperation = drawOperation;
            HitColor = hitColor;
        }
    }
}

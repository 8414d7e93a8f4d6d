/*
 * A Control with no behavior of its own; AddControl uses it for GROUP and PANEL.
 */
namespace Pririnia {
    using System.Drawing.Drawing2D;

    public class Group : Control {
        public Group() {
        }
    }
}

/*
 * Adds nothing to Control; AddControl builds it for GROUP and PANEL.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Pririnia {
public class Group : Control {
    public Group() {}
}

}

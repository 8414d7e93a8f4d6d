/*
 * Holds a shared icon, StickmanIcon, that stays null until something assigns it.
 */
using System.Windows.Forms;
using System.Drawing;

namespace IxlaNex {
    public class AppIcon {

        #region Resources

        public static Icon StickmanIcon = null;

        #endregion

    } // class AppIcon

} // namespace IxlaNex

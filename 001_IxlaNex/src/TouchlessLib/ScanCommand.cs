/*
 * Defines the two internal scan command values, addMarker and remMarker.
 */
using System.Windows.Forms;

namespace TouchlessLib {
	internal enum ScanCommand {
		addMarker,
		remMarker
	}
}

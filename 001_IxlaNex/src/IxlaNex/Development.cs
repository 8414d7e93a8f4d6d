/*
 * Gathers switches for experimental features and a simple accumulating stopwatch keyed by
 * description strings. StartTimer records a start moment and StopTimer adds the elapsed seconds to
 * a running total for the same key; both do nothing unless TakeTime is set. WriteLog lets the user
 * pick a text file, writes one line per total and tries to open it. Error shows an exception's
 * message and can save its full text the same way. The timer state lives in two static
 * dictionaries shared by every caller.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace IxlaNex {

    /// <summary>
    /// Some of the experimental features go here
    /// </summary>
    public class Development {
        #region Patterns

        /// <summary>
        /// Compile-time constants, so code guarded by them is fixed when building, unlike the
        /// static flags below, which can be changed while running.
        /// </summary>
        public const bool ActivatePatterns = true;

        #endregion

        #region Exporting

        public const bool ActivateExportDialog = false;

        #endregion

        #region Experimental Features

        /// <summary>
        /// Runtime switches for experimental features; they are mutable statics shared by the whole
        /// application.
        /// </summary>
        public static bool  ActivateOpenGL = true;
        public static bool  ActivateCanvasOpenGL = false;
        public static bool  ActivateBrushSubtractPixel = true;
        public static bool  ActivateShakeMode = false;
        public static bool  ActivateAnnotations = true;
        public static bool  ActivateImportScene = false;
        public static bool  ActivateFigurePreview = true;
        public static bool ActivateHideToolbar = true;

        #endregion

        #region Performance Timer
        /// <summary>
        /// Master switch for the timers: while false, StartTimer and StopTimer return at once and
        /// record nothing.
        /// </summary>
        public static bool TakeTime = false;

        /// <summary>
        /// Keys to pass to StartTimer and StopTimer; a backslash inside a key is only part of the
        /// key text and is written to the log as is.
        /// </summary>
        public const string TIMER_STICKMANDOCUMENT                  = "StickmanDocument Read+Save";
        public const string TIMER_GAME_INFO                         = "GameInfo Read+Save";
        public const string TIMER_CAMERA                            = "Camera Read+Save";
        public const string TIMER_FIGURES                           = "Figures Read+Save";
        public const string TIMER_MATRIX                            = "Matrix Read+Save";
        public const string TIMER_CANVAS                            = "Canvas Read+Save";
        public const string TIMER_CANVAS_TILE                       = "Canvas\\Tile";
        public const string TIMER_DB_COMPRESSED                     = "DB\\Compressed";
        public const string TIMER_DB_UNCOMPRESSED                   = "DB\\Uncompressed";
        public const string TIMER_DB_SAVE_IDS                       = "DB\\SaveIDs";
        public const string TIMER_ADD_TILE                          = "Add Tile To Canvas";
        public const string TIMER_REFRESH_QUARINO_TREE             = "Refresh Quarino Tree";
        public const string TIMER_ADD_UTILS_TO_FIGURE               = "Add Utils To Figure";
        public const string TIMER_ADD_FIGURE_IN_STICKMAN            = "Add Figure In Stickman";
        public const string TIMER_DELETE_FIGURE_IN_STICKMAN         = "Delete Figure In Stickman";
        public const string TIMER_OPENGL_BUFFER                     = "OpenGL Buffer";
        public const string TIMER_INFINITYCANVAS_DRAWCANVASUNDER    = "InfinityCanvas DrawCanvasUnder";
        public const string TIMER_INFINITYCANVAS_DRAW_CANVASOVER    = "InfinityCanvas DrawCanvasOver";
        public const string TIMER_OPTIMIZEMANAGER_COMPUTE           = "OptimizeManager Compute";
        public const string TIMER_DRAWING_ERASE                     = "Drawing Erase";
        public const string TIMER_BLUR_EFFECT                       = "Blur Effect";
        public const string TIMER_BLUR_EFFECT_GAUSSIANBLUR          = "Blur Effect\\Gaussian Blur";
        public const string TIMER_BLUR_EFFECT_DRAWINGIMAGE          = "Blur Effect\\Drawing Image";
        public const string TIMER_GAUSSIANBLUR_PREPARE_BUFFER       = "Gaussian Blur Prepare Buffer";
        public const string TIMER_GC_COLLECTION                     = "Garbage Collection Timer";


        /// <summary>
        /// Start moment of the latest StartTimer call per key; starting the same key again
        /// overwrites the earlier moment.
        /// </summary>
        private static Dictionary<string, DateTime> m_timers = new Dictionary<string, DateTime>();
        /// <summary>
        /// Seconds accumulated per key over all completed start/stop pairs.
        /// </summary>
        private static Dictionary<string, double> m_seconds = new Dictionary<string, double>();

        public static void StartTimer(string description) {
            if(!TakeTime) return;
            m_timers[description] = DateTime.Now;    
        }

        /// <summary>
        /// Needs an earlier StartTimer with the same key made while TakeTime was set; otherwise the
        /// dictionary lookup throws KeyNotFoundException.
        /// </summary>
        public static void StopTimer(string description) {
            if (!TakeTime) return;
            DateTime start = m_timers[description];
            double seconds = DateTime.Now.Subtract(start).TotalSeconds;
            // Adds to the previous total. Example: two 0.5 second intervals under one key leave
            // 1.0 stored for it.
            if (m_seconds.ContainsKey(description)) {
                seconds += m_seconds[description];
            }
            m_seconds[description] = seconds;
        }


        /// <summary>
        /// Writes every accumulated total right-aligned in 20 characters, then a tab, then its key;
        /// cancelling the dialog writes nothing.
        /// </summary>
        public static void WriteLog() {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "Text (*.txt)|*.txt";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK) {
                StreamWriter sw = new StreamWriter(saveFileDialog1.FileName);
                foreach (string description in m_seconds.Keys) {
                    // Invariant culture keeps '.' as the decimal point whatever the user's locale.
                    string seconds = m_seconds[description].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    sw.WriteLine(seconds.PadLeft(20, ' ') + "\t" + description);
                }
                sw.Close();

                // Opening the written file is best effort, and any failure there is ignored.
                try {
                    Process.Start(saveFileDialog1.FileName);
                } catch {
                }
            }

        }

        /// <summary>
        /// Asks whether to save the exception's full text from ToString, which includes the stack
        /// trace; answering No only closes the box.
        /// </summary>
        public static void Error(Exception ex) {
            DialogResult res = MessageBox.Show(
                ex.Message + "\r\n\r\nDo you want to save the error for reporting?", "Error",
                MessageBoxButtons.YesNo, MessageBoxIcon.Error);
            if (res == DialogResult.Yes) {
                SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.Filter = "Text (*.txt)|*.txt";

                try {
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK) {
                        StreamWriter sw = new StreamWriter(saveFileDialog1.FileName);
                        sw.WriteLine(ex.ToString());
                        sw.Close();

                        try {
                            Process.Start(saveFileDialog1.FileName);
                        } catch {
                        }
                    }
                } catch {
                    // If showing the dialog or writing the file fails, the original exception goes
                    // to the caller instead of the error from saving.
                    throw ex;
                }
            }
        }
        #endregion
    } // class Development


} // namespace IxlaNex

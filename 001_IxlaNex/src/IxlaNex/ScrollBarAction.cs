/*
 * Turns a held scroll button into auto-repeating direction events. StartAction records the
 * direction and starts an 800 ms delay timer. That timer's first tick turns itself off, starts a
 * 150 ms repeat timer and raises one event. The repeat timer then raises an event on every tick
 * until StopAction turns off both timers. Both are Windows Forms timers, so the events are raised
 * on the UI thread.
 */
using System;
using System.Windows.Forms;

namespace IxlaNex
{
    public class ScrollBarAction
    {
        #region enums

        /// <summary>
        /// The direction chosen by FireEvent decides which one of the four events is raised.
        /// </summary>
        public enum ACTION
        {
            GO_UP = 0,
            GO_DOWN,
            GO_LEFT,
            GO_RIGHT
        }

        #endregion
        #region delegates

        public delegate void GoUpEventHandler(object sender, EventArgs evt);
        public delegate void GoDownEventHandler(object sender, EventArgs evt);
        public delegate void GoLeftEventHandler(object sender, EventArgs evt);
        public delegate void GoRightEventHandler(object sender, EventArgs evt);

        #endregion

        #region GoUp Event
        public event GoUpEventHandler GoUp;
        #endregion

        #region GoDown Event
        public event GoDownEventHandler GoDown;
        #endregion

        #region GoLeft Event
        public event GoLeftEventHandler GoLeft;
        #endregion

        #region GoRight Event
        public event GoRightEventHandler GoRight;
        #endregion

        #region members

        /// <summary>
        /// Each tick reads this field. Calling StartAction while the repeat timer runs switches the
        /// direction from the next tick on.
        /// </summary>
        ACTION m_currentAction;

        System.Windows.Forms.Timer m_startTimer = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();

        #endregion

        #region ctor

        public ScrollBarAction()
        {
            // The first event comes after 800 ms, then one follows every 150 ms.
            m_startTimer.Interval = 800;
            m_timer.Interval = 150;
            m_startTimer.Tick += new EventHandler(m_startTimer_Tick);
            m_timer.Tick += new EventHandler(m_timer_Tick);
        }

        #endregion

        #region public
        /// <summary>
        /// This does not stop a repeat timer that is already running; only StopAction does.
        /// </summary>
        public void StartAction(ACTION action)
        {
            m_currentAction = action;
            m_startTimer.Enabled = true;
        }

        public void StopAction()
        {
            m_startTimer.Enabled = false;
            m_timer.Enabled = false;
        }
        #endregion

        #region private
        /// <summary>
        /// An event with no subscribers is skipped, so a tick with no handler does nothing.
        /// </summary>
        private void FireEvent()
        {
            switch (m_currentAction)
            {
                case ACTION.GO_UP:
                    if (GoUp != null)
                        GoUp(this, new EventArgs());
                    break;

                case ACTION.GO_DOWN:
                    if (GoDown != null)
                        GoDown(this, new EventArgs());
                    break;

                case ACTION.GO_LEFT:
                    if (GoLeft != null)
                        GoLeft(this, new EventArgs());
                    break;

                case ACTION.GO_RIGHT:
                    if (GoRight != null)
                        GoRight(this, new EventArgs());
                    break;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Turning the delay timer off makes it fire once per StartAction; the repeat timer takes
        /// over from here.
        /// </summary>
        private void m_startTimer_Tick(object sender, EventArgs e)
        {
            m_startTimer.Enabled = false;
            m_timer.Enabled = true;

            FireEvent();
        }

        private void m_timer_Tick(object sender, EventArgs e)
        {
            FireEvent();
        }

        #endregion
    }
}

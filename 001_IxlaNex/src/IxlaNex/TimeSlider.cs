/*
 * A WinForms timeline control that draws frames in three horizontal bands. The top band holds a
 * scrollbar with two stretch handles, showing the visible window over the whole frame range. The
 * middle band holds a frame ruler and the current-frame label. The bottom band holds coloured
 * keyframes and relation triangles. MouseDown classifies a press with ControlHit and stores the
 * action in m_controlAction, together with a snapshot of the cursor, start, length and offset.
 * MouseMove applies drags relative to that snapshot. MouseUp raises the summary events and clears
 * the action. The visible window spans frames m_start to m_start + m_length - 1, and every mouse
 * event repaints through an off-screen bitmap.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace IxlaNex
{
    /// <summary>
    /// The Load handler resets StartFrame, PreviewLength, CurrentFrame and FrameCount to 0, 100, 0
    /// and 300, so values assigned before the control loads are replaced. App must be assigned
    /// before the first paint.
    /// </summary>
    public class TimeSlider : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Optional source of relation markers; while it is null, painting skips the triangle pass
        /// entirely.
        /// </summary>
        private RelationInfoCollection m_relationInfo = null;

        /// <summary>
        /// Smallest window the stretch drags allow, in frames. It is also the divisor used to build
        /// the time label inside the scrollbar.
        /// </summary>
        public const int MIN_LENGTH = 25;

        #region Events

        /// <summary>
        /// During a current-frame drag, each frame change raises BeforeCurrentFrameChanged and then
        /// CurrentFrameChanging. CurrentFrameChanged and AfterCurrentFrameChanged come only at
        /// mouse up.
        /// </summary>
        public delegate void BeforeCurrentFrameChangedEventHandler(object sender, EventArgs evt);
        public delegate void CurrentFrameChangedEventHandler(object sender, CurrentFrameChangedEventArgs evt);
        public delegate void CurrentFrameChangingEventHandler(object sender, CurrentFrameChangedEventArgs evt);
        public delegate void KeyFrameMovedEventHandler(object sender, KeyFrameMovedEventArgs evt);
        public delegate void KeyFrameCopiedEventHandler(object sender, KeyFrameCopiedEventArgs evt);
        public delegate void AfterCurrentFrameChangedEventHandler(object sender, CurrentFrameChangedEventArgs evt);
        public delegate void PreviewAreaChangedEventHandler(object sender, EventArgs evt);
        public delegate void DoubleClickedFrameEventHandler(object sender, System.EventArgs evt);
        public delegate void AfterPreviewAreaChangedEventHandler(object sender, AfterPreviewAreaChangedEventArgs e);

        /// <summary>
        /// InsertTime is the frame where the copy was placed. KeyFrame is the source key the copy
        /// was made from, not the new copy.
        /// </summary>
        public class KeyFrameCopiedEventArgs : System.EventArgs
        {
            #region Fields

            /// <summary>
            /// Frame at which the Control-drag inserted the copy.
            /// </summary>
            private int m_insertTime;
            /// <summary>
            /// Source key, passed as prevFrame by the copying branch of the keyframe drag.
            /// </summary>
            private KeyFrame m_keyFrame;
            
            #endregion
            
            #region Properties

            public int InsertTime
            {
                get { return m_insertTime; }
            }

            public KeyFrame KeyFrame
            {
                get { return m_keyFrame; }
            }

            #endregion

            /// <summary>
            /// Plain value holder; nothing is validated or cloned.
            /// </summary>
            public KeyFrameCopiedEventArgs( int insertTime, KeyFrame keyFrame )
            {
                m_insertTime = insertTime;
                m_keyFrame = keyFrame;
            }
        }
        /// <summary>
        /// Raised at mouse up after a keyframe drag that changed the key's time. The move handler
        /// passes m_currentFrame as oldSelectedFrame and the key's new time as newSelectedFrame.
        /// </summary>
        public class KeyFrameMovedEventArgs : System.EventArgs
        {
            #region Fields

            /// <summary>
            /// Time of the dragged key when the drag began, or when the copy was created.
            /// </summary>
            private int m_oldFrame;
            private int m_newFrame;
            private int m_oldSelectedFrame;
            private int m_newSelectedFrame;
            private KeyFrame m_keyFrame;
            
            #endregion
            #region Properties

            public int OldFrame
            {
                get { return m_oldFrame; }
            }

            public int NewFrame
            {
                get { return m_newFrame; }
            }

            public int OldSelectedFrame
            {
                get { return m_oldSelectedFrame; }
            }

            public int NewSelectedFrame
            {
                get { return m_newSelectedFrame; }
            }

            public KeyFrame KeyFrame
            {
                get { return m_keyFrame; }
            }

            #endregion

            /// <summary>
            /// The argument order here differs from the property order: keyFrame comes third,
            /// before the two selected-frame values.
            /// </summary>
            public KeyFrameMovedEventArgs( int oldFrame, int newFrame, KeyFrame keyFrame, int oldSelectedFrame, int newSelectedFrame )
            {
                m_oldFrame = oldFrame;
                m_newFrame = newFrame;
                m_keyFrame = keyFrame;
                m_oldSelectedFrame = oldSelectedFrame;
                m_newSelectedFrame = newSelectedFrame;
            }
        }
        /// <summary>
        /// Pairs the window values snapshotted at mouse down with the values current at mouse up,
        /// for scroll and stretch drags.
        /// </summary>
        public class AfterPreviewAreaChangedEventArgs : System.EventArgs
        {
            #region Fields

            /// <summary>
            /// Old values come from m_oldStart, m_oldLength and m_oldOffset, which MouseDown
            /// records.
            /// </summary>
            private int m_oldPreviewStart;
            private int m_oldPreviewLength;
            private int m_oldPreviewOffset;
            private int m_newPreviewStart;
            private int m_newPreviewLength;
            private int m_newPreviewOffset;

            #endregion

            #region Properties

            public int OldPreviewStart
            {
                get { return m_oldPreviewStart; }
            }

            public int OldPreviewLength
            {
                get { return m_oldPreviewLength; }
            }

            public int OldPreviewOffset
            {
                get { return m_oldPreviewOffset; }
            }

            public int NewPreviewStart
            {
                get { return m_newPreviewStart; }
            }

            public int NewPreviewLength
            {
                get { return m_newPreviewLength; }
            }

            public int NewPreviewOffset
            {
                get { return m_newPreviewOffset; }
            }
            #endregion

            /// <summary>
            /// The three old values come first, in start, length, offset order, followed by the
            /// three new values in the same order.
            /// </summary>
            public AfterPreviewAreaChangedEventArgs( int oldPreviewStart, int oldPreviewLength, int oldPreviewOffset, 
                                                     int newPreviewStart, int newPreviewLength, int newPreviewOffset )
            {
                m_oldPreviewStart = oldPreviewStart;
                m_oldPreviewLength = oldPreviewLength;
                m_oldPreviewOffset = oldPreviewOffset;
                m_newPreviewStart = newPreviewStart;
                m_newPreviewLength = newPreviewLength;
                m_newPreviewOffset = newPreviewOffset;
            }
        }
        /// <summary>
        /// Carries the frame before and after a change of m_currentFrame. The same type is used for
        /// the changing and the after events.
        /// </summary>
        public class CurrentFrameChangedEventArgs : System.EventArgs
        {
            #region Fields

            private int m_oldFrame;
            private int m_newFrame;

            #endregion
            #region Properties

            public int OldFrame
            {
                get { return m_oldFrame; }
            }

            public int NewFrame
            {
                get { return m_newFrame; }
            }

            #endregion

            /// <summary>
            /// Callers pass the frame saved at the start of the drag or step as oldFrame.
            /// </summary>
            public CurrentFrameChangedEventArgs( int oldFrame, int newFrame )
            {
                m_oldFrame = oldFrame;
                m_newFrame = newFrame;
            }
        }

        /// <summary>
        /// All events start as null, and each raise site checks for null before invoking.
        /// </summary>
        public event BeforeCurrentFrameChangedEventHandler BeforeCurrentFrameChanged = null;
        public event CurrentFrameChangingEventHandler CurrentFrameChanging = null;
        /// <summary>
        /// Declared as a plain EventHandler, yet MouseUp raises it with a
        /// CurrentFrameChangedEventArgs, so handlers can cast the argument to read the frames.
        /// </summary>
        public event EventHandler CurrentFrameChanged = null;
        public event KeyFrameMovedEventHandler KeyFrameMoved = null;
        public event KeyFrameCopiedEventHandler KeyFrameCopied = null;
        public event AfterCurrentFrameChangedEventHandler AfterCurrentFrameChanged = null;
        public event PreviewAreaChangedEventHandler PreviewAreaChanged = null;
        /// <summary>
        /// NavigateToSelection raises this with the control as sender, while the right-button drag
        /// raises it with a null sender.
        /// </summary>
        public event EventHandler OffsetChanged = null;
        public event DoubleClickedFrameEventHandler DoubleClickedFrame = null;
        /// <summary>
        /// Raised once per scroll or stretch drag, at mouse up, whether or not the window actually
        /// moved.
        /// </summary>
        public event AfterPreviewAreaChangedEventHandler AfterPreviewAreaChanged = null;

        #endregion
        
        #region Controls hitting

        /// <summary>
        /// ControlHit returns one of these. MouseDown keeps the chosen one in m_controlAction for
        /// the length of the drag, and both paint and RefreshCursor read it.
        /// </summary>
        private enum CONTROL_HIT
        {
            NONE,
            SCROLL,
            SCROLL_INVERSE,
            STRETCH1,
            STRETCH2,
            KEYFRAME,
            SEQUENCE,
            MOVE_CURRENT_FRAME,
            JUMP
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Paint reads SelectedFrame and StickmanDocument through this reference without a null
        /// check.
        /// </summary>
        IStickman m_app;
        /// <summary>
        /// Set by the Control key. During a keyframe drag it turns the first move into an empty
        /// frame into a copy instead of a move.
        /// </summary>
        bool m_ctrlDown = false;
        bool m_showTooltip = false;
        /// <summary>
        /// True from a press on a keyframe until mouse up. While it is set, KeyDown ignores
        /// Control, so copying needs Control held before the press.
        /// </summary>
        bool m_keyFrameMouseDown = false;
        /// <summary>
        /// Time of the dragged key at the press (or at copy creation) and its latest time. MouseUp
        /// sorts the collection and raises KeyFrameMoved only when they differ.
        /// </summary>
        int m_oldMovingFrame = -1;
        int m_newMovingFrame = -1;
        Color m_scrollBarColor = Color.Black;
        /// <summary>
        /// Off-screen buffer that all drawing goes into. It is reused until the control's size
        /// changes.
        /// </summary>
        Bitmap bgImg = null;

        CONTROL_HIT m_controlAction;
        /// <summary>
        /// Cursor position at the press; MouseMove measures its pixel deltas from here.
        /// </summary>
        System.Drawing.Point m_downPos;
        /// <summary>
        /// Snapshot of m_start, m_offset and m_length at the press. Drags compute new values from
        /// these rather than accumulating per-move changes.
        /// </summary>
        int m_oldStart;
        int m_oldOffset;
        int m_oldLength;
        /// <summary>
        /// Current frame at the press, reported as the old frame by the mouse-up events.
        /// </summary>
        int m_oldFrame;
        /// <summary>
        /// Holds the new copy only inside the copying branch of MouseMove, and is cleared again at
        /// mouse up.
        /// </summary>
        KeyFrame m_copiedKeyFrame;
        /// <summary>
        /// Key under drag. Paint dereferences it only while m_controlAction is KEYFRAME, which is
        /// set only together with it.
        /// </summary>
        KeyFrame m_selectedKeyFrame;

        #endregion

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ToolTip tip;

        /// <summary>
        /// Wires its own event handlers after InitializeComponent, so that the tooltip and font
        /// exist before any handler can run.
        /// </summary>
        public TimeSlider()
        {
            InitializeComponent();
            
            // Add any initialization after the InitializeComponent() call
            this.DoubleClick += new EventHandler( this.TimeSlider_DoubleClick );
            this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.TimeSlider_KeyDown );
            this.KeyUp += new System.Windows.Forms.KeyEventHandler( this.TimeSlider_KeyUp );
            this.Load += new System.EventHandler( this.TimeSlider_Load );
            this.MouseDown += new System.Windows.Forms.MouseEventHandler( this.TimeSlider_MouseDown );
            this.MouseMove += new System.Windows.Forms.MouseEventHandler( this.TimeSlider_MouseMove );
            this.MouseUp += new System.Windows.Forms.MouseEventHandler( this.TimeSlider_MouseUp );
            this.Paint += new System.Windows.Forms.PaintEventHandler( this.TimeSlider_Paint );
            this.Resize += new System.EventHandler( this.TimeSlider_Resize );
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released here; the tooltip lives in components.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tip = new System.Windows.Forms.ToolTip(components);
            this.tip.ShowAlways = true;

            this.Font = new Font( "Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TimeSlider";
            this.Size = new System.Drawing.Size(296, 32);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Paint and the control-hit logic rely on this being non-null.
        /// </summary>
        public IStickman App
        {
            get { return m_app; }
            set { m_app = value; }
        }

        KeyFrameCollection m_keyFrames;
        /// <summary>
        /// May be null. Painting, hit-testing and key dragging then treat the bottom band as empty.
        /// </summary>
        public KeyFrameCollection KeyFrames
        {
            get { return m_keyFrames; }
            set { m_keyFrames = value; }
        }

        public Color ScrollBarColor
        {
            get { return m_scrollBarColor; }
            set { m_scrollBarColor = value; }
        }

        public RelationInfoCollection RelationInfo
        {
            get
            {
                return m_relationInfo;
            }
            set
            {
                m_relationInfo = value;
            }
        }
        
        int m_start = 0;
        /// <summary>
        /// Unlike Offset and FrameCount, this setter assigns the value directly, with no clamping
        /// and no repaint.
        /// </summary>
        public int StartFrame
        {
            get { return m_start; }
            set { m_start = value; }
        }

        int m_offset = 0;
        /// <summary>
        /// After storing the offset, the setter clamps m_start into offset..offset + frameCount -
        /// length. Example: with offset 10, count 300 and length 100, the start is kept in 10..210.
        /// The upper clamp runs last, so it decides when the range is empty.
        /// </summary>
        public int Offset
        {
            get { return m_offset; }
            set 
            { 
                m_offset = value; 

                if ( m_start < m_offset )
                    m_start = m_offset;

                if ( m_start > m_offset + m_frameCount - m_length )
                    m_start = ( m_offset + m_frameCount - m_length );
            }
        }

        int m_length = 100;
        /// <summary>
        /// Number of frames spread across the control's width. Only the stretch drags enforce
        /// MIN_LENGTH.
        /// </summary>
        public int PreviewLength
        {
            get { return m_length; }
            set { m_length = value; }
        }

        int m_frameCount;
        /// <summary>
        /// If the window would run past offset + frameCount, the start is pulled back and the
        /// length is capped. Example: with start 250, length 100, offset 0 and the count set to
        /// 300, the start becomes 200. With the count set to 60, the start becomes max(-40, 0) = 0
        /// and the length becomes 60.
        /// </summary>
        public int FrameCount
        {
            get { return m_frameCount; }
            set
            {
                m_frameCount = value;

                if ( m_start + m_length > m_frameCount + m_offset )
                {
                    m_start = Math.Max( m_frameCount + m_offset - m_length, 0 );
                    m_length = Math.Min( m_length, m_frameCount );
                }
            }
        }

        int m_currentFrame;
        /// <summary>
        /// Setting this raises no events and does not scroll. NavigateToSelection brings it into
        /// view when it is called.
        /// </summary>
        public int CurrentFrame
        {
            get { return m_currentFrame; }
            set { m_currentFrame = value; }
        }

        /// <summary>
        /// When set, the tooltip shows the hovered key's Text, and during a frame drag it shows the
        /// frame number.
        /// </summary>
        public bool ShowTooltip
        {
            get { return m_showTooltip; }
            set { m_showTooltip = value; }
        }

        #endregion

        #region Visibile

        /// <summary>
        /// Re-entrancy guard: a paint that starts while another is running returns at once.
        /// </summary>
        bool m_drawing = false;

        /// <summary>
        /// Paints synchronously into a Graphics from CreateGraphics rather than invalidating. Every
        /// mouse event that calls Refresh therefore redraws immediately.
        /// </summary>
        public override void Refresh()
        {
            Graphics g = this.CreateGraphics();

            PaintEventArgs pea = new PaintEventArgs( g, new Rectangle( 0, 0, this.Width, this.Height ) );
            InvokePaint( this, pea );
            g.Flush();
        }

        /// <summary>
        /// Builds the whole picture in bgImg and draws that image onto e.Graphics at the end. This
        /// keeps a partly drawn frame from ever reaching the screen.
        /// </summary>
        private void TimeSlider_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if ( m_drawing )
                return;

            m_drawing = true;

            Graphics g = e.Graphics;

            // Returns before allocating the bitmap, because a Bitmap with a zero dimension cannot
            // be created. The guard flag is cleared first so that later paints still run.
            if ( this.Width == 0 || this.Height == 0 )
            {
                m_drawing = false;
                return;
            }

            if ( bgImg == null || bgImg.Width != this.Width || bgImg.Height != this.Height )
                bgImg = new Bitmap( this.Width, this.Height );
            // From here on g draws into the buffer; e.Graphics is used only to measure text and
            // for the final copy.
            g = Graphics.FromImage( bgImg );

            g.Clear( Color.White );

            // y is the line between the middle and bottom bands; z is 3 pixels above it, where the
            // ruler ticks end.
            float y = 2 * this.Height / 3.0f;
            float z = y - 3;

            // Pixel width of one visible frame. Example: a width of 300 with m_length 100 gives 3.
            float w = (float)this.Width / m_length;

            Color color1 = Color.White;
            Color color2 = Color.FromArgb( 50, Color.Black );

            float x;
            // One column per frame, shaded by cos(2πf/25). When f is a multiple of 25, test is 1
            // and the column is white. Halfway between, test is near 0 and the column is close to
            // the translucent black. The shading therefore repeats every 25 frames.
            for ( x = 0; x <= this.Width; x += w )
            {
                int f = m_start + (int)Math.Round( x / this.Width * m_length );
                
                float test = ( ( float )Math.Cos( 2.0f * Math.PI * f / 25.0f ) + 1.0f ) / 2.0f;
                Color newColor = Color.FromArgb( color2.A + (int)( ( color1.A - color2.A ) * test ),
                                                 color2.R + (int)( ( color1.R - color2.R ) * test ),
                                                 color2.G + (int)( ( color1.G - color2.G ) * test ),
                                                 color2.B + (int)( ( color1.B - color2.B ) * test ) );
                g.FillRectangle( new SolidBrush( newColor ), x, y, w, y );
            }

            // Labels and the highlight follow the app's SelectedFrame, not m_currentFrame, which a
            // frame drag updates.
            int currFrame = m_app.SelectedFrame; 

            Font font = this.Font;
            Brush fgTextBrush = Brushes.Black;
            SizeF txtSize;
            float frameLength = (float)this.Width / m_length;
            // Ticks start at m_start rounded down to a multiple of 5 and step by 10. Labels show
            // the frame modulo 100. Example: m_start 25 gives ticks at 25, 35, 45 and so on, and
            // frame 135 is labelled "35".
            for ( x = m_start - ( m_start % 5 ); x < m_start + m_length; x += 10 )
            {
                // Frame number
                int px = (int)x;
                txtSize = e.Graphics.MeasureString( (px % 100).ToString(), font );
                int newX = (int)x;
                float fX = ( x - m_start ) * frameLength;
                g.DrawLine( Pens.Black, fX + frameLength / 2, y, fX + frameLength / 2, z );
                
                // Labels within 10 frames of the selected frame are greyed so that the bold
                // current-frame label drawn next stays readable.
                if ( ( currFrame >= x && currFrame <= x + 10 ) || ( currFrame < x && currFrame >= x - 10 ) )
                    fgTextBrush = Brushes.Gray;
                else
                    fgTextBrush = Brushes.Black;
                g.DrawString( (newX % 100).ToString(), font, fgTextBrush, fX - txtSize.Width / 2 + frameLength / 2, z - font.Height );
            }

            fgTextBrush = Brushes.Black;
            
            // Bold label of the selected frame, centred over its column; it is drawn even when
            // that frame is outside the window.
            font = new Font( font, FontStyle.Bold );
            txtSize = e.Graphics.MeasureString( (currFrame).ToString(), font );
            g.DrawString( (currFrame).ToString(), font, fgTextBrush, ( currFrame - m_start ) * frameLength - txtSize.Width  / 2 + frameLength / 2, z - font.Height );
            
            g.DrawRectangle( Pens.Black, new Rectangle( 0, 0, this.Width - 1, this.Height - 1 ) );
            g.DrawLine( Pens.Black, 0, ( 2 * this.Height ) / 3.0f, this.Width, ( 2 * this.Height ) / 3.0f  );
            g.DrawLine( Pens.Black, 0, this.Height / 3.0f, this.Width, this.Height / 3.0f );

            // Clears the top band before the scrollbar is drawn.
            g.FillRectangle( SystemBrushes.ControlLightLight, 1, 1, this.Width - 2, this.Height / 3.0f - 2);

            // Example: with width 302, count 300, offset 0, start 50 and length 100, the bar
            // starts at x = 51 and is 99 pixels wide. ControlHit repeats these formulas, so both
            // must change together.
            float scrollBarX = ( ( float )( m_start - m_offset ) / ( float )( m_frameCount ) ) * ( Width - 2 ) + 1;
            float scrollBarWidth = ( ( float )( m_length ) / ( float )( m_frameCount ) ) * ( Width - 2 ) - 1;
            float stretchScrollBarWidth = (float)this.Height/3 - 6;

            SolidBrush b1 = new SolidBrush( m_scrollBarColor );
            // While the right-button drag is active, only a dashed outline of the bar and its
            // handles is drawn.
            if ( m_controlAction != CONTROL_HIT.SCROLL_INVERSE )
            {
                g.FillRectangle( b1, scrollBarX, 1, scrollBarWidth, this.Height / 3.0f - 2 );
                g.DrawRectangle( new Pen( SystemColors.ControlDark ), scrollBarX, 1, scrollBarWidth, this.Height / 3.0f - 2 );

                // Formats the selected frame as three fields. Example: 1537 gives 1537/25/60 = 1,
                // (1537 % 1500)/25 = 1, and (1537 % 25)*4 = 48, which yields "1:01:48".
                int tickCount = m_app.SelectedFrame;
                
                string txt = ( tickCount / MIN_LENGTH / 60 ) + ":" + ( tickCount % 1500 / MIN_LENGTH ).ToString().PadLeft( 2, '0' ) + ":" + ( tickCount % MIN_LENGTH * 4 ).ToString().PadLeft( 2, '0' );
                SizeF txtMeasure = g.MeasureString( txt, this.Font );
                g.DrawString( txt, this.Font, Brushes.White, scrollBarX + scrollBarWidth / 2 - txtMeasure.Width / 2, 1 );

                // Left "stretch" scroll bar
                if ( m_controlAction == CONTROL_HIT.STRETCH1 )
                    g.FillRectangle( new SolidBrush( SystemColors.ControlDark ), scrollBarX + 2, 3, stretchScrollBarWidth, stretchScrollBarWidth );
                else
                {
                    // Handles are squares of side Height/3 - 6, set in 2 pixels from each end of
                    // the bar. The one being dragged is filled dark instead of white.
                    g.FillRectangle( new SolidBrush( Color.White ), scrollBarX + 2, 3, stretchScrollBarWidth, stretchScrollBarWidth );
                    g.DrawRectangle( new Pen( SystemColors.ControlDark ), scrollBarX + 2, 3, stretchScrollBarWidth, stretchScrollBarWidth );
                }

                // Right "stretch" scroll bar
                if ( m_controlAction == CONTROL_HIT.STRETCH2 )
                    g.FillRectangle( new SolidBrush( SystemColors.ControlDark ), scrollBarX + scrollBarWidth - 2 - stretchScrollBarWidth, 3, stretchScrollBarWidth, stretchScrollBarWidth );
                else
                {
                    g.FillRectangle( new SolidBrush( Color.White ), scrollBarX + scrollBarWidth - 2 - stretchScrollBarWidth, 3, stretchScrollBarWidth, stretchScrollBarWidth );
                    g.DrawRectangle( new Pen( SystemColors.ControlDark ), scrollBarX + scrollBarWidth - 2 - stretchScrollBarWidth, 3, stretchScrollBarWidth, stretchScrollBarWidth );
                }
            }
            else
            {
                Pen sbPen = new Pen( SystemColors.ControlDark );
                sbPen.DashStyle = DashStyle.Dash;
                g.DrawRectangle( sbPen, scrollBarX, 1, scrollBarWidth, this.Height / 3.0f - 2 );
                g.DrawRectangle( sbPen, scrollBarX + 2, 3, stretchScrollBarWidth, stretchScrollBarWidth );
                g.DrawRectangle( sbPen, scrollBarX + scrollBarWidth - 2 - stretchScrollBarWidth, 3, stretchScrollBarWidth, stretchScrollBarWidth );
            }

            // Draw keyframes
            if ( m_keyFrames != null )
            {
                // Scans from m_start to m_start + m_offset + m_length - 1. Frames whose lookup
                // yields null are skipped; keys beyond the right edge fall outside the bitmap.
                int end = m_start + m_offset + m_length - 1;
                float keyFrameY = y + 1;
                float keyFrameW = frameLength - 1;
                float keyFrameH = this.Height - y - 3;
                for ( int i = m_start ; i <= end ; i++ )
                {
                    KeyFrame kFrame = m_keyFrames[ i ];
                    if ( kFrame != null )
                    {
                        float keyFrameX = ( i - m_start ) * frameLength;
                        g.FillRectangle( new SolidBrush( kFrame.Color ), keyFrameX, keyFrameY, keyFrameW, keyFrameH );
                        // The key being dragged gets a 2-pixel lighter outline; every other key
                        // gets a 1-pixel darker one.
                        if ( m_controlAction == CONTROL_HIT.KEYFRAME && m_selectedKeyFrame.Time == i )
                            g.DrawRectangle( new Pen( Utils.GetLighterColor( kFrame.Color ), 2 ), keyFrameX, keyFrameY, keyFrameW, keyFrameH );
                        else
                            g.DrawRectangle( new Pen( Utils.GetDarkerColor( kFrame.Color ) ), keyFrameX, keyFrameY, keyFrameW, keyFrameH );

                        // Gap labels are drawn only when a column is wider than 10 pixels.
                        // Example: with keys at 10 and 25, the key at 25 shows "15" in its
                        // top-left corner.
                        if ( keyFrameW > 10 )
                        {
                            KeyFrame prevFrame = m_keyFrames.PrevFrameAt( i );
                            if ( prevFrame != null )
                            {
                                int diff = ( int )( kFrame.Time - prevFrame.Time );

                                Color currTextColor;
                                // White text marks the key at m_currentFrame; other keys use the
                                // inverse of their own colour.
                                if ( m_currentFrame == kFrame.Time )
                                    currTextColor = Color.White;
                                else
                                    currTextColor = Utils.InvertColor( kFrame.Color );

                                g.DrawString( diff.ToString(), this.Font, new SolidBrush( currTextColor ), keyFrameX, keyFrameY );
                            }
                        }
                    }
                }
            }

            g.SmoothingMode = SmoothingMode.HighQuality;

            // Relation triangles sit in the lower half of the bottom band and are half a frame
            // column wide.
            float methodsH = ( this.Height - y - 3 ) / 2.0f; 
            float methodsY = y + 1 + methodsH;
            float methodsW = ( frameLength - 1 ) / 2.0f;

            if ( m_relationInfo != null )
            {
                // One three-point array is reused for every marker; each marker overwrites only
                // its X values.
                PointF[] polygon = { new PointF( 0, 0 ), new PointF( 0, 0 ), new PointF( 0, 0 ) };
                polygon[0].Y = methodsY + methodsH;
                polygon[1].Y = methodsY + methodsH;
                polygon[2].Y = methodsY;
                RelationInfoCollection.RelationInfo[] relationInfo = m_relationInfo.GetInfo();
                foreach ( RelationInfoCollection.RelationInfo info in relationInfo )
                {
                    if ( info.Frame >= m_start && info.Frame < m_start + m_length )
                    {
                        float keyFrameX = ( info.Frame - m_start ) * frameLength;
                        // Type 1 draws a right triangle in the left half of the column, with its
                        // vertical edge in the middle. Type 2 mirrors it into the right half, with
                        // its vertical edge also in the middle.
                        if ( info.Type == 1 )
                        {
                            polygon[0].X = keyFrameX;
                            polygon[1].X = keyFrameX + methodsW;
                            polygon[2].X = keyFrameX + methodsW;
                        }
                        else if ( info.Type == 2 )
                        {
                            polygon[0].X = keyFrameX + methodsW;
                            polygon[1].X = keyFrameX + methodsW + methodsW;
                            polygon[2].X = keyFrameX + methodsW;
                        }
                        g.FillPolygon( new SolidBrush( info.InfoColor ), polygon );
                        g.DrawPolygon( Pens.Black, polygon );
                    }
                }
            }

            g.SmoothingMode = SmoothingMode.HighSpeed;
            // Darkens the selected frame's column across the middle and bottom bands with
            // 100-alpha black.
            float x2 = ( currFrame - m_start ) * frameLength;
            g.FillRectangle( new SolidBrush( Color.FromArgb( 100, 0, 0, 0 ) ), new RectangleF( x2, this.Height / 3.0f, frameLength, this.Height - this.Height / 3.0f ) );

            // Mark the frames outside the animation as "inactive"
            StickmanDocument sd = m_app.StickmanDocument;
            // Frames before AnimationInfo.Start, and after End when HasEnding is set, are
            // colour-inverted in the bitmap. Example: with start 10, m_start 0 and a 3-pixel
            // frame, x 0..30 is inverted. The +1 on End keeps the end frame itself uninverted.
            if ( sd != null )
            {
                float anStart = sd.AnimationInfo.Start;
                anStart = ( anStart - m_start ) * frameLength;
                ImageLib.ImageProcessing.Invert( new RectangleF( 0, this.Height / 3.0f, anStart, this.Height - this.Height / 3.0f ), bgImg );

                if ( sd.AnimationInfo.HasEnding )
                {
                    float anEnd = sd.AnimationInfo.End;
                    anEnd = ( anEnd - m_start + 1 ) * frameLength;
                    ImageLib.ImageProcessing.Invert( new RectangleF( anEnd, this.Height / 3.0f, this.Width - anEnd, this.Height - this.Height / 3.0f ), bgImg );
                }
            }

            // Copies the finished buffer to the screen in one call before the guard is released.
            e.Graphics.DrawImage( bgImg, 0, 0 );

            m_drawing = false;
        }

        /// <summary>
        /// Defaults: frames 0..99 visible out of 300, current frame 0; m_offset is left unchanged.
        /// </summary>
        private void TimeSlider_Load(object sender, System.EventArgs e)
        {
            m_start = 0;
            m_length = 100;

            m_currentFrame = 0;

            m_frameCount = 300;
        }

        private void TimeSlider_Resize(object sender, System.EventArgs e)
        {
            // Uses the synchronous Refresh override, so the buffer is resized and redrawn at once.
            this.Refresh();
        }

        /// <summary>
        /// Reads the cursor position itself rather than taking event coordinates. The right button
        /// maps to SCROLL_INVERSE wherever it is pressed. The stretch handles are tested before the
        /// bar body, so they win where they overlap.
        /// </summary>
        private CONTROL_HIT ControlHit( System.Windows.Forms.MouseButtons mouseButton )
        {
            if ( mouseButton == System.Windows.Forms.MouseButtons.Right )
                return CONTROL_HIT.SCROLL_INVERSE;

            System.Drawing.Point mp = this.PointToClient( Cursor.Position );

            float y = 2 * this.Height / 3.0f;

            // Current scrollbar X pos
            float scrollBarX = ( ( float )( m_start-m_offset ) / ( float )( m_frameCount ) ) * ( Width - 2 )+1;
            // Current scrollbar width
            float scrollBarWidth = ( ( float )( m_length ) / ( float )( m_frameCount ) ) * ( Width - 2 ) - 1;
            // Stretch handle size
            float stretchScrollBarHeight = ( float )this.Height/3 - 6;
            if ( mp.X >= scrollBarX+2 && mp.X <= scrollBarX+stretchScrollBarHeight && mp.Y >= 3 && mp.Y <= 3.0f + stretchScrollBarHeight)
                return CONTROL_HIT.STRETCH1;
            else if ( mp.X >= scrollBarX + scrollBarWidth - 2 - stretchScrollBarHeight && mp.X <= scrollBarX + scrollBarWidth - 2 && mp.Y >= 3 && mp.Y <= 3.0f + stretchScrollBarHeight)
                return CONTROL_HIT.STRETCH2;
            else if ( mp.X >= scrollBarX && mp.X <= scrollBarX+scrollBarWidth && mp.Y >= 1 && mp.Y <= this.Height / 3.0f - 2 )
                return CONTROL_HIT.SCROLL;

            // A press in the top band outside the bar is a jump.
            if ( mp.Y >= 1 && mp.Y <= this.Height / 3.0f - 2 )
                return CONTROL_HIT.JUMP;
            
            // frame is -1 outside the visible window, which disqualifies the middle-band test.
            int frame = this.GetFrameAt( mp.X );
            if ( frame != -1 && mp.Y >= this.Height / 3.0f + 1 && mp.Y <= y - 1 )
                return CONTROL_HIT.MOVE_CURRENT_FRAME;

            float keyFrameW;
            float keyFrameY;
            float keyFrameH;

            keyFrameW = this.Width / (float)m_length;
            keyFrameY = y + 1;
            // Uses truncation rather than Math.Floor, unlike GetKeyAt and GetFrameAt; the two
            // agree for on-screen X values.
            int selFrame = ( int )( ( ( float )mp.X ) / keyFrameW + m_start );
            keyFrameH = this.Height - y - 3;

            // The bottom band accepts presses up to 2 pixels above its top edge. A frame without a
            // key there starts a current-frame drag instead.
            if ( selFrame >= m_start && selFrame < m_start + m_length && mp.Y >= keyFrameY-2 && mp.Y <= keyFrameY + keyFrameH )
            {
                if ( m_keyFrames == null || m_keyFrames.KeyFrameAt( frame ) == null )
                    return CONTROL_HIT.MOVE_CURRENT_FRAME;
                return CONTROL_HIT.KEYFRAME;
            }

            return CONTROL_HIT.NONE;
        }

        /// <summary>
        /// Used for hover cursors and tooltips. It returns null when there is no collection, or
        /// when the point is outside the visible frames or the bottom band.
        /// </summary>
        private KeyFrame GetKeyAt( int x, int y )
        {
            KeyFrame anim = null;

            float keyFrameW;
            float keyFrameY;
            float keyFrameH;

            float selY = (float)2 * this.Height / 3;

            if ( m_keyFrames == null )
                return null;

            keyFrameW = this.Width / (float)m_length;
            keyFrameY = selY + 1;
            int selFrame = ( int )Math.Floor( ( ( float )x ) / keyFrameW + m_start );
            keyFrameH = this.Height - selY - 3;

            if ( selFrame >= m_start && selFrame < m_start + m_length && y >= keyFrameY && y <= keyFrameY + keyFrameH )
                return (KeyFrame)m_keyFrames.KeyFrameAt( selFrame );

            return anim;
        }

        /// <summary>
        /// Maps a pixel X to a visible frame, or to -1. Example: with width 300, length 100 and
        /// start 40, x = 151 gives floor(50.33 + 40) = 90.
        /// </summary>
        private int GetFrameAt( int x )
        {
            float keyFrameW = this.Width / (float)m_length;
            int selFrame = ( int )Math.Floor( ( ( float )x ) / keyFrameW + m_start );

            if ( selFrame >= m_start && selFrame < m_start + m_length )
                return selFrame;
                
            return -1;
        }

        /// <summary>
        /// If the current frame is outside the window, both offset and start shift by the same
        /// delta so that the frame lands a fixed fraction into the window. Example: with length
        /// 100, start 0, offset 0 and current frame 150, the delta is 150 - 61 = 89. The method
        /// itself does not repaint.
        /// </summary>
        public void NavigateToSelection()
        {
            if ( m_currentFrame < m_start || m_currentFrame > m_start + m_length - 1 )
            {
                int corrStEnd = ( int )( m_length * 0.61843f );
                // Scrolling backwards uses the smaller fraction. Example: with start 100, offset
                // 100, length 100 and current frame 20, the delta would be 20 - 138 = -118. That
                // would push the offset below zero, so it is cut to -100, which leaves offset 0
                // and start 0.
                if ( m_currentFrame < m_start )
                    corrStEnd = ( int )( m_length * 0.38156998f );
                int deltaOffset = m_currentFrame - ( m_start + corrStEnd );
                if ( ( m_offset + deltaOffset ) < 0 )
                    deltaOffset = -m_offset;
                m_offset += deltaOffset;
                m_start += deltaOffset;

                if ( PreviewAreaChanged != null )
                    PreviewAreaChanged( this, new EventArgs() );
                if ( this.OffsetChanged != null )
                    this.OffsetChanged( this, new EventArgs() );
            }
        }

        #endregion

        #region Interaction

        /// <summary>
        /// Ignored while the control is disabled. Otherwise it records which part was hit, then
        /// snapshots the drag baseline and repaints.
        /// </summary>
        private void TimeSlider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ( !this.Enabled )
                return;

            CONTROL_HIT hit = ControlHit( e.Button );
            switch( hit )
            {
                case CONTROL_HIT.STRETCH1:
                case CONTROL_HIT.STRETCH2:
                case CONTROL_HIT.SCROLL:
                case CONTROL_HIT.SCROLL_INVERSE:
                {
                    // Scroll and stretch presses only record the action; MouseMove makes the
                    // changes.
                    m_controlAction = hit;
                    RefreshCursor();
                }
                break;
                case CONTROL_HIT.JUMP:
                {
                    // Maps the click over the whole frame range and centres the window there,
                    // clamped to the range. Example: with width 300, count 300 and length 100, a
                    // click at 200 gives start 150, and a click at 280 gives 230, which is clamped
                    // to 200.
                    int currFrame = e.X * m_frameCount / this.Width;
                    int newStart = currFrame - ( int )( m_length / 2.0f );
                    if ( newStart < 0 )
                        newStart = 0;
                    else if ( newStart + m_length >= m_frameCount )
                        newStart = m_frameCount - m_length;
                    m_start = newStart + m_offset;
                    // Re-entered with the same event when the bar now lies under the cursor, so
                    // ControlHit returns SCROLL or a stretch handle and the drag continues from
                    // the new position.
                    if ( ControlHit( e.Button ) != CONTROL_HIT.JUMP )
                        TimeSlider_MouseDown( sender, e );
                    else
                        m_controlAction = CONTROL_HIT.NONE;
                }
                break;
                case CONTROL_HIT.KEYFRAME:
                case CONTROL_HIT.MOVE_CURRENT_FRAME:
                {
                    // frame is computed before the branch; in a MOVE_CURRENT_FRAME press it
                    // becomes the current frame at once.
                    int frame = this.GetFrameAt(e.X);

                    m_downPos = this.PointToClient(Cursor.Position);
                    m_oldStart = m_start;
                    m_oldLength = m_length;
                    m_oldFrame = m_currentFrame;

                    // The current frame changes at the press itself, raising Before and Changing.
                    // The matching Changed events follow at mouse up.
                    if ( hit == CONTROL_HIT.MOVE_CURRENT_FRAME )
                    {
                        m_controlAction = hit;
                        if ( this.BeforeCurrentFrameChanged != null )
                            this.BeforeCurrentFrameChanged.Invoke( this, new EventArgs() );
                        m_currentFrame = frame;
                        if ( this.CurrentFrameChanging != null )
                            CurrentFrameChanging.Invoke( this, new CurrentFrameChangedEventArgs( m_oldFrame, frame ) );
                    }
                    if ( hit == CONTROL_HIT.KEYFRAME && m_keyFrames != null )
                    {
                        // Confirms a key exists at the exact pressed frame before starting a key
                        // drag; otherwise no action is taken.
                        if ( m_keyFrames.KeyFrameAt( GetFrameAt( e.X ) ) != null )
                        {
                            m_controlAction = hit;
                            m_selectedKeyFrame = ( KeyFrame )m_keyFrames.KeyFrameAt( GetFrameAt( e.X ) );
                            m_oldMovingFrame = m_selectedKeyFrame.Time;
                            m_newMovingFrame = m_selectedKeyFrame.Time;
                            m_keyFrameMouseDown = true;
                        }
                        else
                            m_controlAction = CONTROL_HIT.NONE;
                    }
                }
                break;
                default:
                    m_controlAction = CONTROL_HIT.NONE;
                break;
            }

            // Runs for every branch, including after the recursive jump call. MouseMove deltas are
            // always measured from the state after the press.
            this.m_downPos = this.PointToClient(Cursor.Position);
            this.m_oldStart = this.m_start;
            this.m_oldOffset = this.m_offset;
            this.m_oldLength = this.m_length;

            this.Refresh();
        }

        /// <summary>
        /// Runs for any button release. It raises the summary event for the finished action, then
        /// clears all drag state.
        /// </summary>
        private void TimeSlider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;

            if ( m_controlAction == CONTROL_HIT.MOVE_CURRENT_FRAME )
            {
                if ( this.CurrentFrameChanged != null )
                    CurrentFrameChanged.Invoke( this, new CurrentFrameChangedEventArgs( m_oldFrame, m_currentFrame ) );
                // CurrentFrameChanged is raised after every frame drag; AfterCurrentFrameChanged
                // is raised only when the frame ended up different.
                if ( m_currentFrame != m_oldFrame )
                    if ( this.AfterCurrentFrameChanged != null )
                        AfterCurrentFrameChanged.Invoke( this, new CurrentFrameChangedEventArgs( m_oldFrame, m_currentFrame ) );
            }
            else if ( m_controlAction == CONTROL_HIT.KEYFRAME )
            {
                if ( m_oldMovingFrame != m_newMovingFrame )
                {
                    // Moves remove and re-add the key, so sorting is done once here before
                    // listeners hear of the move.
                    m_keyFrames.Sort();
                    if ( this.KeyFrameMoved != null )
                        KeyFrameMoved.Invoke( this, new KeyFrameMovedEventArgs( m_oldMovingFrame, m_newMovingFrame, m_selectedKeyFrame, m_currentFrame, m_newMovingFrame ) );
                }
            }
            else if ( m_controlAction == CONTROL_HIT.SCROLL || m_controlAction == CONTROL_HIT.SCROLL_INVERSE || m_controlAction == CONTROL_HIT.STRETCH1 || m_controlAction == CONTROL_HIT.STRETCH2 )
            {
                if ( this.AfterPreviewAreaChanged != null )
                {
                    // Old values come from the MouseDown snapshot; new values are the current
                    // fields.
                    AfterPreviewAreaChangedEventArgs info = new AfterPreviewAreaChangedEventArgs( m_oldStart, m_oldLength, m_oldOffset, m_start, m_length, m_offset );
                    AfterPreviewAreaChanged.Invoke( this, info );
                }
            }

            // Clearing the action also stops the keyframe highlight and dashed-outline modes on
            // the repaint that follows.
            m_controlAction = CONTROL_HIT.NONE;
            m_copiedKeyFrame = null;
            m_keyFrameMouseDown = false;

            this.Refresh();
        }
        
        /// <summary>
        /// During a drag the cursor reflects the active action. Otherwise it runs a left-button hit
        /// test at the cursor: cross over a key (split cursor while Control is held), hand
        /// elsewhere in the frame bands, default beyond them.
        /// </summary>
        private void RefreshCursor()
        {
            System.Drawing.Point mp = this.PointToClient(Cursor.Position);

            switch ( this.m_controlAction )
            {
                case CONTROL_HIT.KEYFRAME:
                    {
                        this.Cursor = Cursors.Cross;
                    }
                    break;
                case CONTROL_HIT.SEQUENCE:
                    {
                        if ( m_ctrlDown )
                            this.Cursor = Cursors.VSplit;
                        else
                            this.Cursor = Cursors.Hand;
                    }
                    break;
                case CONTROL_HIT.SCROLL:
                case CONTROL_HIT.SCROLL_INVERSE:
                    {
                        this.Cursor = Cursors.SizeWE;
                    }
                    break;
                case CONTROL_HIT.STRETCH1:
                    {
                        this.Cursor = Cursors.PanWest;
                    }
                    break;
                case CONTROL_HIT.STRETCH2:
                    {
                        this.Cursor = Cursors.PanEast;
                    }
                    break;
                case CONTROL_HIT.MOVE_CURRENT_FRAME:
                    {
                        this.Cursor = Cursors.Hand;
                    }
                    break;
                default:
                    {
                        CONTROL_HIT hit = ControlHit( System.Windows.Forms.MouseButtons.Left );
                        if ( hit == CONTROL_HIT.KEYFRAME || hit == CONTROL_HIT.MOVE_CURRENT_FRAME || hit == CONTROL_HIT.JUMP )
                        {
                            KeyFrame key = this.GetKeyAt( mp.X, mp.Y );
                            if ( key != null )
                            {
                                if ( m_ctrlDown )
                                    this.Cursor = System.Windows.Forms.Cursors.VSplit;
                                else
                                    this.Cursor = System.Windows.Forms.Cursors.Cross;
                            }
                            else
                                this.Cursor = Cursors.Hand;
                        }
                        else
                            this.Cursor = Cursors.Default;
                    }
                    break;
            }
        }

        /// <summary>
        /// With no action active, it only updates the cursor and hover tooltip. Otherwise it
        /// applies the drag and repaints on every move.
        /// </summary>
        private void TimeSlider_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if ( !this.Enabled )
                return;
            
            this.RefreshCursor();

            if ( m_controlAction != CONTROL_HIT.NONE )
            {
                // Pixel movement scaled to the whole frame range, matching scrollbar coordinates.
                // Example: with width 300 and count 600, a 15-pixel move gives 30 frames.
                int newXOffset = ( e.X - m_downPos.X ) * m_frameCount / this.Width;
                // Pixels per visible frame; only the right-button drag uses it.
                float frameLength = (float)this.Width / m_length;
                int deltaOffset = 0;
                switch ( m_controlAction )
                {
                    case CONTROL_HIT.SCROLL:
                        {
                            if ( newXOffset != 0 )
                            {
                                // Keeps the window inside offset..offset + frameCount - length
                                // while dragging the bar.
                                this.m_start = Math.Min( Math.Max( m_oldStart + newXOffset, m_offset ), m_frameCount - m_length + m_offset );
                                if ( PreviewAreaChanged != null )
                                    PreviewAreaChanged( this, new EventArgs() );
                            }
                        }
                        break;

                    case CONTROL_HIT.SCROLL_INVERSE:
                        {
                            // Drags the content: the delta is counted in visible frames and
                            // applied in reverse to both offset and start, with the offset kept at
                            // least 0. Example: with 3-pixel frames, dragging 30 pixels right
                            // lowers both by 10.
                            deltaOffset = ( int )( ( e.X - m_downPos.X ) / frameLength );
                            m_offset = Math.Max( m_oldOffset - deltaOffset, 0 );
                            m_start = Math.Min( Math.Max( m_oldStart - deltaOffset, m_offset ), m_frameCount - m_length + m_offset );
                            
                            if ( PreviewAreaChanged != null )
                                PreviewAreaChanged( this, new EventArgs() );
                            if ( this.OffsetChanged != null )
                                this.OffsetChanged( null, new EventArgs() );
                        }
                        break;

                    case CONTROL_HIT.STRETCH1:
                        {
                            if ( newXOffset != 0 )
                            {
                                // The right edge stays fixed at oldStart + oldLength while the
                                // left edge moves. Example: with start 50 and length 100, a -20
                                // move gives start 30 and length 120. A +90 move is capped at
                                // start 125, which gives length 25.
                                this.m_start = Math.Min( Math.Max( m_oldStart + newXOffset, m_offset ), m_oldStart + m_oldLength - MIN_LENGTH );
                                this.m_length = m_oldLength + ( m_oldStart - m_start );
                                if ( PreviewAreaChanged != null )
                                    PreviewAreaChanged( this, new EventArgs() );
                            }
                        }
                        break;

                    case CONTROL_HIT.STRETCH2:
                        {
                            if ( newXOffset != 0 )
                            {
                                // Only the length changes, kept between MIN_LENGTH and the frames
                                // left after oldStart. Example: with offset 0, oldStart 50 and
                                // count 300, the maximum is 250.
                                this.m_length = Math.Min( Math.Max( m_oldLength + newXOffset, MIN_LENGTH ), m_frameCount - m_oldStart + m_offset );
                                if ( PreviewAreaChanged != null )
                                    PreviewAreaChanged( this, new EventArgs() );
                            }
                        }
                        break;

                    case CONTROL_HIT.KEYFRAME:
                        {
                            if ( m_keyFrames != null )
                            {
                                int frame = this.GetFrameAt( e.X );
                                if ( frame != -1 )
                                {
                                    // A key moves only into an empty frame; over an occupied frame
                                    // it stays where it last was.
                                    if ( m_keyFrames.KeyFrameAt( frame ) == null )
                                    {
                                        // With Control held, the first move into an empty frame
                                        // inserts a copy there. The Tag is copied through
                                        // IVariable.Copy when it implements IVariable; otherwise
                                        // the copy holds the same Tag reference. Further moves
                                        // drag the copy, and clearing m_ctrlDown limits each drag
                                        // to one copy.
                                        if ( m_ctrlDown && m_copiedKeyFrame == null )
                                        {
                                            object copiedVar = m_selectedKeyFrame.Tag;
                                            if ( copiedVar is IVariable )
                                                copiedVar = ( ( IVariable )m_selectedKeyFrame.Tag ).Copy();
                                            KeyFrame prevFrame = m_selectedKeyFrame;
                                            m_copiedKeyFrame = new KeyFrame( frame, m_selectedKeyFrame.Color, m_selectedKeyFrame.Text, copiedVar );
                                            m_keyFrames.AddKeyFrame( m_copiedKeyFrame );
                                            m_selectedKeyFrame = m_copiedKeyFrame;
                                            if ( this.KeyFrameCopied != null )
                                                KeyFrameCopied( this, new KeyFrameCopiedEventArgs( frame, prevFrame ) );
                                            // Resetting both moving frames to the copy's frame
                                            // means KeyFrameMoved at mouse up reports only moves
                                            // made after the copy was created.
                                            m_newMovingFrame = frame;
                                            m_oldMovingFrame = frame;
                                            m_copiedKeyFrame = null;
                                            m_ctrlDown = false;
                                        }
                                        else
                                        {
                                            // Removing before changing Time and re-adding
                                            // afterwards lets the collection record the key under
                                            // its new frame. Sorting waits until mouse up.
                                            m_keyFrames.RemoveKeyFrame( m_selectedKeyFrame );
                                            m_selectedKeyFrame.Time = frame;
                                            m_keyFrames.AddKeyFrame( m_selectedKeyFrame );
                                            m_newMovingFrame = frame;
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case CONTROL_HIT.MOVE_CURRENT_FRAME:
                        {
                            int frame = this.GetFrameAt( e.X );
                            if ( frame != -1 )
                            {
                                // Shows or clears the frame number as the tooltip, depending on
                                // ShowTooltip.
                                if ( this.m_showTooltip )
                                    tip.SetToolTip( this, frame.ToString() );
                                else
                                    tip.SetToolTip( this, null );

                                // Events fire only when the frame under the cursor differs from
                                // m_currentFrame, so moving within one column raises nothing.
                                if ( frame != m_currentFrame )
                                {
                                    if ( this.BeforeCurrentFrameChanged != null )
                                        BeforeCurrentFrameChanged.Invoke( this, new EventArgs() );
                                    int oldFrame = m_currentFrame;
                                    m_currentFrame = frame;
                                    if ( this.CurrentFrameChanging != null )
                                        CurrentFrameChanging.Invoke( this, new CurrentFrameChangedEventArgs( oldFrame, frame ) );
                                }
                            }
                        }
                        break;
                }

                // Repaints once per move, after the whole switch, so every drag type redraws
                // immediately.
                this.Refresh();
            }
            else
            {
                // Hover tooltip shows the Text of the key under the cursor, or nothing.
                if ( m_showTooltip )
                {
                    System.Drawing.Point mp = this.PointToClient(Cursor.Position);

                    KeyFrame key = this.GetKeyAt( mp.X, mp.Y );
                    if ( key != null )
                        tip.SetToolTip( this, key.Text );
                    else
                        tip.SetToolTip( this, null );
                }
            }
        }

        /// <summary>
        /// Key events arrive only while the control has focus. Control is ignored during a key
        /// drag, so copying cannot start mid-drag.
        /// </summary>
        private void TimeSlider_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if ( e.KeyCode == System.Windows.Forms.Keys.ControlKey && !this.m_keyFrameMouseDown )
            {
                m_ctrlDown = true;
                this.RefreshCursor();
            }
        }

        /// <summary>
        /// Releasing Control always clears the flag and updates the cursor, even mid-drag.
        /// </summary>
        private void TimeSlider_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if ( e.KeyCode == System.Windows.Forms.Keys.ControlKey )
            {
                m_ctrlDown = false;
                RefreshCursor();
            }
        }
        
        /// <summary>
        /// Raised for the middle band, or for an empty spot in the bottom band. The preceding press
        /// and release have already moved the current frame there.
        /// </summary>
        private void TimeSlider_DoubleClick(object sender, System.EventArgs e)
        {
            CONTROL_HIT hit = ControlHit( System.Windows.Forms.MouseButtons.Left ); 
            if ( hit == CONTROL_HIT.MOVE_CURRENT_FRAME && this.DoubleClickedFrame != null )
                this.DoubleClickedFrame( this, new EventArgs() );
        }

        #endregion
    }
}

using IxlaNex;

namespace IxlaNex
{
    /// <summary>
    /// Contains meta data for rendering a Stickman. This class is a strucutre for holding.
    /// data and is not responsible for behaving the render itself.
    /// </summary>
    public class StickmanRenderInfo 
    {
        /// <summary>
        /// Gets or sets the frames rendered per second.
        /// </summary>
        public int FramesPerSecond
        {
            get
                {
                return m_framesPerSecond;
                }
            set
                {
                m_framesPerSecond = value;
                }
        }
        /// <summary>
        /// Gets or sets the rendered width of the image.
        /// </summary>
        public int RenderWidth
        {
            get
                {
                return m_renderWidth;
                }
            set
                {
                m_renderWidth = value;
                }
        }
        /// <summary>
        /// Gets or sets the rendered height of the image.
        /// </summary>
        public int RenderHeight
        {
            get
                {
                return m_renderHeight;
                }
            set
                {
                m_renderHeight = value;
                }
        }
        /// <summary>
        /// Gets or sets the format of renderering.
        /// </summary>
        public RENDER_TYPE OutputFormat
        {
            get { return m_outputFormat; }
            set { m_outputFormat = value; }
        }
        /// <summary>
        /// Defaults are 25 frames per second at 400 by 300, written as AVI.
        /// </summary>
        private int m_framesPerSecond = 25;
        private int m_renderWidth = 400;
        private int m_renderHeight = 300;
        private RENDER_TYPE m_outputFormat = RENDER_TYPE.AVI;
    }
}

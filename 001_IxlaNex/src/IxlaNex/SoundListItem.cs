/*
 * Pairs a display name with a sound file and opens the file's wave stream lazily on first access.
 * When the file is missing, the getter hands out a silence stream instead. That stream is created
 * once per item and is not stored as the wave stream, so a file that appears later is still opened
 * on a later read.
 */
using System.IO;

using SoundLib;

namespace IxlaNex
{
    /// <summary>
    /// Summary description for SoundListItem.
    /// </summary>
    public class SoundListItem
    {
        public SoundListItem()
        {
        }
        /// <summary>
        /// Get the waveStream associated with the file. If the file doesn't exist, return SilenceStream.
        /// </summary>
        public  SoundLib.WaveStream Stream
        {
            get 
            {
                if(m_stream == null)
                {
                    // File.Exists returns false for a null or empty filename, so an item without a
                    // filename yields silence.
                    if(File.Exists(m_filename))
                    {
                        m_stream = new WaveStream(m_filename);
                    }
                    else
                    {
                        if(m_silence == null)
                        {
                            m_silence = new SoundLib.SilenceStream();
                        }
                        return m_silence;
                    }
                }

                return m_stream;
            }
            set { m_stream = value; }
        }
        public void CloseStream()
        {
            // Only an opened wave stream is closed. The silence stream is left alone, and m_stream
            // keeps its reference.
            if(m_stream != null)
            {
                m_stream.Close();
            }
        }
        public string Filename
        {
            get { return m_filename; }
            set { m_filename = value; }
        }
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        private WaveStream m_stream;
        private string m_filename;
        private string m_name;
        private SilenceStream m_silence;
    }
}

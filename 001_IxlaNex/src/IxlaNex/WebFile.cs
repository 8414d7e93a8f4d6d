/*
 * Downloads the resource at a URL over HTTP. GetStream sends the request and fetches the response
 * stream through delegate BeginInvoke calls. It waits by polling flags that the completion
 * callbacks set, and records the content type and length. GetBytes calls GetStream and drains the
 * stream into memory in 1024-byte chunks. ContentType and Length are only filled in after
 * GetStream has run.
 */
using System;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Threading;

namespace IxlaNex
{
    /// <summary>
    /// Summary description for WebFile.
    /// </summary>
    public class WebFile
    {
        public string Url
        {
            get { return m_url; }
            set { m_url = value; }
        }
        private delegate WebResponse GetResponse();
        private delegate Stream GetResponseStream();
        private bool m_fileContact = false;
        private bool m_responseContact = false;
        /// <summary>
        /// Completion callbacks run on a thread pool thread; they only raise the flags that the
        /// polling loops wait on.
        /// </summary>
        private void FileContact(IAsyncResult ar)
        {
            if(ar.IsCompleted)
            {
                m_fileContact = true;
            }
        }
        private void ResponseContact(IAsyncResult ar)
        {
            if(ar.IsCompleted)
            {
                m_responseContact = true;
            }
        }
        public string ContentType
        {
            get { return m_contentType; }
        }
        public long Length
        {
            get{return m_length;}
        }

        /// <summary>
        /// Downloads with no cancel check.
        /// </summary>
        public byte[] GetBytes()
        {
            return GetBytes(null);
        }
        /// <summary>
        /// Called before each chunk; returning false stops the download and keeps the bytes read so
        /// far.
        /// </summary>
        public delegate bool ContinueDownloading();
        /// <summary>
        /// Gets the bytes
        /// </summary>
        public byte[] GetBytes(ContinueDownloading continueDownloading)
        {
            Stream reader = GetStream();
                  
            long currentIndex = 0;
            byte[] bytes = new byte[1024+1];
            MemoryStream buffer = new MemoryStream();            
            int retryCount = 0;
            int threadSleepTime = 5;
            while(reader != null)
            {
                if(continueDownloading != null && ! continueDownloading())
                    break;

                int readLength = reader.Read(bytes, 0, 1024);
                buffer.Write(bytes, 0, readLength);
                currentIndex += readLength;

                // With a known length, reading stops once that many bytes have arrived. A
                // ContentLength of -1 means unknown, and the loop then relies on empty reads to
                // stop.
                if (currentIndex >= m_length && m_length != -1)
                    break;

                if(readLength == 0)
                    retryCount ++;
                else
                    retryCount = 0;

                // 5 * 1000 / 5 = 1000, so more than 1000 consecutive empty reads with 5 ms sleeps,
                // about 5 s, ends the download.
                if(retryCount > 5 * 1000 / threadSleepTime) //stop if no new data after 5 seconds
                    break;

                // Pumps pending window messages between chunks, so a UI running this loop keeps
                // responding.
                Application.DoEvents();
                Thread.Sleep(threadSleepTime);
            }

            reader.Close();
            return buffer.ToArray();
        }

        /// <summary>
        /// Returns a stream that has the content of the file
        /// </summary>
        public Stream GetStream()
        {
            // Flags are reset so a second call does not see the previous call's completion.
            m_fileContact = false;
            m_responseContact = false;
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(m_url);
            GetResponse getReponse = new GetResponse(req.GetResponse);
            IAsyncResult arRep = getReponse.BeginInvoke(new AsyncCallback(ResponseContact), null);

            int retryCount = 0;
            int timeout = 5000;
            int threadSleepTime = 10;
            while(!m_responseContact)
            {
                // 5000 / 10 = 500, so after 501 polls of 10 ms, about 5 s without a response, it
                // throws.
                if(retryCount > timeout/threadSleepTime)
                {
                    throw(new Exception("No contact."));
                }
                
                Thread.Sleep(threadSleepTime);
                retryCount++;
            }

            // EndInvoke returns the response, or rethrows any exception GetResponse raised on the
            // pool thread.
            HttpWebResponse rep= (HttpWebResponse)getReponse.EndInvoke(arRep);

            m_contentType = rep.ContentType;
            m_length = rep.ContentLength;

            GetResponseStream getStream = new GetResponseStream(rep.GetResponseStream);
            IAsyncResult arStream = getStream.BeginInvoke(new AsyncCallback(FileContact), null);

            int retryCount2 = 0;
            while(!m_fileContact)
            {
                // The stream wait is shorter: 11 polls of 100 ms, about 1.1 s, before it throws.
                if(retryCount2 > 10)
                {
                    throw(new Exception("No contact."));
                }
                
                Thread.Sleep(100);
                retryCount2++;
            }

            Stream reader = getStream.EndInvoke(arStream);

            return reader;
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public WebFile(string url)
        {
            m_url = url;
        }

        private string m_url;
        private long m_length;
        private string m_contentType;

    }
}

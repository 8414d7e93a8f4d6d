/*
 * Imports an animated GIF as a switch element that holds one image element per frame, plus an
 * expression that steps the switch through its frames using the GIF's frame delays. ImportGIF
 * creates the switch and then pulls frames lazily from GetImages. It passes each frame's delay to
 * SetLoopExpressionHelper, whose steps must be called in order: Step1, Step2, one Step3 per added
 * frame, and finally Step4. All edits go through one QuarinoHelper that records them into a single
 * undo list. That list is registered with the app on success and undone if anything throws.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace IxlaNex
{
    public class ImportGIFAction
    {
        public static void ImportGIF(IQuarino app)
        {
            QuarinoDocument doc = app.QuarinoDocument;
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "GIF (*.gif;*.giff)|*.gif;*.giff";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Every change made through helper is collected in this list, so the catch block
                // can roll back an import that stopped partway.
                UndoSubUndoListAction undo = new UndoSubUndoListAction("Import Photoshop Layers");
                QuarinoHelper helper = new QuarinoHelper(app, undo);
                bool dirtyExist = false;

                try
                {
                    // The stream must stay open while the frames are read, because GetImages reads
                    // lazily and an image loaded with Image.FromStream needs its stream for as
                    // long as the image exists. ReadWrite sharing allows opening a file that
                    // another process also holds open for writing.
                    using (FileStream stream = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        SwitchElement sw = new SwitchElement();
                        sw.Name = doc.Calculator.GenerateNewName("switch");
                        helper.AddVariable(sw);
                        SwitchDrawOperation swDrawOp = DrawOrderManager.GetStandardDrawOperation(sw) as SwitchDrawOperation;
                        // The switch's draw operation goes into the document's own draw order. The
                        // frames are added beneath it later, not here.
                        helper.AddDrawOperation(swDrawOp, doc.DrawOrderManager, -1);

                        SetLoopExpressionHelper loopHelper = new SetLoopExpressionHelper();
                        loopHelper.Step1_SetQuarinoHelper(helper);
                        loopHelper.Step2_SetSwitch(sw);

                        foreach (BitmapFrame bfr in GetImages(stream))
                        {
                            Bitmap b = bfr.Image;
                            if (b == null)
                                continue;

                            // A delay is recorded only for frames that are kept, so the n-th delay
                            // and the n-th index in the expression match the n-th image added to
                            // the switch.
                            loopHelper.Step3_AddDelayMilliseconds(bfr.Delay);

                            string baseName = "frame";
                            int imageWidth = b.Width;
                            int imageHeight = b.Height;
                            IVariable image = null;

                            // Every frame starts from the same base name. From the second frame
                            // on, that name already exists, and GenerateNewName supplies a
                            // distinct one.
                            string newLayerName = Utils.GetValidName(baseName) + "Image";
                            newLayerName = Utils.GetBaseName(newLayerName);

                            bool exist = doc.Calculator[newLayerName] != null;
                            bool sameType = exist && doc.Calculator[newLayerName] is ImageElement;
                            string generatedNewLayerName = newLayerName;
                            if (exist)
                            {
                                generatedNewLayerName = doc.Calculator.GenerateNewName(newLayerName);
                            }

                            dirtyExist = false;

                            if (exist && sameType && dirtyExist)
                            {
                                image = doc.Calculator[newLayerName];
                                ImageElement el = (ImageElement)image;
                                image = image.Copy();
                                el.Image = b;
                                el.X = -imageWidth / 2f;
                                el.Y = -imageHeight / 2f;
                                helper.ChangedVariable(image, el);
                            }
                            else
                            {
                                // Each new element is centred on the origin. For a 101 x 60 frame,
                                // X = -50.5 and Y = -30, because the division is done in float.
                                ImageElement el = new ImageElement();
                                el.Name = generatedNewLayerName;
                                el.Image = b;
                                el.X = -imageWidth / 2f;
                                el.Y = -imageHeight / 2f;
                                helper.AddVariable(el);
                                IDrawOperation op = DrawOrderManager.GetStandardDrawOperation(el);
                                // Adding the image under the switch's draw operation makes it the
                                // switch's next child, so the children follow frame order.
                                helper.AddDrawOperation(op, swDrawOp, -1);
                            }
                        }

                        loopHelper.Step4_SetExpression();
                        helper.SelectDrawOperation(swDrawOp);
                        helper.SelectVariable(sw);
                        helper.Refresh();
                        // The undo is registered only after all frames and the expression have
                        // been added.
                        app.AddUndo(undo);
                    }
                }
                catch (Exception ex)
                {
                    undo.Undo();
                    Development.Error(ex);
                }
            }
        }

        public class BitmapFrame
        {
            public Bitmap Image;
            public int Delay;
        }
        /// <summary>
        /// Enumerates frames lazily. The image is loaded once and all delays are read up front.
        /// Each frame is then selected and copied as the caller iterates, and the image is disposed
        /// when the iteration ends or is abandoned.
        /// </summary>
        public static IEnumerable<BitmapFrame> GetImages(Stream stream)
        {
            using (var gifImage = System.Drawing.Image.FromStream(stream))
            {
                var dimension = new FrameDimension(gifImage.FrameDimensionsList[0]);
                int frameCount = gifImage.GetFrameCount(dimension);
                int[] delay = new int[frameCount]; 
                
                // The value is read as one 4-byte integer per frame, in the GIF unit of hundredths
                // of a second, so multiplying by 10 turns 5 into 50 ms. If the file has no such
                // property, GetPropertyItem throws and the import ends in the caller's catch
                // block.
                PropertyItem pFrameDelay = gifImage.GetPropertyItem(0x5100);
                byte[] times = pFrameDelay.Value;
                for (int i = 0; i < frameCount; i++)
                { 
                    // If the value is too short for frame i, ToInt32 throws. The exception is
                    // swallowed, and that frame keeps a delay of 0.
                    try
                    {
                        int ts = BitConverter.ToInt32(times, 4 * i); 
                        delay[i] = ts*10;
                    }
                    catch(Exception)
                    {
                    }
                }

                for (int index = 0; index < frameCount; index++)
                {
                    gifImage.SelectActiveFrame(dimension, index);
                    var frame = new BitmapFrame();
                    // Copying the active frame into a new Bitmap gives an image that stays valid
                    // after the GIF image is disposed.
                    frame.Image = new Bitmap(gifImage, gifImage.Width, gifImage.Height);
                    frame.Delay = delay[index]; // milliseconds
                    yield return frame;
                }
            }
        }
    }

    /// <summary>
    /// Builds the ShowIndex expression for a switch from the frame delays. Step1 and Step2 must run
    /// before Step4, which reads both the helper and the switch's name.
    /// </summary>
    public class SetLoopExpressionHelper
    {
        QuarinoHelper m_helper;
        SwitchElement m_switch;

        public void Step1_SetQuarinoHelper(QuarinoHelper helper)
        {
            m_helper = helper;
        }

        public void Step2_SetSwitch(SwitchElement sw)
        {
            m_switch = sw;
        }

        int m_index;
        string delayStr = "";
        string indStr = "";
        public void Step3_AddDelayMilliseconds(int ms)
        {
            // Converts milliseconds to seconds and appends both values with a trailing semicolon.
            // At index 0, a delay of 50 ms appends "0.05;" to the delays and "0;" to the indexes,
            // and then the index advances.
            delayStr += (ms / 1000.0f).ToString() + ";";
            indStr += m_index.ToString() + ";";
            m_index += 1;
        }

        public QuarinoHelper QuarinoHelper
        {
            get
            {
                return m_helper;
            }
        }
        /// <summary>
        /// Drops the trailing separator. With delays of 100 and 50 ms this returns "0.1;0.05", and
        /// IndexString below returns "0;1"; with no frames, both return an empty string.
        /// </summary>
        public string DelayString
        {
            get
            {
                if (m_index > 0)
                {
                    return TrimLastLetterHelper.TrimLastLetter(delayStr);
                }
                else
                {
                    return "";
                }
            }
        }
        public string IndexString
        {
            get
            {
                if (m_index > 0)
                {
                    return TrimLastLetterHelper.TrimLastLetter(indStr);
                }
                else
                {
                    return "";
                }
            }
        }

        public SwitchElement Switch
        {
            get
            {
                return m_switch;
            }
        }

        /// <summary>
        /// With those two frames, the text is
        /// SwitchSelect(Loop(Time();0;NumberCollection(0.1;0.05));0;1). It is stored as the
        /// expression for the switch's name followed by ".ShowIndex".
        /// </summary>
        public void Step4_SetExpression()
        {
            string exp =
"SwitchSelect(Loop(Time();0;NumberCollection(" + DelayString + "));" + IndexString + ")";

            this.QuarinoHelper.AddExpression(
                        Switch.Name + ".ShowIndex",
                        exp);
        }
    }
}

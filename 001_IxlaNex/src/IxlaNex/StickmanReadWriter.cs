/*
 * Writes and reads frame managers to and from a binary stream, with one static Save/Read pair per
 * manager kind. Each section holds a header (a name or path, or a colour for cameras), a key-frame
 * count, and then for each key the shared KeyFrame record from SaveKeyFrame, usually followed by a
 * kind-specific payload. Each reader must consume exactly the fields its saver wrote, in the same
 * order. The stream has no markers, so any mismatch shifts every later read.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

using SoundLib;

namespace IxlaNex
{
    /// <summary>
    /// Summary description for StickmanReadWriter.
    /// </summary>
    public class StickmanReadWriter
    {   
        /// <summary>
        /// Save/Read camera frame managers
        /// </summary>
        public static void SaveCameraFrameManager(BinaryWriter w, CameraFrameManager manager)
        {
            w.Write(manager.Color.R);       
            w.Write(manager.Color.G);
            w.Write(manager.Color.B);

            w.Write(manager.KeyFrames.Count);

            foreach(KeyFrame key in manager.KeyFrames)
            {
                SaveKeyFrame(w, key);
                // Each camera key's Tag must be a MatrixElement. Otherwise the cast throws after
                // the KeyFrame record has already been written.
                MatrixElement element = (MatrixElement) key.Tag;
                element.Save(null, w);
            }
        }

        public static CameraFrameManager ReadCameraFrameManager(BinaryReader r, Control renderBox, string pathKey)
        {
            // The size is fixed here and is not part of the stream.
            CameraFrameManager manager = new CameraFrameManager(720, 576, pathKey);
            // C# evaluates arguments left to right, so the bytes are read as R, G, B in the order
            // they were saved. Alpha becomes 255, since only three bytes are stored.
            manager.Color = Color.FromArgb(r.ReadByte(), r.ReadByte(), r.ReadByte());
        
            int count = r.ReadInt32();
            // count-1 with <= runs count times, the same as < count; a count of 0 reads no keys.
            for(int i=0;i<=count-1;i++)
            {
                KeyFrame key = ReadKeyFrame(r);

                MatrixElement element = new MatrixElement();
                element.Read(null, r);
                key.Tag = element;

                manager.KeyFrames.AddKeyFrame(key);
            }

            return manager;
        }
        /// <summary>
        /// Consumes a count and that many KeyFrame plus MatrixElement records without keeping them,
        /// leaving the reader just past them.
        /// </summary>
        public static void SkipReadCamera(BinaryReader r)
        {
            int count = r.ReadInt32();
            for(int i=0;i<=count-1;i++)
            {
                KeyFrame key = ReadKeyFrame(r);

                MatrixElement element = new MatrixElement();
                element.Read(null, r);
            }
        }
        /// <summary>
        /// Save/Read matrix frame managers
        /// </summary>
        public static void SaveMatrixFrameManager(BinaryWriter w, string name, MatrixFrameManager manager)
        {
            // Layout is the name, the key count, then for each key the KeyFrame record and the
            // MatrixElement's own serialized data.
            w.Write(name);
            w.Write(manager.KeyFrames.Count);

            foreach(KeyFrame key in manager.KeyFrames)
            {
                SaveKeyFrame(w, key);
                MatrixElement element = (MatrixElement) key.Tag;
                element.Save(null, w);
            }
        }
        /// <summary>
        /// Tags are fresh MatrixElement instances filled by Read, so the returned manager shares no
        /// tag objects with anything else.
        /// </summary>
        public static MatrixFrameManager ReadMatrixFrameManager(BinaryReader r)
        {
            string name = r.ReadString();
            MatrixFrameManager manager = new MatrixFrameManager(name);

            int count = r.ReadInt32();
            for(int i=0;i<count;i++)
            {
                KeyFrame key = ReadKeyFrame(r);

                MatrixElement element = new MatrixElement();
                element.Read(null, r);
                key.Tag = element;

                manager.KeyFrames.AddKeyFrame(key);
            }

            return manager;
        }
        /// <summary>
        /// Save/Read control point frame managers
        /// </summary>
        public static void SaveControlPointFrameManager(BinaryWriter w, string path, ControlPointFrameManager manager, QuarinoDocument defaultDoc)
        {
            // Layout is the path, the key count, then for each key the KeyFrame record, the number
            // of control points, and each point's name, X and Y.
            w.Write(path);
            w.Write(manager.KeyFrames.Count);

            foreach(KeyFrame key in manager.KeyFrames)
            {
                SaveKeyFrame(w, key);

                ControlPointStateCollection state = (ControlPointStateCollection) key.Tag;

                w.Write(state.Count);

                for(int i=0;i<=state.Count-1;i++)
                {
                    string element = state.Key(i);
                    w.Write(element);
                    w.Write(state.Item(element).X);
                    w.Write(state.Item(element).Y);
                }
            }
        }
        public static ControlPointFrameManager ReadControlPointFrameManager(BinaryReader r)
        {
            string name = r.ReadString();
            ControlPointFrameManager manager = new ControlPointFrameManager(name);

            int count = r.ReadInt32();
            for(int i=0;i<count;i++)
            {
                KeyFrame key = ReadKeyFrame(r);

                ControlPointStateCollection state = new ControlPointStateCollection();

                int stateCount = r.ReadInt32();
                for(int j=0;j<stateCount;j++)
                {
                    // Arguments are read left to right, so the first single becomes X and the
                    // second Y, matching the saver's order.
                    state.Add(r.ReadString(), new PointF(r.ReadSingle(), r.ReadSingle()));
                }

                key.Tag = state;

                manager.KeyFrames.AddKeyFrame(key);
            }

            return manager;
        }
        /// <summary>
        /// Save/Read switch frame managers
        /// </summary>
        public static void SaveSwitchFrameManager(BinaryWriter w, string path, SwitchFrameManager manager)
        {
            // Layout is the path, the key count, the path's last segment after the final backslash
            // ("Body\Head" stores "Head"), then for each key the KeyFrame record and the
            // ShowIndex.
            w.Write(path);
            w.Write(manager.KeyFrames.Count);

            string pathName = path.Substring(path.LastIndexOf("\\") + 1);
            w.Write(pathName);

            foreach(KeyFrame key in manager.KeyFrames)
            {
                SaveKeyFrame(w, key);

                SwitchElement element = (SwitchElement) key.Tag;
                w.Write(element.ShowIndex);
            }
        }
        public static SwitchFrameManager ReadSwitchFrameManager(BinaryReader r)
        {
            string name = r.ReadString();
            SwitchFrameManager manager = new SwitchFrameManager(name);
            
            int count = r.ReadInt32();

            // The segment is read only to step past it; the manager is named from the full path
            // read first.
            string pathName = r.ReadString();

            for(int i=0;i<count;i++)
            {
                KeyFrame key = ReadKeyFrame(r);

                SwitchElement element = new SwitchElement();
                // Only ShowIndex is stored, so the rebuilt SwitchElement otherwise keeps its
                // default state.
                element.ShowIndex = r.ReadInt32();
                key.Tag = element;

                manager.KeyFrames.AddKeyFrame(key);
            }

            return manager;
        }
        /// <summary>
        /// Save/Read sound frame managers
        /// </summary>
        public static void SaveSoundFrameManager(BinaryWriter w, string name, SoundTrackManager manager)
        {
            // Layout is the name, the speaker key count, the speaker KeyFrame records with no
            // payload, then the volume key count and for each key the KeyFrame record, Pan and
            // Volume.
            w.Write(name);

            w.Write(manager.SpeakerKeyFrames.Count);

            foreach(KeyFrame key in manager.SpeakerKeyFrames)
            {
                SaveKeyFrame(w, key);
            }
            w.Write(manager.VolumeKeyFrames.Count);

            foreach(KeyFrame key in manager.VolumeKeyFrames)
            {
                SaveKeyFrame(w, key);

                VolumeKey soundkey = (VolumeKey) key.Tag;
                w.Write(soundkey.Pan);
                w.Write(soundkey.Volume);
            }
        }
        public static SoundTrackManager ReadSoundFrameManager(BinaryReader r)
        {
            string name = r.ReadString();
            SoundTrackManager manager = new SoundTrackManager(name);
            // Both key lists are cleared before reading, so whatever the constructor put there is
            // replaced by exactly the stored keys.
            manager.SpeakerKeyFrames.Clear();
            manager.VolumeKeyFrames.Clear();


            int count = r.ReadInt32();
            for(int i=0;i<count;i++)
            {
                KeyFrame key = ReadKeyFrame(r);

                // Speaker keys carry no stored payload, so each one gets a fresh SpeakerKey as its
                // tag.
                SpeakerKey speakerKey = new SpeakerKey();
                key.Tag = speakerKey;
                manager.SpeakerKeyFrames.AddKeyFrame(key);
            }

            count = r.ReadInt32();
            for(int i=0;i<count;i++)
            {
                KeyFrame key = ReadKeyFrame(r);

                VolumeKey volumeKey = new VolumeKey();
                // Pan is read before Volume, matching the saver; swapping these lines would
                // silently exchange the two values.
                volumeKey.Pan = r.ReadSingle();
                volumeKey.Volume = r.ReadSingle();
                key.Tag = volumeKey;

                manager.VolumeKeyFrames.AddKeyFrame(key);
            }

            return manager;
        }
        /// <summary>
        /// Save/Read key frames
        /// </summary>
        public static void SaveKeyFrame(BinaryWriter w, KeyFrame key)
        {
            // The record is the colour as one ARGB int (alpha kept, unlike the camera colour), the
            // text as a length-prefixed string, then the time.
            w.Write(key.Color.ToArgb());
            w.Write(key.Text);
            w.Write(key.Time);
        }
        public static KeyFrame ReadKeyFrame(BinaryReader r)
        {
            Color color = Color.FromArgb(r.ReadInt32());
            string text = r.ReadString();
            int time = r.ReadInt32();
            
            // The tag is left null; each Read method here sets it right afterwards according to
            // the manager kind.
            KeyFrame key = new KeyFrame(time, color, text, null);
            
            return key;
        }
    }
}

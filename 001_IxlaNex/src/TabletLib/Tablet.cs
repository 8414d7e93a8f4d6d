/*
 * Two classes each keep one integer bit mask and expose every named bit as a boolean property,
 * while MaskValue reads or replaces the whole integer at once. Each boolean getter tests one
 * power-of-two bit, and each setter ORs that bit in or clears it with its complement, leaving all
 * other bits unchanged. The ProgId attributes give each class a COM program identifier. No call
 * order is needed, because all state is the single field in each instance.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace TabletLib
{
    [ProgId("TabletContextLocks_NET.TabletContextLocks")]
    public class TabletContextLocks
    {
        /// <summary>
        /// Holds every lock flag; starts at zero, so all flags read false until set.
        /// </summary>
        private int value;

        /// <summary>
        /// Replaces the whole mask without checks, so bits with no named property are kept and
        /// still show up here, and every flag property reads from this new value.
        /// </summary>
        public int MaskValue
        {
            get { return value; }
            set { this.value = value; }
        }

        public bool InputExtent
        {
            get { return (value & 1) > 0; }
            // Inside the setter the parameter named value hides the field, so the field is reached
            // as this.value; for example, mask 5 with true here becomes 7.
            set 
            { 
                if (value)
                    this.value |= 1;
                else
                    this.value &= ~1;
            }
        }

        public bool InputAspect
        {
            get { return (value & 2) > 0; }
            set 
            {
                if (value)
                    this.value |= 2;
                else
                    this.value &= ~2;
            }
        }

        /// <summary>
        /// Uses bit 8 even though it is declared before Sensitivity's bit 4; a mask of 12 reads
        /// true for both.
        /// </summary>
        public bool Margins
        {
            get { return (value & 8) > 0; }
            set
            {
                if (value)
                    this.value |= 8;
                else
                    this.value &= ~8;
            }
        }

        /// <summary>
        /// Clearing this on mask 7 gives 7 &amp; ~4 = 3, leaving InputExtent and InputAspect set.
        /// </summary>
        public bool Sensitivity
        {
            get { return (value & 4) > 0; }
            set 
            {
                if (value)
                    this.value |= 4;
                else
                    this.value &= ~4;
            }
        }
    }

    [ProgId("TabletContextMask_NET.TabletContextMask")]
    public class TabletContextMask
    {
        /// <summary>
        /// Holds the packet-field selection bits, from 1 up to 8192, all false on a new instance.
        /// </summary>
        private int value;

        /// <summary>
        /// Assigning 384 here makes X and Y read true and every other property false.
        /// </summary>
        public int MaskValue
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Each property below owns the next power of two, so no two share a bit and setting one
        /// never changes another.
        /// </summary>
        public bool Context
        {
            get { return (value & 1) > 0; }
            set
            {
                if (value)
                    this.value |= 1;
                else
                    this.value &= ~1;
            }
        }

        public bool Status
        {
            get { return (value & 2) > 0; }
            set
            {
                if (value)
                    this.value |= 2;
                else
                    this.value &= ~2;
            }
        }

        public bool Time
        {
            get { return (value & 4) > 0; }
            set
            {
                if (value)
                    this.value |= 4;
                else
                    this.value &= ~4;
            }
        }

        /// <summary>
        /// Setting this to true on an empty mask gives 8; setting it to false again gives 0.
        /// </summary>
        public bool Changed
        {
            get { return (value & 8 ) > 0; }
            set 
            { 
                if (value)
                    this.value |= 8;
                else
                    this.value &= ~8;
            }
        }

        public bool PacketSerial
        {
            get { return (value & 16) > 0; }
            set
            {
                if (value)
                    this.value |= 16;
                else
                    this.value &= ~16;
            }
        }

        public bool Cursor
        {
            get { return (value & 32) > 0; }
            set 
            {
                if (value)
                    this.value |= 32;
                else
                    this.value &= ~32;
            }
        }

        public bool Buttons
        {
            get { return (value & 64) > 0; }
            set
            {
                if (value)
                    this.value |= 64;
                else
                    this.value &= ~64;
            }
        }

        /// <summary>
        /// X, Y and Z use bits 128, 256 and 512, so enabling all three adds 896 to the mask.
        /// </summary>
        public bool X
        {
            get { return (value & 128) > 0; }
            set
            {
                if (value)
                    this.value |= 128;
                else
                    this.value &= ~128;
            }
        }

        public bool Y
        {
            get { return (value & 256) > 0; }
            set
            {
                if (value)
                    this.value |= 256;
                else
                    this.value &= ~256;
            }
        }

        public bool Z
        {
            get { return (value & 512) > 0; }
            set
            {
                if (value)
                    this.value |= 512;
                else
                    this.value &= ~512;
            }
        }

        public bool NormalPressure
        {
            get { return (value & 1024) > 0; }
            set
            {
                if (value)
                    this.value |= 1024;
                else
                    this.value &= ~1024;
            }
        }

        public bool TangentPressure
        {
            get { return (value & 2048) > 0; }
            set
            {
                if (value)
                    this.value |= 2048;
                else
                    this.value &= ~2048;
            }
        }

        /// <summary>
        /// Orientation and Rotation take the two highest named bits, 4096 and 8192; all fourteen
        /// flags together give 16383.
        /// </summary>
        public bool Orientation
        {
            get { return (value & 4096) > 0; }
            set
            {
                if (value)
                    this.value |= 4096;
                else
                    this.value &= ~4096;
            }
        }

        public bool Rotation
        {
            get { return (value & 8192) > 0; }
            set
            {
                if (value)
                    this.value |= 8192;
                else
                    this.value &= ~8192;
            }
        }
    }
}

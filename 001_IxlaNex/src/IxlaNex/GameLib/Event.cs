/*
 * A generic event that stores one typed value and saves it in XML as a single attribute named Name
 * plus Prop, next to whatever the base class writes.
 */
using System.Xml;
using System.Windows.Forms;
using IxlaNex.GameLib.Events;

namespace IxlaNex.GameLib
{
    public class Event<T> : EventBase
    {
        public string Prop;
        public T Value;

        public Event(string eventName, string prop) 
            : base(eventName)
        {
            Prop = prop;
        }

        public override void Write(XmlWriter w)
        {
            base.Write(w);

            // Nothing is written for a null value. Read then leaves Value untouched, so the
            // constructor's default survives a round trip.
            if (Value != null)
            {
                w.WriteAttributeString(Name + Prop, ToXml(Value));
            }
        }

        public override void Read(XmlNode node)
        {
            base.Read(node);

            string attrName = Name + Prop;

            if (node.Attributes[attrName] != null)
            {
                Value = (T)FromXml(node.Attributes[attrName].Value, typeof(T));
            }
        }
    }
}

/*
 * Stores an on/off flag under a name, moves it to and from XML attributes, and turns it into a
 * tree-view line. Write puts the flag in an attribute named by Name, and Read looks up that same
 * attribute, so Name must match between the two calls. The static ToXml and FromXml pair flatten
 * key-to-text dictionaries into one space-separated string and back, escaping % and spaces so that
 * tokens stay paired. Any other object is written with ToString, and only string and Keys are
 * parsed back from plain text.
 */
using System.Windows.Forms;
using System;
using System.Xml;
using System.Collections.Generic;

namespace IxlaNex.GameLib
{
    public class EventBase
    {
        public bool Active;
        public string Name;

        /// <summary>
        /// Invariant culture keeps the written flag as True or False whatever the user's locale is.
        /// </summary>
        protected static System.Globalization.CultureInfo c = System.Globalization.CultureInfo.InvariantCulture;

        public EventBase(string name)
        {
            Name = name;
        }

        public virtual void Write(System.Xml.XmlWriter w)
        {
            w.WriteAttributeString(Name, Active.ToString(c));
        }

        public virtual void Read(System.Xml.XmlNode node)
        {
            // A missing attribute leaves Active unchanged, and text other than true or false makes
            // Boolean.Parse throw.
            if (node.Attributes[Name] != null)
            {
                Active = Boolean.Parse(node.Attributes[Name].Value);
            }            
        }

        public static string ToXml(object obj)
        {
            if (obj is Dictionary<System.Windows.Forms.Keys, string>)
            {
                var dict = obj as Dictionary<System.Windows.Forms.Keys, string>;
                var builder = new System.Text.StringBuilder();

                foreach (var k in dict.Keys)
                {
                    // A combined key prints with a comma and space between its flags. Dropping the
                    // space keeps it as one token, and Enum.Parse in FromXml still accepts the
                    // comma list.
                    builder.Append(ToXml(k).Replace(", ", ","));
                    builder.Append(" ");
                    // % is escaped before spaces, so "50% off" becomes "50%25%20off". FromXml
                    // undoes %20 and then %25, which gives "50% off" back.
                    builder.Append(dict[k].Replace("%", "%25").Replace(" ", "%20"));
                    builder.Append(" ");
                }

                if (builder.Length > 0)
                {
                    // Drops the trailing separator left by the last loop pass, while an empty
                    // dictionary gives an empty string.
                    return builder.ToString(0, builder.Length-1);
                }
                return builder.ToString();
            }
            else if (obj is Dictionary<string, string>)
            {
                var dict = obj as Dictionary<string, string>;
                var builder = new System.Text.StringBuilder();

                foreach (var k in dict.Keys)
                {
                    builder.Append(k.Replace("%", "%25").Replace(" ", "%20"));
                    builder.Append(" ");
                    builder.Append(dict[k].Replace("%", "%25").Replace(" ", "%20"));
                    builder.Append(" ");
                }

                if (builder.Length > 0)
                {
                    return builder.ToString(0, builder.Length - 1);
                }
                return builder.ToString();
            }

            return obj.ToString();
        }

        public static object FromXml(string xml, Type type)
        {
            if (type == typeof(Dictionary<System.Windows.Forms.Keys, string>))
            {
                var d = new Dictionary<Keys, string>();
                var split = xml.Split(' ');
                // Tokens are read in pairs; an odd trailing token is ignored. ToXml writes a space
                // inside a name as %20 (and % as %25), so it does not split a pair.
                // Empty input gives one empty token and so an empty dictionary.
                for (int i = 0; i < split.Length - 1; i += 2)
                {
                    var key = (Keys)FromXml(split[i], typeof(Keys));
                    var kvalue = split[i + 1].Replace("%20", " ").Replace("%25", "%");
                    // If a key repeats, the last value wins.
                    d[key] = kvalue;
                }
                return d;
            }
            else if (type == typeof(Dictionary<string, string>))
            {
                var d = new Dictionary<string, string>();
                var split = xml.Split(' ');
                for (int i = 0; i < split.Length - 1; i += 2)
                {
                    var key = split[i].Replace("%20", " ").Replace("%25", "%");
                    var value = split[i + 1].Replace("%20", " ").Replace("%25", "%");
                    d[key] = value;
                }
                return d;
            }
            else if (type == typeof(string))
            {
                return xml;
            }
            else if (type == typeof(System.Windows.Forms.Keys))
            {
                // Throws if the text is not a Keys name or a comma list of them.
                return Enum.Parse(type, xml);
            }

            // Any other requested type yields null.
            return null;
        }

        /// <summary>
        /// Builds a leaf node labelled "Name: Yes" or "Name: No" from Active.
        /// </summary>
        public virtual TreeNode GenerateNode(IStickman app, SettingsForFigure settings)
        {
            var resultElement = new TreeNode();
            if (Active)
            {
                resultElement.Text = Name + ": Yes";
            }
            else
            {
                resultElement.Text = Name + ": No";
            }
            return resultElement;
        }

    }
}

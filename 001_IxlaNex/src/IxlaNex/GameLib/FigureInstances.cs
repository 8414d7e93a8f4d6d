/*
 * Records named instances per figure as a dictionary of name sets, using each inner dictionary's
 * keys as the set and its bool values only as markers.
 */
using System.Collections.Generic;

namespace IxlaNex.GameLib
{
    public class FigureInstances : Dictionary<string, Dictionary<string, bool>>
    {
        public string[] GetInstances(string figure)
        {
            // An unknown figure yields an empty array, not null, so callers can loop over the
            // result without a check.
            Dictionary<string, bool> map = (ContainsKey(figure)) ? this[figure] : null;
            if (map == null)
            {
                return new string[0];
            }
            string[] result = new string[map.Count];
            int i = 0;
            foreach (string name in map.Keys)
            {
                result[i] = name;
                i++; 
            }
            return result;
        }

        public void AddInstance(string figure, string name)
        {
            if (!ContainsKey(figure))
            {
                this[figure] = new Dictionary<string,bool>();
            }
            // Adding a name twice leaves one entry, because the key is just set to true again.
            this[figure][name] = true;
        }

        public void RemoveInstance(string figure, string name)
        {
            // The figure must already have an entry, or the indexer throws KeyNotFoundException.
            // An absent name within a known figure is ignored.
            this[figure].Remove(name);
        }
    }
}

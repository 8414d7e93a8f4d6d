/*
 * Decides visibility from a set of active tags and two sets of filters. Tags and filters are
 * reference-counted, so nested pushes of the same string need the same number of pops before the
 * entry goes away. IsVisible passes only when every normal filter names an active tag and no
 * inverse filter does.
 */
using System;
using System.Collections;

namespace IxlaNex
{
    /// <summary>
    /// Used to filter items
    /// </summary>
    public class TagFilter
    {
        private Hashtable m_tags = new Hashtable();
        private Hashtable m_filter = new Hashtable();
        private Hashtable m_inverseFilter = new Hashtable();
        public TagFilter()
        {
        }
        public void PushTag(string tag)
        {
            int count = 0;
            if(m_tags.Contains(tag))
            {
                count = (int)m_tags[tag];
            }
            
            // The count starts at 1 on the first push; pushing "a" twice stores 2.
            m_tags[tag] = count + 1;
        }
        public void PopTag(string tag)
        {
            // Each pop must follow a matching push. A missing key yields null, and unboxing null
            // to int throws.
            int count = (int)m_tags[tag];
            // At a count of 1 the key is removed rather than kept at 0, because IsVisible tests
            // only whether a key is present.
            if(count - 1 > 0)
            {
                m_tags[tag] = count-1;
            }
            else
            {
                m_tags.Remove(tag);
            }
        }
        /// <summary>
        /// Normal and inverse filters are counted separately, so the same string can be in both.
        /// </summary>
        public void PushFilter(string filter, bool inversed)
        {
            int count = 0;
            if(inversed)
            {
                if(m_inverseFilter.Contains(filter))
                {
                    count = (int)m_inverseFilter[filter];
                }
                m_inverseFilter[filter] = count + 1;
            }
            else
            {
                if(m_filter.Contains(filter))
                {
                    count = (int)m_filter[filter];
                }
                m_filter[filter] = count + 1;
            }
        }
        public void PopFilter(string filter, bool inversed)
        {
            if(inversed)
            {
                int count = (int)m_inverseFilter[filter];
                if(count - 1 > 0)
                {
                    m_inverseFilter[filter] = count-1;
                }
                else
                {
                    m_inverseFilter.Remove(filter);
                }
            }
            else
            {
                int count = (int)m_filter[filter];
                if(count - 1 > 0)
                {
                    m_filter[filter] = count-1;
                }
                else
                {
                    m_filter.Remove(filter);
                }
            }
        }
        public bool IsVisible()
        {
            bool visible = true;
            // Example: with tags {a} and filters {a, b}, b is not active, so the result is not
            // visible. With no filters pushed, the result is visible.
            foreach(DictionaryEntry de in m_filter)
            {
                string str = ((string)de.Key);
                if(!m_tags.Contains(str))
                {
                    visible = false;
                }
            }

            // Inverse filters are checked only when the normal filters passed; any active tag
            // among them hides the item.
            if(visible)
            {
                foreach(DictionaryEntry de in m_inverseFilter)
                {
                    string str = ((string)de.Key);
                    if(m_tags.Contains(str))
                    {
                        return false;
                    }
                }
            }
            return visible;
        }
    }
}

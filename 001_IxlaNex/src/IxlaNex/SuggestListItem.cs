/*
 * Holds one entry of a suggestion list: a name and whether it is a function, property or variable.
 * Entries sort by name without regard to case.
 */
using System;

using ExpressionLib;

namespace IxlaNex
{
    public class SuggestListItem : IComparable
    {
        #region fields

        ITEM_TYPE m_itemType;
        string m_name;

        #endregion
        #region enums
        public enum ITEM_TYPE
        {
            FUNCTION = 0,
            PROPERTY,
            VARIABLE
        }

        #endregion
        #region properties

        public ITEM_TYPE ItemType
        {
            get { return m_itemType; }
            set { m_itemType = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        #endregion
        #region public
        /// <summary>
        /// The names are lowercased on both sides, so "Abs" and "abs" compare equal, and the item
        /// type is ignored. An argument that is not a SuggestListItem throws on the cast.
        /// </summary>
        public int CompareTo(object obj)
        {
            SuggestListItem item = (SuggestListItem)obj;

            return m_name.ToLower().CompareTo(item.m_name.ToLower());
        }
        #endregion

        #region ctor

        public SuggestListItem(string name, ITEM_TYPE itemType)
        {
            m_name = name;
            m_itemType = itemType;
        }

        #endregion
    }
}

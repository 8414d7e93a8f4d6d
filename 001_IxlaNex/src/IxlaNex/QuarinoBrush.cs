/*
 * Abstract brush that converts to a GDI+ Brush, clones itself, and compares.
 */
using System;
using System.Drawing;

namespace IxlaNex
{
    public abstract class QuarinoBrush : IComparable
    {
        public abstract Brush ToGdiBrush();
        public abstract QuarinoBrush Clone();
        public abstract int CompareTo(object obj);
    }
}

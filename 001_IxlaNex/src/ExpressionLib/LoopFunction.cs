/*
 * Maps a time onto a slot in a repeating cycle of delays, and exposes it to expressions as the
 * function "Loop". Both Run overloads convert their three arguments into a float time, an int
 * start index and a NumberCollection, then defer to the static Loop method.
 */
using System;
using IxlaNex;

namespace ExpressionLib
{
    public class LoopFunction : ISharedFunction, IIntelligenceFunction
    {
        public LoopFunction() { }

        #region IFunction Members

        public string Name
        {
            get { return "Loop"; }
        }

        public string Documentation
        {
            get { return "Loop(time;startIndex;delays)"; }
        }

        /// <summary>
        /// Reduces time modulo the total of all delays, then subtracts each delay in order until
        /// time drops below zero; that slot, shifted by startIndex and wrapped by the count, is
        /// returned. Example: delays {1,2,3}, time 7, startIndex 2: 7 mod 6 is 1, 1-1 is 0, 0-2 is
        /// -2 at slot 1, giving (1+2)%3 = 0. A negative time keeps its sign under %, so slot 0 is
        /// hit at once; an empty collection yields -1.
        /// </summary>
        public static int Loop(float time, int startIndex, NumberCollection delays)
        {
            float total = 0;
            foreach (float f in delays)
                total += f;

            time %= total;

            int n = delays.Count;
            for (int i = 0; i < n; i++)
            {

                float d = delays[i % n];

                time -= d;

                if (time < 0)
                    return (i + startIndex) % n;
            }
            return -1;
        }

        public object Run(ExpressionTreeNode[] @params, ICalculator calc, IVariable relative)
        {
            float time = Convert.ToSingle(@params[0].Calc(calc, relative, this));
            int startIndex = Convert.ToInt32(@params[1].Calc(calc, relative, this));
            // The as cast turns a third argument that is not a NumberCollection into null rather
            // than throwing.
            NumberCollection delays = @params[2].Calc(calc, relative, this) as NumberCollection;
            return Loop(time, startIndex, delays);
        }


        public object Run(object[] @params)
        {
            float time = Convert.ToSingle(@params[0]);
            int startIndex = Convert.ToInt32(@params[1]);
            NumberCollection delays = @params[2] as NumberCollection;
            return Loop(time, startIndex, delays);
        }

        #endregion

        #region ICompability Members

        public int Version
        {
            get
            {
                return 27;
            }
        }

        #endregion
    }
}

/*
 * Exposes an Instrument function that converts each argument, in order, to a float with
 * Convert.ToSingle and passes the resulting array to a new Instrument. A null argument becomes 0,
 * and a non-numeric string throws FormatException.
 */
using System;
using ExpressionLib;

namespace MusicKeyboard.Functions
{
    public class InstrumentFunction : IFunction
    {
        public InstrumentFunction()
        {

        }

        public string Name
        {
            get { return "Instrument"; }
        }

        public object Run(object[] @params)
        {
            int len = @params.Length;

            float[] f = new float[len];

            for (int i = 0; i < len; i++)
            {
                f[i] = Convert.ToSingle(@params[i]);
            }

            return new Instrument(f);
        }

        public string Documentation
        {
            get { return "Instrument(factor1;factor2;factor3;...)\t- Generates an instrument with specified factors."; }
        }
    }
}

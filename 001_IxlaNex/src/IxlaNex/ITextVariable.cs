/*
 * A variable that also carries a readable and writable Text string.
 */
using IxlaNex.GameLib;

namespace IxlaNex
{
    public interface ITextVariable : IVariable
    {
        string Text
        {
            get;
            set;
        }
    }
}

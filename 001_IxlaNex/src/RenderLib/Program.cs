using System.Collections.Generic;
using System.Collections;

namespace RenderLib
{
    /// <summary>
    /// A set of instructions organized in a stack
    /// </summary>
    public class Program
    {
        public Stack<int> Instructions = new Stack<int>();
        public Stack Variables = new Stack();
        public Stack<BlockAddress> Addresses = new Stack<BlockAddress>();
        public Stack<float[]> Blocks = new Stack<float[]>();
    }
}

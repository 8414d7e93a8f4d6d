/*
 * Pairs each pushed matrix with the object that pushed it, so each PopMatrix must come from the
 * same sender, compared by reference, in reverse push order, or it throws.
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections;

namespace IxlaNex
{
	public class MatrixStack
	{
		Stack m_stack   = new Stack();
		Stack m_senders = new Stack();

		public MatrixStack()
		{}

		public void PushMatrix(object sender, Matrix mat)
		{
			m_stack.Push(mat);
			m_senders.Push(sender);
		}

		public Matrix PopMatrix(object sender)
		{
			object senderR = m_senders.Pop();
			
			if(senderR != sender)
				throw new Exception("MatrixStack: Illegal order of senders");

			return (Matrix)m_stack.Pop();
		}
	}
}

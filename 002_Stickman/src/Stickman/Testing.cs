/*
 * Constructing a Testing times 8192 rounds, each giving a new Bodyguard a fresh 300x300 Bitmap and
 * then null.
 */
using System;
using System.Drawing;
using ImageLib;

namespace Stickman
{
	public class Testing
	{
		public Testing ()
		{
			ComplexityLevel();
		}
		public void ComplexityLevel() 
		{
			DateTime start = DateTime.Now;
			// 1024 * 8 = 8192 iterations.
			long end = 1024L*8;
			
			for(long x=0;x<end;x++) 
			{
				Bodyguard<Bitmap> boy = new Bodyguard<Bitmap>(true);
				boy.Item = new Bitmap(300,300);
				boy.Item = null;
			}
			
			double ooc = DateTime.Now.Subtract(start).TotalSeconds;
		}
	}
}

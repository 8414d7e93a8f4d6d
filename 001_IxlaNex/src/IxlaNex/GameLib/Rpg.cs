/*
 * Holds a character's life count and stats with their starting values.
 */
namespace IxlaNex.GameLib
{
	public class Rpg
	{ 
		public int Life = 3;
		public float Strength = 100;
		public float Hp = 100;
		public float Magic = 100;
		public float Resistance = 100;
		public float Shield = 100;
		public float Level = 1;
	}
}

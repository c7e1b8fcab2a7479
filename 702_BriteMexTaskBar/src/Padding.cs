using System;

namespace BriteMex.TaskBar
{
	/// <summary>
	/// The space a TaskPane keeps between its border and its expandos.
	/// </summary>
	[Serializable]
	public struct Padding
	{
		private int left;
		private int top;
		private int right;
		private int bottom;

		public Padding(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public int Left { get { return left; } set { left = value; } }
		public int Top { get { return top; } set { top = value; } }
		public int Right { get { return right; } set { right = value; } }
		public int Bottom { get { return bottom; } set { bottom = value; } }
	}
}

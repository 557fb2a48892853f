namespace Graphics
{
	/// <summary>
	/// A simple method for the layer type that displays a single line of text
	/// </summary>
	public class Word : Sprite
	{
		/// <summary>
		/// The constructor that sets a single line of text on to the layer
		/// </summary>
		/// <param name="word"></param>
		public Word(string word, int x, int y)
		{
			// Only position and the one-row image are set. Transparency and colour keep their
			// defaults.
			image = new string[1] { word };
			xP = x;
			yP = y;
		}

		/// <summary>
		/// The empty onPrint() event for this layer type
		/// </summary>
		public override void onPrint() { }
	}
}

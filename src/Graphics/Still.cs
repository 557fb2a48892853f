namespace Graphics
{
    /// <summary>
    /// A post printed condition where the layer acts as a constant sprite
    /// </summary>
    public class Still : Sprite
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public Still() { }

        /// <summary>
        /// Sets a constant image and a position
        /// </summary>
        /// <param name="path"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Still(string path, int x, int y)
        {
            xP = x;
            yP = y;
            changeImage(true, path);
        }

        /// <summary>
        /// Sets a constant image
        /// </summary>
        /// <param name="path"></param>
        public Still(string path)
        {
            changeImage(true, path);
        }

        /// <summary>
        /// There is no onPrint() event for such a sprite type.
        /// </summary>
        public override void onPrint() { }
    }
}

namespace GalroLin
{
    /// <summary>
    /// A board square.
    /// </summary>
    public struct Int2
    {
        public int x;
        public int y;

        public Int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Counts grid steps where a diagonal step is 1, so (0,0) to (1,2) is 2.
        /// </summary>
        public static float Distance(Int2 a, Int2 b)
        {
            return System.Math.Max(System.Math.Abs(a.x - b.x), System.Math.Abs(a.y - b.y));
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}

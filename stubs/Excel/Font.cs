// Stand-in for Excel's Font automation object of a range: weight and size, set on the range's cells.
namespace Excel
{
    public class Font
    {
        private readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public bool Bold
        {
            set => range.SetStyle(null, value, null);
        }

        public double Size
        {
            set => range.SetStyle(null, null, value);
        }
    }
}

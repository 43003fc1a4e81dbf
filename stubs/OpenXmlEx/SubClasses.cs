// Stand-in for the OpenXmlEx package (sub classes): the width of a range of columns.
namespace OpenXmlEx.SubClasses
{
    /// <summary>Width of the columns First..Last (1-based, inclusive)</summary>
    public class WidthOpenXmlEx
    {
        public uint First { get; }
        public uint Last { get; }
        public double Width { get; }

        public WidthOpenXmlEx(uint First, uint Last, double Width)
        {
            this.First = First;
            this.Last = Last;
            this.Width = Width;
        }
    }
}

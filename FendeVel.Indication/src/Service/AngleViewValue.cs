/*
 * Pairs an angle with the text shown for it; both properties stay settable after construction.
 */
namespace FendeVel.Indication.Service
{
    internal class AngleViewValue
    {
        public double Angle { get; set; }
        public string Text { get; set; }

        public AngleViewValue() { }
        public AngleViewValue(double Angle, string Text)
        {
            this.Angle = Angle;
            this.Text = Text;
        }
    }
}

// Stand-in for MathCore.Vectors.Vector2D (MathCore package): a plain two-component vector with
// the members this program calls (ctor, X, Y, NaN).
namespace MathCore.Vectors
{
    /// <summary>Двумерный вектор (для географических точек: X - долгота, Y - широта)</summary>
    public readonly struct Vector2D
    {
        /// <summary>Вектор с неопределёнными компонентами</summary>
        public static readonly Vector2D NaN = new Vector2D(double.NaN, double.NaN);

        public double X { get; }

        public double Y { get; }

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}

namespace Dalrino.Core;

/// <summary>A point (or a vector) in the global frame, in metres: X along the building, Y across, Z up.</summary>
public readonly record struct Point(double X, double Y, double Z)
{
    /// <summary>t = 0 gives this point, t = 1 the other one.</summary>
    public Point Interpolate(Point other, double t)
        => new(X + (other.X - X) * t, Y + (other.Y - Y) * t, Z + (other.Z - Z) * t);

    public double DistanceTo(Point other) => (other - this).Length;
    public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
    public Point Normalize() { double l = Length; return new(X / l, Y / l, Z / l); }
    public Point Cross(Point o) => new(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);

    public static Point operator +(Point a, Point b) => new(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Point operator -(Point a, Point b) => new(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Point operator *(double k, Point a) => new(k * a.X, k * a.Y, k * a.Z);
}

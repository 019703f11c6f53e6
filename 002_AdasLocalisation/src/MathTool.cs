namespace Utility.Math
{
    /// <summary>
    /// Plane geometry for matching and aiming. Angles are in degrees, measured like the INS
    /// heading: 0 along +y (north), clockwise, so +x (east) is 90.
    /// </summary>
    public static class MathTool
    {
        public static double CalcDistance(double dx, double dy)
        {
            return System.Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Bearing from (x1, y1) to (x2, y2), in [0, 360).
        /// </summary>
        public static double CallAngel(double x1, double y1, double x2, double y2)
        {
            double angle = System.Math.Atan2(x2 - x1, y2 - y1) * 180.0 / System.Math.PI;
            if (angle < 0)
                angle += 360;
            return angle;
        }

        /// <summary>
        /// a - b folded into [-180, 180).
        /// </summary>
        public static double DeltaAngel(double a, double b)
        {
            double delta = (a - b) % 360;
            if (delta < -180)
                delta += 360;
            if (delta >= 180)
                delta -= 360;
            return delta;
        }
    }
}

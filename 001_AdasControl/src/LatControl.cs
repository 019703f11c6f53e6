/*
 * Holds the lateral outputs that AimControl computes and Control reads.
 */
namespace Adas.Control
{
    public abstract class LatControl
    {
        public double SteerAngle;
        public double WheelAngle;

        protected LatControl()
        {
        }
    }
}

/*
 * Holds target speed and pedal outputs; accelLimit caps accelerator output at 100.
 */
namespace Adas.Control
{
    public abstract class LonControl
    {
        public double targetSpeed;
        public double accelValue;
        public double brakeValue;
        public double accelLimit = 100.0;

        protected LonControl()
        {
        }
    }
}

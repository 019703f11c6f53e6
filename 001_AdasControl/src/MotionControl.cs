/*
 * Turns speed error into accelerator and brake values: at target 3 and speed 5, accelerator clamps
 * to 0 and brake is -10, never positive.
 */
namespace Adas.Control
{
    public class MotionControl : LonControl
    {
        public void CalcOutput(double currentSpeed)
        {
            double pGain = 60;
            double dGain = 5;
            accelValue = (targetSpeed - currentSpeed) * pGain;

            if (accelValue > accelLimit) accelValue = accelLimit;
            if (accelValue < 0) accelValue = 0;

            brakeValue = (targetSpeed - currentSpeed) * dGain;
            if (brakeValue > 0) brakeValue = 0;
        }
    }
}

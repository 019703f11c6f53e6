/*
 * Computes the steering command by aiming from the matched current location at an aim point
 * supplied by PathMatcher. It clamps the resulting angle and raises warning or error flags, which
 * Control reads to decide the target speed. Each CalcSteer call also drives PathMatcher's speed
 * limit at a reduced rate, and in reverse it also refreshes the aim point.
 */
using Adas.Localisation;
using Utility.Math;

namespace Adas.Control
{
    public class AimControl : LatControl
    {
        public obu_lcm.ins_info insInfo;
        public PathMatcher mapMatcher;
        public int FrequencyReductionCount = 0;
        public int FrequencyReductionStep = 10;

        public double MaxWheelAngle = 30;
        public double SafityAngle = 80;
        public bool CheckMatch = false;
        public bool OnWaring = false;
        public bool OnError = false;


        public AimControl()
        {
        }

        /// <summary>
        /// tRate converts wheel angle to steering angle; a wheel angle of 10 with the default 15
        /// gives a steering angle of 150.
        /// </summary>
        public void CalcSteer(double tRate=15.0)
        {
            // calc Steer angle
            if (mapMatcher.Available)
            {
                WheelAngle = CalcWheelAngle(mapMatcher.currentLocation, mapMatcher.aimLocation);
                SteerAngle = WheelAngle * tRate;

                if (mapMatcher.bForward == true)
                {
                    // calc limit Speed
                    FrequencyReductionCount++;
                    // Forward driving recalculates the speed limit on every fifth call,
                    // independent of FrequencyReductionStep.
                    if (FrequencyReductionCount >= 5)
                    {
                        FrequencyReductionCount = FrequencyReductionCount % 5;
                        mapMatcher.CalcSpeedLimit(WheelAngle);
                    }
                }
                else
                {
                    // calc limit Speed
                    FrequencyReductionCount++;
                    // Reverse refreshes the aim every FrequencyReductionStep calls and derives the
                    // speed limit from the angle between t1Location and t2Location instead.
                    if (FrequencyReductionCount >= FrequencyReductionStep)
                    {
                        mapMatcher.FreshAim();
                        FrequencyReductionCount = FrequencyReductionCount % FrequencyReductionStep;
                        // This second CalcWheelAngle call rewrites OnError and OnWaring, so in
                        // reverse the flags Control sees come from the t1-t2 angle.
                        mapMatcher.CalcSpeedLimit(CalcWheelAngle(mapMatcher.t1Location, mapMatcher.t2Location));
                    }
                }
            }
            else
            {
                // Without a usable match the output is neutral steering and an error, which the
                // caller turns into a zero target speed.
                WheelAngle = 0;
                SteerAngle = 0;
                OnError = true;
            }
        }

        private double CalcWheelAngle(Location vehi, Location tar)
        {
            double wheelAngle = 0;
            // Forward results are negated, so the returned sign is flipped relative to the raw
            // heading difference.
            double dt = mapMatcher.bForward ? -1 : 1;

            wheelAngle = MathTool.CallAngel(vehi.x, vehi.y, tar.x, tar.y);
            wheelAngle = MathTool.DeltaAngel(wheelAngle, vehi.yaw);

            if (mapMatcher.Aimable == true)
            {
                // Flags are cleared at the start of each aimable calculation, so they describe
                // only this call.
                OnError = false;
                OnWaring = false;
                if (CheckMatch == true)
                {
                    if (wheelAngle > SafityAngle)
                    {
                        wheelAngle = 0;
                        OnError = true;
                    }
                    if (wheelAngle < -SafityAngle)
                    {
                        wheelAngle = 0;
                        OnError = true;
                    }
                }
                // Clamping runs after the safety check: a raw 40 with MaxWheelAngle 30 becomes 30
                // with a warning, then -30 when driving forward.
                if (wheelAngle > MaxWheelAngle)
                {
                    wheelAngle = MaxWheelAngle;
                    OnWaring = true;
                }
                if (wheelAngle < -MaxWheelAngle)
                {
                    wheelAngle = -MaxWheelAngle;
                    OnWaring = true;
                }
            }
            else
            {
                wheelAngle = 0;
                OnError = true;
            }

            return wheelAngle * dt;
        }
    }
}

/*
 * End-to-end tests that run a Control and a Vehicle on a private bus index, 11 or 12. This keeps
 * them apart from other tests and from a running system. A pose is fed through the vehicle's
 * outgoing INS message, and the commands the vehicle receives are read back. Nothing answers at
 * once, so every check waits with WaitFor. Each test closes its transfers and stops Control in
 * finally, so the bus ports are freed even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Adas.Control;
using Adas.Localisation;
using Adas.Map;
using Adas.Vehicle;
using LCM;
using obu_lcm;
using Xunit;

namespace AdasTests
{
    /// <summary>
    /// Tests that use the working folder run one at a time.
    /// </summary>
    [CollectionDefinition("working folder", DisableParallelization = true)]
    public class WorkingFolder
    {
    }

    /// <summary>
    /// The current directory is process-wide, and both these tests and the map tests change it.
    /// Sharing this non-parallel collection stops one test from reading another's folder.
    /// </summary>
    [Collection("working folder")]
    public class ControlTests
    {
        /// <summary>
        /// Polls the condition every 20 ms. It returns true as soon as the condition holds, or
        /// false once more than the given time has passed. A condition that is already true returns
        /// at once without sleeping.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// An open route of count points, 1 m apart, going north (+y) from the origin.
        /// </summary>
        internal static mt_info_report Route(int count, byte gear)
        {
            // Point i sits at y = i with speed 20 and the given gear. For example, Route(60, 3)
            // runs from y = 0 to y = 59.
            mt_info_report report = new mt_info_report() { num_of_points = count, driving_mode = 3 };
            report.points = new nav_points[count];
            for (int i = 0; i < count; i++)
                report.points[i] = new nav_points() { p_y = i, p_v = 20, p_g = gear };
            return report;
        }

        [Fact]
        public void DrivesTheRecordedLoop()
        {
            // ReadFile loads map_trajectory.txt from the current directory, so the test output
            // folder must hold a recorded map.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            BaseMap map = new BaseMap();
            map.ReadFile();
            // Starting the car on a recorded point, the eleventh, puts it on the path with the
            // path's own heading.
            ins_info pose = map.listPath[10];

            Control control = new Control(11);
            Vehicle vehicle = new Vehicle(11);
            // This endpoint only listens to Control's reports; its 1000 ms send period is never
            // used because StartSend is not called.
            LcmTransfer<control_info_report> info = new LcmTransfer<control_info_report>(control_info_report.LCM_FINGERPRINT, "control_info_report", 11, 1000);
            // cmd is captured once. The waits see new values only because receiving decodes into
            // this same object, as LcmTransfer does.
            control_cmd cmd = vehicle.cmdTransfer.data;
            try
            {
                // The send timer publishes whatever data refers to at each tick. Changing pose
                // afterwards therefore changes what is sent, without assigning it again.
                vehicle.insTransfer.data = pose;
                vehicle.Start();
                info.StartRecieve();
                control.Start();

                Assert.True(WaitFor(() => cmd.gear_level == 3 && cmd.accel_value > 0));
                Assert.Equal(0, cmd.brake_value);
                // The loop turns right, so does the car on it.
                Assert.True(cmd.steer_angle < 0);
                // Exact equality works because the latitude is passed on unchanged from the pose
                // to Control's report.
                Assert.True(WaitFor(() => info.data.lat == pose.lat && info.data.steer_angle < 0));

                // Turning the car 40 degrees clockwise puts the path on its left, so the steering
                // is expected to turn positive.
                pose.heading += 40;
                Assert.True(WaitFor(() => cmd.steer_angle > 0));
            }
            finally
            {
                info.Close();
                vehicle.Close();
                control.Stop();
            }
        }

        [Fact]
        public void FollowsAPlannedRoute()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            CoordTool coord = new CoordTool();
            Control control = new Control(12);
            Vehicle vehicle = new Vehicle(12);
            // The planner publishes the route every 100 ms, so a later assignment to planner.data
            // reaches Control on the next tick.
            LcmTransfer<mt_info_report> planner = new LcmTransfer<mt_info_report>(mt_info_report.LCM_FINGERPRINT, "mt_info_report", 12, 100);
            control_cmd cmd = vehicle.cmdTransfer.data;
            try
            {
                planner.data = Route(60, 3);
                // y = 59 is the last point of a 60-point route, and CalcLat and CalcLon turn plane
                // metres into latitude and longitude.
                vehicle.insTransfer.data = new ins_info() { lat = coord.CalcLat(59), lon = coord.CalcLon(0), longitudinal_speed = 5 };
                planner.StartSend();
                vehicle.Start();
                control.Start();

                // At the route's end the aim is clamped: the car brakes to 0.
                Assert.True(WaitFor(() => cmd.steer_driving_mode == 3 && cmd.gear_level == 3 && cmd.brake_value < 0));
                Assert.Equal(0, cmd.accel_value);
                Assert.False(control.mapMatcher.Aimable);
                // With nothing left to aim at, the target speed is 0, which is why the accelerator
                // is 0 and the brake is negative.
                Assert.Equal(0, control.motionControl.targetSpeed);

                // Reverse: the aim lies behind the matched point.
                planner.data = Route(60, 1);
                vehicle.insTransfer.data = new ins_info() { lat = coord.CalcLat(40), lon = coord.CalcLon(0) };
                Assert.True(WaitFor(() => cmd.gear_level == 1));
                // The car is matched at y = 40 and aims at y = 10, 30 points back along the route.
                Assert.Equal(10, control.mapMatcher.aimLocation.y, 6);
                Assert.Equal(40, control.mapMatcher.matchLocation.y, 6);
            }
            finally
            {
                planner.Close();
                vehicle.Close();
                control.Stop();
            }
        }
    }
}

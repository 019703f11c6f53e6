/*
 * Unit tests for the rules behind the control loop, with no bus involved. PathPoints and
 * PathMatcher are checked for where matching may search and where the aim point falls. This covers
 * wrapping on a loop built from ins_info points, clamping on an mt_info_report route, and the
 * speed limit. AimControl is checked for steering clamps and error flags, and MotionControl for
 * accelerator and brake outputs. Each test drives these objects directly in the order the loop
 * calls them.
 */
using System.Collections.Generic;
using Adas.Control;
using Adas.Localisation;
using obu_lcm;
using Xunit;

namespace AdasTests
{
    public class PathRuleTests
    {
        /// <summary>
        /// Loads the route and matches a pose at x = 0 and the given y, so that each test can start
        /// from a known matched point.
        /// </summary>
        private static PathMatcher Matched(mt_info_report route, double y)
        {
            PathMatcher matcher = new PathMatcher();
            matcher.PathFresh(route);
            matcher.FreshMatch(new Location() { y = y });
            return matcher;
        }

        [Fact]
        public void SearchWindowReachesTheLastPointAndNoFarther()
        {
            PathPoints path = new PathPoints();
            for (int i = 0; i < 1000; i++)
                path.point.Add(new nav_points() { p_x = i });
            // Two short steps carry the index from its start to the final point, 999, before the
            // far jump is tried.
            path.CalcMatch(998, 0);
            path.CalcMatch(999, 0);
            Assert.Equal(999, path.index);
            // From 999 the window wraps over 0..98 and 899..999, so a jump to 700 stops at 899.
            path.CalcMatch(700, 0);
            Assert.Equal(899, path.index);

            PathPoints shortPath = new PathPoints();
            for (int i = 0; i < 200; i++)
                shortPath.point.Add(new nav_points() { p_x = i });
            // On a 200-point path, the test expects one call to reach point 150 directly.
            shortPath.CalcMatch(150, 0);
            Assert.Equal(150, shortPath.index);
        }

        [Fact]
        public void AimWrapsOnALoopAndClampsOnARoute()
        {
            CoordTool coord = new CoordTool();
            List<ins_info> loopPoints = new List<ins_info>();
            // Fifty points 1 m apart going north are given as a list of ins_info, which PathFresh
            // treats as a closed loop.
            for (int i = 0; i < 50; i++)
                loopPoints.Add(new ins_info() { lat = coord.CalcLat(i), lon = coord.CalcLon(0) });
            PathMatcher loop = new PathMatcher();
            loop.PathFresh(loopPoints);
            loop.FreshMatch(new Location() { y = 48 });
            Assert.Equal(48, loop.GetIndex());
            // From 48, the aim wraps past the end: 49, 0, 1, 2 and 3 is five points ahead, and the
            // aim still counts as usable.
            Assert.Equal(3, loop.GetAimIndex());
            Assert.True(loop.Aimable);
            // On a 12-point loop the points 3 and 4 steps ahead pass the end more than once.
            PathMatcher shortLoop = new PathMatcher();
            shortLoop.PathFresh(loopPoints.GetRange(0, 12));
            shortLoop.FreshMatch(new Location() { y = 10 });
            shortLoop.FreshAim();
            Assert.Equal(6, shortLoop.t2Location.y, 6);

            PathMatcher route = Matched(ControlTests.Route(50, 3), 10);
            Assert.Equal(35, route.GetAimIndex());
            Assert.True(route.Aimable);
            route.FreshMatch(new Location() { y = 40 });
            // From 40 the look-ahead would pass the route's end, so the aim is clamped to the last
            // index, 49, and Aimable turns false.
            Assert.Equal(49, route.GetAimIndex());
            Assert.False(route.Aimable);
        }

        [Fact]
        public void SpeedLimitFollowsGearAndCapsTheTarget()
        {
            PathMatcher forward = Matched(ControlTests.Route(50, 3), 10);
            forward.CalcSpeedLimit(0);
            // The match is refreshed after each limit change because the test expects SpeedTarget
            // to be worked out on matching. With no limit it is the route's 20, and after the
            // limit falls to 10 it is capped at 10.
            forward.FreshMatch(new Location() { y = 10 });
            Assert.Equal(20, forward.SpeedTarget);
            forward.CalcSpeedLimit(30);
            Assert.Equal(10, forward.SpeedLimit);
            forward.FreshMatch(new Location() { y = 10 });
            Assert.Equal(10, forward.SpeedTarget);

            PathMatcher reverse = Matched(ControlTests.Route(50, 1), 10);
            // Gear 1 on the route points makes the matcher drive backwards, and the reverse limits
            // differ from the forward ones: 20 at 0 and 5 at 30, against 10 forward.
            Assert.False(reverse.bForward);
            reverse.CalcSpeedLimit(0);
            Assert.Equal(20, reverse.SpeedLimit);
            reverse.CalcSpeedLimit(30);
            Assert.Equal(5, reverse.SpeedLimit);

            PathMatcher atEnd = Matched(ControlTests.Route(50, 3), 40);
            atEnd.CalcSpeedLimit(0);
            // At the route's end, where the aim is clamped, the limit is 0.
            Assert.Equal(0, atEnd.SpeedLimit);
        }
    }

    public class ControlRuleTests
    {
        [Fact]
        public void SteerIsClampedAndABadMatchIsAnError()
        {
            PathMatcher matcher = new PathMatcher();
            matcher.PathFresh(ControlTests.Route(50, 3));
            AimControl aim = new AimControl() { mapMatcher = matcher };

            // Yaw 60 swings the car far off the route heading. The wheel angle is clamped to 30,
            // the steering-wheel angle is 15 times that, 450, and only a warning is raised.
            matcher.FreshMatch(new Location() { y = 10, yaw = 60 });
            aim.CalcSteer();
            Assert.Equal(30, aim.WheelAngle);
            Assert.Equal(450, aim.SteerAngle);
            Assert.True(aim.OnWaring);

            // The opposite swing clamps to -30, and the test expects no error from it.
            matcher.FreshMatch(new Location() { y = 10, yaw = -60 });
            aim.CalcSteer();
            Assert.Equal(-30, aim.WheelAngle);
            Assert.False(aim.OnError);

            // An empty route leaves no usable match: neutral steering and an error (zero speed).
            matcher.PathFresh(ControlTests.Route(0, 3));
            matcher.FreshMatch(new Location() { y = 10 });
            aim.CalcSteer();
            Assert.Equal(0, aim.SteerAngle);
            Assert.True(aim.OnError);

            matcher.PathFresh(ControlTests.Route(50, 3));
            // With CheckMatch on, a heading 100 degrees off the route counts as a bad match. The
            // wheel is centred and an error is raised.
            aim.CheckMatch = true;
            matcher.FreshMatch(new Location() { y = 10, yaw = 100 });
            aim.CalcSteer();
            Assert.Equal(0, aim.WheelAngle);
            Assert.True(aim.OnError);
        }

        [Fact]
        public void AccelIsCappedAndBrakeOnlySlows()
        {
            MotionControl motion = new MotionControl() { targetSpeed = 5 };
            // Going 3 toward a target of 5 gives full accelerator, 100, and no brake. Setting
            // accelLimit to 50 caps it at 50.
            motion.CalcOutput(3);
            Assert.Equal(100, motion.accelValue);
            Assert.Equal(0, motion.brakeValue);
            motion.accelLimit = 50;
            motion.CalcOutput(3);
            Assert.Equal(50, motion.accelValue);

            motion.targetSpeed = 3;
            // Above the target, the accelerator drops to 0 and braking is a negative value, -10
            // here.
            motion.CalcOutput(5);
            Assert.Equal(0, motion.accelValue);
            Assert.Equal(-10, motion.brakeValue);
        }
    }
}

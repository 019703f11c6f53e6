/*
 * Checks that each generated LCM message type decodes exactly what it encoded. Messages are
 * written through an LCMDataOutputStream, whose bytes begin with the type's fingerprint, and read
 * back through the type's byte-array constructor. A second test feeds one type's bytes to another
 * type and expects an IOException.
 */
using System.IO;
using LCM.LCM;
using obu_lcm;
using Xunit;

namespace AdasTests
{
    public class MessageTests
    {
        /// <summary>
        /// No channel name is written here, only the message as Encode produces it, which is the
        /// form the byte-array constructors accept.
        /// </summary>
        private static byte[] Encode(LCMEncodable msg)
        {
            LCMDataOutputStream outs = new LCMDataOutputStream();
            msg.Encode(outs);
            return outs.ToArray();
        }

        [Fact]
        public void EachTypeDecodesWhatItEncodes()
        {
            control_cmd cmd = new control_cmd() { steer_angle = -12.5, accel_value = 33, brake_value = -4, steer_driving_mode = 3, gear_level = 1 };
            control_cmd cmdBack = new control_cmd(Encode(cmd));
            // The values are boxed into object arrays, so each one must match in type as well:
            // byte fields are expected as (byte), and doubles as 33.0 rather than 33.
            Assert.Equal(new object[] { -12.5, 33.0, -4.0, (byte)3, (byte)1 },
                new object[] { cmdBack.steer_angle, cmdBack.accel_value, cmdBack.brake_value, cmdBack.steer_driving_mode, cmdBack.gear_level });

            // num_of_points matches the two points given, and the test expects the decoded array
            // to hold exactly that many.
            mt_info_report report = new mt_info_report() { num_of_points = 2, driving_mode = 3, car_action = 7 };
            report.points = new nav_points[] { new nav_points() { p_x = 1.5, p_y = -2, p_v = 20, p_g = 3 }, new nav_points() { p_x = 4, p_h = 90, p_g = 1 } };
            mt_info_report reportBack = new mt_info_report(Encode(report));
            Assert.Equal(2, reportBack.points.Length);
            Assert.Equal(new object[] { 3, 7, 1.5, -2.0, 20.0, (byte)3, 4.0, 90.0, (byte)1 },
                new object[] { reportBack.driving_mode, reportBack.car_action, reportBack.points[0].p_x, reportBack.points[0].p_y,
                    reportBack.points[0].p_v, reportBack.points[0].p_g, reportBack.points[1].p_x, reportBack.points[1].p_h, reportBack.points[1].p_g });

            vehicle_info vehi = new vehicle_info() { vehicle_speed = 12.25, steer_angle = 30, gear_level = 3, rr_door_status = 1 };
            // Setting only element 7 of the reserved array checks that array contents past the
            // start survive the round trip.
            vehi.reserved_double[7] = 9.5;
            vehicle_info vehiBack = new vehicle_info(Encode(vehi));
            Assert.Equal(new object[] { 12.25, 30.0, (byte)3, (byte)1, 9.5 },
                new object[] { vehiBack.vehicle_speed, vehiBack.steer_angle, vehiBack.gear_level, vehiBack.rr_door_status, vehiBack.reserved_double[7] });
        }

        [Fact]
        public void AnotherTypesBytesAreRefused()
        {
            byte[] cmdBytes = Encode(new control_cmd());
            // A default control_cmd's bytes are refused by the vehicle_info and mt_info_report
            // constructors, and an ins_info's bytes by control_cmd.
            Assert.Throws<IOException>(() => new vehicle_info(cmdBytes));
            Assert.Throws<IOException>(() => new mt_info_report(cmdBytes));
            Assert.Throws<IOException>(() => new control_cmd(Encode(new ins_info())));
        }
    }
}

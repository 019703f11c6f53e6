/*
 * Checks the vehicle's bus behaviour on a private bus index, 13. Three test endpoints stand in for
 * the rest of the system: one publishes commands every 20 ms and two listen for the vehicle's pose
 * and state. Once all three values have been seen, the vehicle is closed. Its counters must then
 * freeze, showing that it has stopped sending and receiving.
 */
using System.Threading;
using Adas.Vehicle;
using LCM;
using obu_lcm;
using Xunit;

namespace AdasTests
{
    public class VehicleTests
    {
        [Fact]
        public void VehicleTalksOnItsBusUntilClosed()
        {
            Vehicle vehicle = new Vehicle(13);
            LcmTransfer<control_cmd> control = new LcmTransfer<control_cmd>(control_cmd.LCM_FINGERPRINT, "control_cmd", 13, 20);
            // These two only listen. Their 1000 ms send period is never started.
            LcmTransfer<ins_info> pose = new LcmTransfer<ins_info>(ins_info.LCM_FINGERPRINT, "ins_info", 13, 1000);
            LcmTransfer<vehicle_info> state = new LcmTransfer<vehicle_info>(vehicle_info.LCM_FINGERPRINT, "vehicle_info", 13, 1000);
            try
            {
                control.data.steer_angle = 12.5;
                vehicle.insTransfer.data.lat = 30.5;
                vehicle.vehiTransfer.data.vehicle_speed = 7;
                pose.StartRecieve();
                state.StartRecieve();
                control.StartSend();
                vehicle.Start();

                Assert.True(ControlTests.WaitFor(() => vehicle.cmdTransfer.data.steer_angle == 12.5
                    && pose.data.lat == 30.5 && state.data.vehicle_speed == 7));

                vehicle.Close();
                // The short pause lets datagrams already on their way be counted before the
                // snapshot is taken.
                Thread.Sleep(100);
                int poses = pose.recvCount, states = state.recvCount, commands = vehicle.cmdTransfer.recvCount;
                Thread.Sleep(500);
                // The command sender keeps publishing every 20 ms. Counters unchanged after 500 ms
                // mean the closed vehicle neither sends nor receives any more.
                Assert.Equal(new[] { poses, states, commands }, new[] { pose.recvCount, state.recvCount, vehicle.cmdTransfer.recvCount });
            }
            finally
            {
                control.Close();
                pose.Close();
                state.Close();
            }
        }
    }
}

/*
 * Pretends to be the vehicle on bus 1 so the control program can be tried by hand. It parses three
 * invariant-culture numbers into the vehicle's outgoing pose and starts the vehicle. For two
 * seconds it polls the command receive counter every millisecond and prints the latest command
 * whenever the counter moves. It then closes the vehicle. The exit code is 2 for bad arguments, 1
 * if no command came and 0 otherwise.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Adas.Vehicle;
using obu_lcm;

namespace VehicleExample
{
    /// <summary>
    /// Plays the car on bus 1: sends the pose given as LAT LON HEADING and prints each control_cmd
    /// that arrives for about two seconds.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            double lat = 0, lon = 0, heading = 0;
            // Parsing with the invariant culture makes "30.5" read the same under any system
            // locale.
            if (args.Length < 3 || !double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon) || !double.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out heading))
            {
                Console.Error.WriteLine("usage: VehicleExample LAT LON HEADING   (heading in degrees from north, clockwise)");
                return 2;
            }

            Vehicle vehicle = new Vehicle(1);
            // The pose fields are written into the vehicle's outgoing INS message before Start, so
            // they are in place when the vehicle begins talking.
            vehicle.insTransfer.data.lat = lat;
            vehicle.insTransfer.data.lon = lon;
            vehicle.insTransfer.data.heading = heading;
            vehicle.Start();

            int seen = 0;
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 2000)
            {
                // Comparing the counter with the last value seen, rather than a flag, needs no
                // reset. If several commands arrive between polls, only the newest is printed.
                if (vehicle.cmdTransfer.recvCount != seen)
                {
                    seen = vehicle.cmdTransfer.recvCount;
                    control_cmd cmd = vehicle.cmdTransfer.data;
                    Console.WriteLine("steer_angle {0:0.0}, accel_value {1:0.0}, brake_value {2:0.0}, gear_level {3}, steer_driving_mode {4}",
                        cmd.steer_angle, cmd.accel_value, cmd.brake_value, cmd.gear_level, cmd.steer_driving_mode);
                }
                // The 1 ms sleep keeps the poll from spinning a core for the whole two seconds.
                Thread.Sleep(1);
            }
            // The vehicle is closed before the result is checked, so its bus endpoint is released
            // on both exit paths.
            vehicle.Close();

            if (seen == 0)
            {
                Console.Error.WriteLine("no control_cmd came: is the AdasControl program running?");
                return 1;
            }
            return 0;
        }
    }
}

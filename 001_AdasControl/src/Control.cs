/*
 * Runs the control loop: it wires LCM transfers for INS, vehicle, planning, command and report
 * messages, then on each timer tick passes new planning data to PathMatcher. When a fresh INS
 * message has arrived, it updates the match, computes steering with AimControl and pedals with
 * MotionControl, and copies the results into the outgoing command and report. The transfers' data
 * objects are shared state that each cycle reads and writes in place. Init must run before Start,
 * which the constructor ensures, and Stop halts the timer before closing the transfers.
 */
using System;
using Adas.Localisation;
using LCM;
using obu_lcm;
using Adas.Vehicle;
using System.Threading;
using System.Timers;

namespace Adas.Control
{
    public class Control
    {
        /// <summary>
        /// Created in Start; its ticks call ProcessFunc.
        /// </summary>
        System.Timers.Timer RUtimer;
        protected int timerPeriod;

        /// <summary>
        /// Last INS receive count handled; a cycle whose count matches it does no control work.
        /// </summary>
        protected int runningCount;
        private readonly object cycleLock = new object();

        public VehicleBody vehicle;
        public PathMatcher mapMatcher;

        public AimControl aimControl;
        public MotionControl motionControl;

        public LCM.LcmTransfer<mt_info_report> planningTransfer;

        public LCM.LcmTransfer<ins_info> insTransfer;
        public LCM.LcmTransfer<control_cmd> cmdTransfer;
        public LCM.LcmTransfer<control_info_report> infoTransfer;
        public LCM.LcmTransfer<vehicle_info> vehiTransfer;

        protected int LcmIndex = 1;

        /// <summary>
        /// millisecond becomes the timer period; Init runs here, so all transfers and controllers
        /// exist before Start.
        /// </summary>
        public Control(int index = 1, int millisecond = 20)
        {
            LcmIndex = index;

            timerPeriod = millisecond;
            runningCount = 0;
            Init(index);
        }

        public void Init(int index = 1)
        {
            Console.WriteLine("Welcome ADAS Control..");

            insTransfer = new LcmTransfer<ins_info>(ins_info.LCM_FINGERPRINT, "ins_info", index, 1000);
            infoTransfer = new LcmTransfer<control_info_report>(control_info_report.LCM_FINGERPRINT, "control_info_report", index, 1000);
            cmdTransfer = new LcmTransfer<control_cmd>(control_cmd.LCM_FINGERPRINT, "control_cmd", index,20);

            vehiTransfer = new LcmTransfer<vehicle_info>(vehicle_info.LCM_FINGERPRINT, "vehicle_info", index, 1000);

            /*
             * transfer planning msg, get target path and speed
             */
            planningTransfer = new LcmTransfer<mt_info_report>(mt_info_report.LCM_FINGERPRINT, "mt_info_report", index, 1000);

            // 1 initial Setup
            {
                // 1.1 VehiclePara
                vehicle = new VehicleBody();

                // 1.2 map matcher
                mapMatcher = new PathMatcher();

                // 1.3 Control
                aimControl = new AimControl();
                // AimControl reads the same PathMatcher instance that Control updates, so each
                // match refresh is visible to steering.
                aimControl.mapMatcher = mapMatcher;

                motionControl = new MotionControl();
            }

            // The map is read before any transfer starts receiving or sending.
            mapMatcher.ReadMap();

            insTransfer.StartRecieve();
            vehiTransfer.StartRecieve();

            infoTransfer.StartSend();
            cmdTransfer.StartSend();
            
            planningTransfer.StartRecieve();

            // init mode
            cmdTransfer.data.steer_driving_mode = 1;
            cmdTransfer.data.accel_driving_mode = 1;
            cmdTransfer.data.brake_driving_mode = 1;
        }

        public void CalcOutput()
        {
            // check planning car info
            if (planningTransfer.Recieved == true)
            {
                planningTransfer.ClearRecv();
                mapMatcher.PathFresh(planningTransfer.data);

                // Planning mode 3 hands over only steering; accelerator and brake stay in mode 1
                // either way.
                if (planningTransfer.data.driving_mode == 3)
                {
                    cmdTransfer.data.steer_driving_mode = 3;
                    cmdTransfer.data.accel_driving_mode = 1;
                    cmdTransfer.data.brake_driving_mode = 1;
                }
                else
                {
                    cmdTransfer.data.steer_driving_mode = 1;
                    cmdTransfer.data.accel_driving_mode = 1;
                    cmdTransfer.data.brake_driving_mode = 1;
                }
            }

            // check control planner
            if (insTransfer.recvCount == runningCount)
            { return; }

            // update info
            runningCount = insTransfer.recvCount;

            // Reached only after the INS receive count changed; speed feedback and the match both
            // come from that newest message.
            double motionFeedback = insTransfer.data.longitudinal_speed;
            mapMatcher.FreshMatch(insTransfer.data);

            // 2 Lat control
            {
                // vehicle.ratio is passed as the wheel-to-steering factor, and CalcSteer must run
                // before the speed choice because it sets OnError.
                aimControl.CalcSteer(vehicle.ratio);
            }

            // 3 Lon control
            {
                // An error from steering forces a target speed of 0 regardless of path data.
                if (aimControl.OnError == true)
                {
                    motionControl.targetSpeed = 0;
                }
                else
                {
                    // circleLine selects the speed limit that AimControl keeps updating; otherwise
                    // the planned target speed is used.
                    if (mapMatcher.circleLine == true)
                    {
                        motionControl.targetSpeed = mapMatcher.SpeedLimit;
                    }
                    else
                    {
                        motionControl.targetSpeed = mapMatcher.SpeedTarget;
                    }
                }
                // Feedback is the INS longitudinal speed from this cycle.
                motionControl.CalcOutput(motionFeedback);
            }

            // copy control cmd
            {
                cmdTransfer.data.steer_angle = aimControl.SteerAngle;
                cmdTransfer.data.accel_value = motionControl.accelValue;
                cmdTransfer.data.brake_value = motionControl.brakeValue;
                // currentGear is cast to byte, keeping only its low eight bits.
                cmdTransfer.data.gear_level = (byte)mapMatcher.currentGear;
            }

            // copy control Info
            {
                infoTransfer.data.lat = mapMatcher.currentLocation.lat;
                infoTransfer.data.lon = mapMatcher.currentLocation.lon;
                infoTransfer.data.yaw = mapMatcher.currentLocation.yaw;
                infoTransfer.data.vehicle_speed = motionFeedback;

                // Statuses mirror the modes just commanded rather than any value read back from
                // the vehicle.
                infoTransfer.data.steer_status = cmdTransfer.data.steer_driving_mode;
                infoTransfer.data.accel_status = cmdTransfer.data.accel_driving_mode;
                infoTransfer.data.brake_status = cmdTransfer.data.brake_driving_mode;

                infoTransfer.data.steer_angle = aimControl.SteerAngle;
                infoTransfer.data.accel_value = motionControl.accelValue;
                infoTransfer.data.brake_value = motionControl.brakeValue;

                infoTransfer.data.flashing_status = 0;
                infoTransfer.data.at_status = 3;
                infoTransfer.data.epb_status = 0;
            }

            {
                {
                    Console.ForegroundColor = ConsoleColor.White;
                    // One line per cycle: path length and index padded to five digits, then
                    // position, then each command coloured green when its channel is in mode 3 and
                    // red otherwise.
                    Console.Write("{0},{1},{2},{3}"
                        , mapMatcher.GetLength().ToString("00000")
                        , mapMatcher.GetIndex().ToString("00000")
                        , insTransfer.data.lat.ToString("00.000000")
                        , insTransfer.data.lon.ToString("00.000000"));
                }
                {
					Console.ForegroundColor = ConsoleColor.White;
					Console.Write(",");
                    Console.ForegroundColor = (cmdTransfer.data.steer_driving_mode == 3 ? ConsoleColor.Green : ConsoleColor.Red);
                    Console.Write("{0}", cmdTransfer.data.steer_angle.ToString("000.0"));
                    Console.ForegroundColor = ConsoleColor.White;
					Console.Write(",");
                    Console.ForegroundColor = (cmdTransfer.data.accel_driving_mode == 3 ? ConsoleColor.Green : ConsoleColor.Red);
                    Console.Write("{0}", cmdTransfer.data.accel_value.ToString("00.0"));
                    Console.ForegroundColor = ConsoleColor.White;
					Console.Write(",");
                    Console.ForegroundColor = (cmdTransfer.data.brake_driving_mode == 3 ? ConsoleColor.Green : ConsoleColor.Red);
                    Console.Write("{0}", cmdTransfer.data.brake_value.ToString("00.0"));
                    Console.ForegroundColor = ConsoleColor.White;
                    Console.Write("\n");
                }
            }
        }
#region run
        public void Start()
        {
            try
            {
                // System.Timers.Timer raises Elapsed on thread-pool threads; a tick that comes while
                // a cycle still runs is skipped, so CalcOutput never runs concurrently.
                RUtimer = new System.Timers.Timer(timerPeriod);

                // AutoReset makes the timer fire every timerPeriod ms until Stop.
                RUtimer.Elapsed += new System.Timers.ElapsedEventHandler(ProcessFunc);
                RUtimer.AutoReset = true;
                RUtimer.Enabled = true;
                RUtimer.Start();
                Console.WriteLine("Start work..");
            }
            catch (Exception ex)
            {
                // Any failure creating the timer ends the process with exit code 1.
                Console.Error.WriteLine("Ex: " + ex);
                Environment.Exit(1);
            }
        }
        private void ProcessFunc(object sender, ElapsedEventArgs e)
        {
            if (!Monitor.TryEnter(cycleLock))
                return;
            try
            {
                CalcOutput();
            }
            finally
            {
                // Released in finally so an exception in CalcOutput does not leave every later
                // tick skipped.
                Monitor.Exit(cycleLock);
            }
        }
        public void Stop()
        {
            // The timer is stopped first so no new tick starts a cycle while the transfers close.
            RUtimer.Stop();

            insTransfer.Close();
            infoTransfer.Close();
            cmdTransfer.Close();
            vehiTransfer.Close();
            planningTransfer.Close();
        }
#endregion
#region MapMatch Function
        /// <summary>
        /// Reloads the map into the same PathMatcher that the loop and AimControl use.
        /// </summary>
        public void ReadLocalMap()
        {
            mapMatcher.ReadMap();
        }
#endregion
    }
}

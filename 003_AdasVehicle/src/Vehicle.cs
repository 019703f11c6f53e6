/*
 * Bundles one vehicle's message channels with its body parameters. The constructor creates three
 * typed LcmTransfer channels that share one index. Start makes two of them send and one receive,
 * and Close stops each one before closing it. VehicleBody holds geometry and handling values, and
 * its constructor applies the InitPolo preset, so the field initializers are replaced during
 * construction.
 */
using LCM;
using obu_lcm;

namespace Adas.Vehicle
{
    public class Vehicle
    {
        public LcmTransfer<ins_info> insTransfer;
        public LcmTransfer<vehicle_info> vehiTransfer;
        public LcmTransfer<control_cmd> cmdTransfer;
        public VehicleBody vehicleBody;
        /// <summary>
        /// Each channel gets a fixed name plus the same index, so two Vehicle objects built with
        /// equal index pass identical arguments to their transfers. The last argument differs per
        /// channel (20, 1000, 200) and is passed through unchanged.
        /// </summary>
        public Vehicle(int index)
        {
            this.insTransfer = new LcmTransfer<ins_info>(obu_lcm.ins_info.LCM_FINGERPRINT, "ins_info", index, 20);
            this.cmdTransfer = new LcmTransfer<control_cmd>(obu_lcm.control_cmd.LCM_FINGERPRINT, "control_cmd", index, 1000);
            this.vehiTransfer = new LcmTransfer<vehicle_info>(obu_lcm.vehicle_info.LCM_FINGERPRINT, "vehicle_info", index, 200);
            this.vehicleBody = new VehicleBody();
        }

        public void Start()
        {
            this.insTransfer.StartSend();
            this.vehiTransfer.StartSend();
            this.cmdTransfer.StartRecieve();
        }

        /// <summary>
        /// Each transfer is stopped in the direction Start opened it (send or receive) before Close
        /// is called on it.
        /// </summary>
        public void Close()
        {
            this.insTransfer.StopSend();
            this.insTransfer.Close();
            this.vehiTransfer.StopSend();
            this.vehiTransfer.Close();
            this.cmdTransfer.StopRecieve();
            this.cmdTransfer.Close();
        }

    }
    public class VehicleBody
    {
        public double length = 4.8;
        public double height = 1.7;
        public double width = 1.72;
        public double wheelbase = 2.64;

        public double lf = 1.2;
        public double lr = 1.64;
        double wheelradius = 0.3;

        public double mass = 1577.00;
        public double cf = 0;
        public double cr = 0;
        public double ratio = 15;
        public double steerMax = 450;

        public VehicleBody()
        {
            this.InitPolo();
        }
        /// <summary>
        /// In this preset lf plus lr equals wheelbase: 1.309 + 1.383 = 2.692. Calling another Init
        /// method afterwards overwrites every field this one sets.
        /// </summary>
        public void InitPolo()
        {
            this.length = 4.79;
            this.height = 1.72;
            this.width = 1.646;
            this.wheelbase = 2.692;
            this.lf = 1.309;
            this.lr = 1.383;
            this.wheelradius = 0.3;
            this.mass = 1577.00;
            this.cf = 34293.52;
            this.cr = 40706.48;
            this.ratio = 15;
            this.steerMax = 450;
        }
        public void InitCS55()
        {
            this.length = 4.79;
            this.height = 1.72;
            this.width = 1.647;
            this.wheelbase = 2.82;
            this.lf = 1.20;
            this.lr = 1.64;
            this.wheelradius = 0.3;
            this.mass = 1577.00;
            this.cf = 91943;
            this.cr = 148091;
            this.ratio = 15;
            this.steerMax = 450;
        }
        /// <summary>
        /// Has a larger mass, ratio and steerMax than the other presets. Here lf 1.85 + lr 2.27
        /// again sums to the 4.12 wheelbase.
        /// </summary>
        public void InitJ6P()
        {
            this.length = 5;
            this.height = 3.2;
            this.width = 2.5;
            this.wheelbase = 4.12;
            this.lf = 1.85;
            this.lr = 2.27;
            this.wheelradius = 0.562;
            this.mass = 8990.00;
            this.cf = 34000;
            this.cr = 34000;
            this.ratio = 23.27;
            this.steerMax = 550;
        }
    }
    /// <summary>
    /// The gear positions are declared in the order P, R, N, D, so their underlying values run from
    /// 0 to 3.
    /// </summary>
    public enum GearType { P, R, N, D };
}

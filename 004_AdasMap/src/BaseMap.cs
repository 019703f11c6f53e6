/*
 * Records a trajectory and reads it back. Once StartRecord runs, a timer appends one line every
 * 100 ms, built from the insData and vehiData fields, which other code must keep current. Each
 * line holds 16 space-separated invariant-culture numbers: the 15 ins_info values followed by the
 * steering angle. ReadFile parses such lines from the same file into listPath and listSteer, which
 * stay in step index by index, and SaveFile writes those lists back through Log. The file name is
 * relative to the working directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.IO;
using System.Globalization;

namespace Adas.Map
{
    public class BaseMap
    {
        #region Rec Thread
        /// <summary>
        /// Created only by StartRecord, so StopRecord must not be called before it.
        /// </summary>
        private System.Timers.Timer RUtimer;

        /// <summary>
        /// Read on the timer thread at each tick, so whatever the field holds at that moment is
        /// what gets logged.
        /// </summary>
        public obu_lcm.ins_info insData;
        public obu_lcm.vehicle_info vehiData;

        #endregion
        #region book_open
        /// <summary>
        /// Number of recorded points, or -1 when the two public lists have different lengths.
        /// ReadFile always adds to both together, so they match after it.
        /// </summary>
        public int pointCount
        {
            get
            {
                if (listPath.Count == listSteer.Count)
                {
                    return listPath.Count;
                }
                else
                {
                    return -1;
                }
            }
        }
        public List<obu_lcm.ins_info> listPath;

        public List<double> listSteer;

        public BaseMap()
        {
            listPath = new List<obu_lcm.ins_info>();
            listSteer = new List<double>();
        }

        /// <summary>
        /// Appends to the lists without clearing them, so a second call duplicates every point. A
        /// line is kept only if splitting on single spaces gives exactly 16 columns and every
        /// column parses. Two spaces in a row yield an empty column, and that line is dropped.
        /// </summary>
        public void ReadFile()
        {
            foreach (string line in GetStringArray())
            {
                string[] cols = line.Split(' ');
                if (cols.Length == 16)
                {
                    obu_lcm.ins_info tempIns = new obu_lcm.ins_info();
                    double tempFloat = 0;
                    bool bSuccess = true;
                    // Each step parses only if every earlier one succeeded, so the first bad
                    // column stops parsing and the half-filled tempIns is discarded.
                    bSuccess = bSuccess ? double.TryParse(cols[0], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.lat) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.lon) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[2], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.height) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[3], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.longitudinal_speed) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[4], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.lateral_speed) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[5], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.down_speed) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[6], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.roll) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[7], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.pitch) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[8], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.heading) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[9], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.longitudinal_accelerate) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[10], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.lateral_accelerate) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[11], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.down_accelerate) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[12], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.roll_speed) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[13], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.pitch_speed) : false;
                    bSuccess = bSuccess ? double.TryParse(cols[14], NumberStyles.Float, CultureInfo.InvariantCulture, out tempIns.heading_speed) : false;
                    // The 16th column is the steering angle, which is kept apart from ins_info.
                    bSuccess = bSuccess ? double.TryParse(cols[15], NumberStyles.Float, CultureInfo.InvariantCulture, out tempFloat) : false;
                    if (bSuccess)
                    {
                        listPath.Add(tempIns);
                        listSteer.Add(tempFloat);
                    }
                }
            }

        }

        /// <summary>
        /// Writes nothing when the list lengths differ. Log appends, so lines already in the file
        /// stay, and a file loaded by ReadFile and then saved holds every point twice.
        /// </summary>
        public void SaveFile()
        {
            if (listPath.Count == listSteer.Count)
            {
                for (int i = 0; i < listPath.Count; i++)
                {
                    string value = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15}",
                        listPath[i].lat, listPath[i].lon, listPath[i].height,
                        listPath[i].longitudinal_speed, listPath[i].lateral_speed, listPath[i].down_speed,
                        listPath[i].roll, listPath[i].pitch, listPath[i].heading,
                        listPath[i].longitudinal_accelerate, listPath[i].lateral_accelerate, listPath[i].down_accelerate,
                        listPath[i].roll_speed, listPath[i].pitch_speed, listPath[i].heading_speed,
                        listSteer[i]);
                    Log(value);
                }
            }
        }

        #region Record Thread
        /// <summary>
        /// A failure while creating or starting the timer writes the exception to standard error
        /// and exits the process with code 1.
        /// </summary>
        public void StartRecord()
        {
            try
            {
                // 开启100ms计时线程 用来record
                RUtimer = new System.Timers.Timer(100);
                RUtimer.Elapsed += new ElapsedEventHandler(OnTimedUEvent);
                // AutoReset keeps the event firing every 100 ms until StopRecord. Setting Enabled
                // already starts the timer, and Start does the same.
                RUtimer.AutoReset = true;
                RUtimer.Enabled = true;
                RUtimer.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Ex: " + e);
                Environment.Exit(1);
            }
        }

        public void StopRecord()
        {
            RUtimer.Stop();
        }

        // 100ms
        private void OnTimedUEvent(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so this reads insData and vehiData as they
            // stand at that instant. steer_angle fills the 16th column that ReadFile expects.
            string value = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15}",
                insData.lat, insData.lon, insData.height,
                insData.longitudinal_speed, insData.lateral_speed, insData.down_speed,
                insData.roll, insData.pitch, insData.heading,
                insData.longitudinal_accelerate, insData.lateral_accelerate, insData.down_accelerate,
                insData.roll_speed, insData.pitch_speed, insData.heading_speed,
                vehiData.steer_angle);
            Log(value);
        }

        #endregion
        #endregion

        /// <summary>
        /// Yields lines lazily. The reader opens when enumeration starts and is disposed when the
        /// foreach in ReadFile ends, and a missing file throws from there.
        /// </summary>
        IEnumerable<string> GetStringArray()
        {
            using (StreamReader sr = new StreamReader("map_trajectory.txt"))
            {
                string str = null;
                while ((str = sr.ReadLine()) != null)
                {
                    yield return str;
                }
            }
        }
        /// <summary>
        /// Opens the file in append mode, creating it if absent, and closes it after each line so
        /// every line is flushed before the call returns.
        /// </summary>
        private void Log(string msg)
        {
            StreamWriter streamWriter = new StreamWriter("map_trajectory.txt", true);
            streamWriter.WriteLine(msg);
            streamWriter.Close();
        }
    }
}

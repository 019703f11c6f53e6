/*
 * Reads and writes a report record in the LCM binary format, and makes deep copies of it. The
 * record holds a timestamp, a counted array of nav_points and several integer fields. Encode
 * writes the 64-bit fingerprint and then the fields through _encodeRecursive. The byte-array or
 * stream constructor checks that fingerprint before _decodeRecursive reads the fields back in the
 * same order. Each nested point is written and read through nav_points' recursive methods, with no
 * per-point fingerprint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public sealed class mt_info_report : LCM.LCM.LCMEncodable
    {
        public double gps_time;
        public int num_of_points;
        public int type;
        public double reserved;
        public nav_points[] points;
        public int car_action;
        public int driving_mode;

        public mt_info_report()
        {
        }

        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 616228122422245360UL;

        static mt_info_report()
        {
            LCM_FINGERPRINT = _hashRecursive(new List<string>());
        }

        public static ulong _hashRecursive(List<string> classes)
        {
            if (classes.Contains("obu_lcm.mt_info_report"))
                return 0UL;

            classes.Add("obu_lcm.mt_info_report");
            // Combines this type's base constant with nav_points' hash. The classes list makes a
            // type that is already being hashed contribute 0, so cyclic references end. The ulong
            // sum wraps in C#'s default unchecked context.
            ulong hash = LCM_FINGERPRINT_BASE
                 + obu_lcm.nav_points._hashRecursive(classes)
                ;
            classes.RemoveAt(classes.Count - 1);
            // Rotates left by one bit, carrying the top bit into bit 0: 0x8000000000000001 becomes
            // 0x0000000000000003.
            return (hash << 1) + ((hash >> 63) & 1UL);
        }

        public void Encode(LCMDataOutputStream outs)
        {
            outs.Write((long) LCM_FINGERPRINT);
            _encodeRecursive(outs);
        }

        public void _encodeRecursive(LCMDataOutputStream outs)
        {
            outs.Write(this.gps_time);

            outs.Write(this.num_of_points);

            outs.Write(this.type);

            outs.Write(this.reserved);

            // Writes exactly num_of_points entries, so points must hold at least that many
            // non-null elements. For 2 points the payload is 8+4+4+8 + 2×65 + 4+4 = 162 bytes
            // after the 8-byte fingerprint.
            for (int a = 0; a < this.num_of_points; a++) {
                this.points[a]._encodeRecursive(outs);
            }

            outs.Write(this.car_action);

            outs.Write(this.driving_mode);
        }

        public mt_info_report(byte[] data) : this(new LCMDataInputStream(data))
        {
        }

        public mt_info_report(LCMDataInputStream ins)
        {
            if (ins.ReadInt64() != (long) LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");

            _decodeRecursive(ins);
        }

        public static obu_lcm.mt_info_report _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            obu_lcm.mt_info_report o = new obu_lcm.mt_info_report();
            o._decodeRecursive(ins);
            return o;
        }

        public void _decodeRecursive(LCMDataInputStream ins)
        {
            this.gps_time = ins.ReadDouble();

            this.num_of_points = ins.ReadInt32();

            this.type = ins.ReadInt32();

            this.reserved = ins.ReadDouble();

            // The length comes from the stream, so a negative count throws OverflowException
            // before any point is read.
            this.points = new obu_lcm.nav_points[num_of_points];
            for (int a = 0; a < this.num_of_points; a++) {
                this.points[a] = obu_lcm.nav_points._decodeRecursiveFactory(ins);
            }

            this.car_action = ins.ReadInt32();

            this.driving_mode = ins.ReadInt32();
        }

        public obu_lcm.mt_info_report Copy()
        {
            obu_lcm.mt_info_report outobj = new obu_lcm.mt_info_report();
            outobj.gps_time = this.gps_time;

            outobj.num_of_points = this.num_of_points;

            outobj.type = this.type;

            outobj.reserved = this.reserved;

            outobj.points = new obu_lcm.nav_points[num_of_points];
            // Each point goes through nav_points.Copy, so the copy shares no point objects with
            // the source.
            for (int a = 0; a < this.num_of_points; a++) {
                outobj.points[a] = this.points[a].Copy();
            }

            outobj.car_action = this.car_action;

            outobj.driving_mode = this.driving_mode;

            return outobj;
        }

    }
}

/*
 * Reads and writes one navigation point in the LCM binary format, and makes member-wise copies of
 * it. A point is eight doubles followed by a single byte. Encode prefixes the 64-bit fingerprint
 * and the decoding constructor checks it. _encodeRecursive and _decodeRecursiveFactory handle only
 * the bare fields, which lets mt_info_report embed points in its own message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public class nav_points : LCM.LCM.LCMEncodable
    {
        public double gps_time;
        public double p_x;
        public double p_y;
        public double s;
        public double p_v;
        public double p_a;
        public double p_h;
        public double p_k;
        public byte p_g;

        public nav_points()
        {
        }

        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 5625082154133552297UL;

        static nav_points()
        {
            LCM_FINGERPRINT = _hashRecursive(new List<string>());
        }

        public static ulong _hashRecursive(List<string> classes)
        {
            if (classes.Contains("obu_lcm.nav_points"))
                return 0UL;

            classes.Add("obu_lcm.nav_points");
            // With no nested message types, the hash is just the base constant rotated left by one
            // bit. The push and pop on the classes list keep the same recursion guard that the
            // containing types use.
            ulong hash = LCM_FINGERPRINT_BASE
                ;
            classes.RemoveAt(classes.Count - 1);
            return (hash << 1) + ((hash >> 63) & 1UL);
        }

        public void Encode(LCMDataOutputStream outs)
        {
            outs.Write((long) LCM_FINGERPRINT);
            _encodeRecursive(outs);
        }

        /// <summary>
        /// Each point writes 65 bytes: eight 8-byte doubles, then one byte for p_g.
        /// _decodeRecursive must read them in exactly this order.
        /// </summary>
        public void _encodeRecursive(LCMDataOutputStream outs)
        {
            outs.Write(this.gps_time);

            outs.Write(this.p_x);

            outs.Write(this.p_y);

            outs.Write(this.s);

            outs.Write(this.p_v);

            outs.Write(this.p_a);

            outs.Write(this.p_h);

            outs.Write(this.p_k);

            outs.Write(this.p_g);
        }

        public nav_points(byte[] data) : this(new LCMDataInputStream(data))
        {
        }

        public nav_points(LCMDataInputStream ins)
        {
            // A mismatched fingerprint throws IOException before any field is read, so bytes of
            // another message type are rejected rather than misparsed.
            if (ins.ReadInt64() != (long) LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");

            _decodeRecursive(ins);
        }

        public static obu_lcm.nav_points _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            obu_lcm.nav_points o = new obu_lcm.nav_points();
            o._decodeRecursive(ins);
            return o;
        }

        public void _decodeRecursive(LCMDataInputStream ins)
        {
            this.gps_time = ins.ReadDouble();

            this.p_x = ins.ReadDouble();

            this.p_y = ins.ReadDouble();

            this.s = ins.ReadDouble();

            this.p_v = ins.ReadDouble();

            this.p_a = ins.ReadDouble();

            this.p_h = ins.ReadDouble();

            this.p_k = ins.ReadDouble();

            this.p_g = ins.ReadByte();
        }

        public obu_lcm.nav_points Copy()
        {
            // Every field is a value type, so this member-wise copy is fully independent of the
            // source.
            obu_lcm.nav_points outobj = new obu_lcm.nav_points();
            outobj.gps_time = this.gps_time;

            outobj.p_x = this.p_x;

            outobj.p_y = this.p_y;

            outobj.s = this.s;

            outobj.p_v = this.p_v;

            outobj.p_a = this.p_a;

            outobj.p_h = this.p_h;

            outobj.p_k = this.p_k;

            outobj.p_g = this.p_g;

            return outobj;
        }

    }
}

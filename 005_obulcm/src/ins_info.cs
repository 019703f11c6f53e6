/*
 * Holds a navigation sample of sixteen doubles and three 4-byte integers, and serializes it to and
 * from an LCM stream. The static constructor fixes the fingerprint once. Encode writes the
 * fingerprint ahead of the fields. The stream constructor rejects data whose first 8 bytes differ
 * from the fingerprint, then _decodeRecursive reads the fields in write order. The payload is 140
 * bytes, or 148 with the fingerprint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public class ins_info : LCMEncodable
    {
        public double gps_time;
        public int week;
        public double lat;
        public double lon;
        public double height;
        public double lateral_speed;
        public double longitudinal_speed;
        public double down_speed;
        public double roll;
        public double pitch;
        public double heading;
        public double lateral_accelerate;
        public double longitudinal_accelerate;
        public double down_accelerate;
        public double roll_speed;
        public double pitch_speed;
        public double heading_speed;
        public int flag;
        public int n;
     
        /// <summary>
        /// All fields are value types that start at zero, so a new instance encodes at once, with
        /// the fingerprint followed by 140 zero bytes.
        /// </summary>
        public ins_info()
        {
        }
 
        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 11546906521330601362UL;
 
        static ins_info()
        {
            // The base field's initializer has already run when this body executes, so the hash
            // sees its value.
            LCM_FINGERPRINT = _hashRecursive(new List<String>());
        }
 
        public static ulong _hashRecursive(List<String> classes)
        {
            // A repeated name yields 0 and ends the recursion. Here the name is added and removed
            // around a hash that comes from the base alone.
            if (classes.Contains("obu_lcm.ins_info"))
                return 0L;
 
            classes.Add("obu_lcm.ins_info");
            ulong hash = LCM_FINGERPRINT_BASE
                ;
            classes.RemoveAt(classes.Count - 1);
            // Rotates left by one bit; for example, 0x8000000000000000 becomes 1.
            return (hash<<1) + ((hash>>63)&1);
        }
 
        public void Encode(LCMDataOutputStream outs)
        {
            outs.Write((long) LCM_FINGERPRINT);
            _encodeRecursive(outs);
        }
 
        public void _encodeRecursive(LCMDataOutputStream outs) 
        {
            outs.Write(this.gps_time);
 
            // An int field takes the 4-byte write overload. Changing the field to another
            // width would change the wire layout and break peers.
            outs.Write(this.week);
 
            outs.Write(this.lat);
 
            outs.Write(this.lon);
 
            outs.Write(this.height);
 
            outs.Write(this.lateral_speed);
 
            outs.Write(this.longitudinal_speed);
 
            outs.Write(this.down_speed);
 
            outs.Write(this.roll);
 
            outs.Write(this.pitch);
 
            outs.Write(this.heading);
 
            outs.Write(this.lateral_accelerate);
 
            outs.Write(this.longitudinal_accelerate);
 
            outs.Write(this.down_accelerate);
 
            outs.Write(this.roll_speed);
 
            outs.Write(this.pitch_speed);
 
            outs.Write(this.heading_speed);
 
            // flag and n close the payload at offsets 132 and 136, after heading_speed ends at
            // offset 131.
            outs.Write(this.flag);
 
            outs.Write(this.n);
        }
 
        public ins_info(byte[] data) : this(new LCMDataInputStream(data))
        {
        }
 
        public ins_info(LCMDataInputStream ins)
        {
            // On a mismatch, only the 8 fingerprint bytes have been consumed.
            if ((ulong) ins.ReadInt64() != LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");
 
            _decodeRecursive(ins);
        }
 
        /// <summary>
        /// Reads no fingerprint, so the caller must position the stream at gps_time.
        /// </summary>
        public static ins_info _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            ins_info o = new ins_info();
            o._decodeRecursive(ins);
            return o;
        }
 
        public void _decodeRecursive(LCMDataInputStream ins) 
        {
            this.gps_time = ins.ReadDouble();
 
            // The 4-byte read of week puts lat at payload offset 12, so the doubles that follow
            // sit at 12, 20, 28 and on up to 124.
            this.week = ins.ReadInt32();
 
            this.lat = ins.ReadDouble();
 
            this.lon = ins.ReadDouble();
 
            this.height = ins.ReadDouble();
 
            this.lateral_speed = ins.ReadDouble();
 
            this.longitudinal_speed = ins.ReadDouble();
 
            this.down_speed = ins.ReadDouble();
 
            this.roll = ins.ReadDouble();
 
            this.pitch = ins.ReadDouble();
 
            this.heading = ins.ReadDouble();
 
            this.lateral_accelerate = ins.ReadDouble();
 
            this.longitudinal_accelerate = ins.ReadDouble();
 
            this.down_accelerate = ins.ReadDouble();
 
            this.roll_speed = ins.ReadDouble();
 
            this.pitch_speed = ins.ReadDouble();
 
            this.heading_speed = ins.ReadDouble();
 
            // These two ReadInt32 calls mirror the last two writes. Reading either field as 8
            // bytes would run past the 140-byte payload.
            this.flag = ins.ReadInt32();
 
            this.n = ins.ReadInt32();
        }
 
        public ins_info Copy()
        {
            // Every field is a value type, so this copy is fully independent of the source.
            ins_info outobj = new ins_info();
            outobj.gps_time = this.gps_time;
 
            outobj.week = this.week;
 
            outobj.lat = this.lat;
 
            outobj.lon = this.lon;
 
            outobj.height = this.height;
 
            outobj.lateral_speed = this.lateral_speed;
 
            outobj.longitudinal_speed = this.longitudinal_speed;
 
            outobj.down_speed = this.down_speed;
 
            outobj.roll = this.roll;
 
            outobj.pitch = this.pitch;
 
            outobj.heading = this.heading;
 
            outobj.lateral_accelerate = this.lateral_accelerate;
 
            outobj.longitudinal_accelerate = this.longitudinal_accelerate;
 
            outobj.down_accelerate = this.down_accelerate;
 
            outobj.roll_speed = this.roll_speed;
 
            outobj.pitch_speed = this.pitch_speed;
 
            outobj.heading_speed = this.heading_speed;
 
            outobj.flag = this.flag;
 
            outobj.n = this.n;

            return outobj;
        }
    }
}

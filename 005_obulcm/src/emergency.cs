/*
 * Holds a double, two one-byte fields and another double, and converts them to and from an LCM
 * stream framed by a fingerprint computed once in the static constructor. A message is 26 bytes:
 * the 8-byte fingerprint, then gps_time, emergency_mode, emergency_level and emergency_value,
 * which _decodeRecursive reads back in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public sealed class emergency : LCMEncodable
    {
        public double gps_time;
        public byte emergency_mode;
        public byte emergency_level;
        public double emergency_value;
     
        public emergency()
        {
        }
 
        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 18038729503200228948UL;
 
        static emergency()
        {
            LCM_FINGERPRINT = _hashRecursive(new List<String>());
        }
 
        public static ulong _hashRecursive(List<String> classes)
        {
            if (classes.Contains("obu_lcm.emergency"))
                return 0L;
 
            classes.Add("obu_lcm.emergency");
            ulong hash = LCM_FINGERPRINT_BASE
                ;
            classes.RemoveAt(classes.Count - 1);
            // One-bit left rotation of the base.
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
 
            outs.Write(this.emergency_mode);
 
            outs.Write(this.emergency_level);
 
            // emergency_value starts at payload offset 10, right after the two single bytes, so
            // any reader must use this same unaligned layout.
            outs.Write(this.emergency_value);
        }
 
        public emergency(byte[] data) : this(new LCMDataInputStream(data))
        {
        }
 
        public emergency(LCMDataInputStream ins)
        {
            // A foreign fingerprint throws IOException before any field is read.
            if ((ulong) ins.ReadInt64() != LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");
 
            _decodeRecursive(ins);
        }
 
        /// <summary>
        /// Reads no fingerprint, so the stream must already be positioned at gps_time.
        /// </summary>
        public static emergency _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            emergency o = new emergency();
            o._decodeRecursive(ins);
            return o;
        }
 
        public void _decodeRecursive(LCMDataInputStream ins) 
        {
            this.gps_time = ins.ReadDouble();
 
            this.emergency_mode = ins.ReadByte();
 
            this.emergency_level = ins.ReadByte();
 
            this.emergency_value = ins.ReadDouble();
        }
 
        public emergency Copy()
        {
            // All four fields are value types, so the copy shares nothing with the source.
            emergency outobj = new emergency();
            outobj.gps_time = this.gps_time;
 
            outobj.emergency_mode = this.emergency_mode;
 
            outobj.emergency_level = this.emergency_level;
 
            outobj.emergency_value = this.emergency_value;
 
            return outobj;
        }
    }
}

/*
 * Holds five doubles and seven one-byte fields for steering, accelerator, brake, parking brake and
 * gear, and converts them to and from an LCM stream. Encode writes the fingerprint computed once
 * by the static constructor, then the fields. The stream constructor checks that fingerprint
 * before _decodeRecursive reads the fields in the order they were written. A message is 55 bytes:
 * an 8-byte fingerprint and a 47-byte payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public sealed class control_cmd : LCMEncodable
    {
        public double gps_time;
        public double steer_angle;
        public double steer_speed;
        public byte steer_driving_mode;
        public double accel_value;
        public byte accel_driving_mode;
        public double brake_value;
        public byte brake_driving_mode;
        public byte epb_enable;
        public byte epb_driving_mode;
        public byte gear_level;
        public byte gear_driving_mode;
     
        /// <summary>
        /// Every field is a value type that starts at zero, so a new instance needs no setup before
        /// encoding.
        /// </summary>
        public control_cmd()
        {
        }
 
        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 8389655950210712735UL;
 
        static control_cmd()
        {
            LCM_FINGERPRINT = _hashRecursive(new List<String>());
        }
 
        public static ulong _hashRecursive(List<String> classes)
        {
            // This name guard matters only on a recursive path. With no nested types, the result
            // depends on LCM_FINGERPRINT_BASE alone.
            if (classes.Contains("obu_lcm.control_cmd"))
                return 0L;
 
            classes.Add("obu_lcm.control_cmd");
            ulong hash = LCM_FINGERPRINT_BASE
                ;
            classes.RemoveAt(classes.Count - 1);
            // One-bit left rotation, with the top bit wrapping to bit 0.
            return (hash<<1) + ((hash>>63)&1);
        }
 
        public void Encode(LCMDataOutputStream outs)
        {
            outs.Write((long) LCM_FINGERPRINT);
            _encodeRecursive(outs);
        }
 
        public void _encodeRecursive(LCMDataOutputStream outs) 
        {
            // Doubles and mode bytes are interleaved, which gives these payload offsets:
            // steer_driving_mode at 24, accel_value at 25, accel_driving_mode at 33, brake_value
            // at 34, and the last five bytes at 42 to 46.
            outs.Write(this.gps_time);
 
            outs.Write(this.steer_angle);
 
            outs.Write(this.steer_speed);
 
            outs.Write(this.steer_driving_mode);
 
            outs.Write(this.accel_value);
 
            outs.Write(this.accel_driving_mode);
 
            outs.Write(this.brake_value);
 
            outs.Write(this.brake_driving_mode);
 
            outs.Write(this.epb_enable);
 
            outs.Write(this.epb_driving_mode);
 
            outs.Write(this.gear_level);
 
            outs.Write(this.gear_driving_mode);
        }
 
        public control_cmd(byte[] data) : this(new LCMDataInputStream(data))
        {
        }
 
        public control_cmd(LCMDataInputStream ins)
        {
            // A buffer of another message type fails here with IOException before any field is
            // assigned.
            if ((ulong) ins.ReadInt64() != LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");
 
            _decodeRecursive(ins);
        }
 
        /// <summary>
        /// Skips the fingerprint, so the caller must position the stream at gps_time.
        /// </summary>
        public static control_cmd _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            control_cmd o = new control_cmd();
            o._decodeRecursive(ins);
            return o;
        }
 
        public void _decodeRecursive(LCMDataInputStream ins) 
        {
            this.gps_time = ins.ReadDouble();
 
            this.steer_angle = ins.ReadDouble();
 
            this.steer_speed = ins.ReadDouble();
 
            this.steer_driving_mode = ins.ReadByte();
 
            this.accel_value = ins.ReadDouble();
 
            this.accel_driving_mode = ins.ReadByte();
 
            this.brake_value = ins.ReadDouble();
 
            this.brake_driving_mode = ins.ReadByte();
 
            this.epb_enable = ins.ReadByte();
 
            this.epb_driving_mode = ins.ReadByte();
 
            this.gear_level = ins.ReadByte();
 
            this.gear_driving_mode = ins.ReadByte();
        }
 
        public control_cmd Copy()
        {
            // Because every field is a value type, assigning them one by one gives a fully
            // independent copy.
            control_cmd outobj = new control_cmd();
            outobj.gps_time = this.gps_time;
 
            outobj.steer_angle = this.steer_angle;
 
            outobj.steer_speed = this.steer_speed;
 
            outobj.steer_driving_mode = this.steer_driving_mode;
 
            outobj.accel_value = this.accel_value;
 
            outobj.accel_driving_mode = this.accel_driving_mode;
 
            outobj.brake_value = this.brake_value;
 
            outobj.brake_driving_mode = this.brake_driving_mode;
 
            outobj.epb_enable = this.epb_enable;
 
            outobj.epb_driving_mode = this.epb_driving_mode;
 
            outobj.gear_level = this.gear_level;
 
            outobj.gear_driving_mode = this.gear_driving_mode;
 
            return outobj;
        }
    }
}

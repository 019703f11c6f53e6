/*
 * Holds eight doubles, six one-byte status fields and a counted list of reserved doubles, and
 * serializes them to and from an LCM stream. The one-byte num_of_reserved decides how many
 * reserved values are written, read and copied, so it must not exceed reserved's length before
 * Encode or Copy. Decoding first checks the fingerprint computed by the static constructor. A
 * message takes 79 + 8·n bytes, where n is num_of_reserved, so n = 2 gives 95.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public sealed class control_info_report : LCMEncodable
    {
        public double gps_time;
        public double lat;
        public double lon;
        public double yaw;
        public double vehicle_speed;
        public double steer_angle;
        public byte steer_status;
        public double accel_value;
        public byte accel_status;
        public double brake_value;
        public byte brake_status;
        public byte flashing_status;
        public byte at_status;
        public byte epb_status;
        public byte num_of_reserved;
        public double[] reserved;
     
        /// <summary>
        /// reserved stays null here. That is harmless while num_of_reserved is 0, because the
        /// reserved loops then never run.
        /// </summary>
        public control_info_report()
        {
        }
 
        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 11940192576890458772UL;
 
        static control_info_report()
        {
            LCM_FINGERPRINT = _hashRecursive(new List<String>());
        }
 
        public static ulong _hashRecursive(List<String> classes)
        {
            if (classes.Contains("obu_lcm.control_info_report"))
                return 0L;
 
            classes.Add("obu_lcm.control_info_report");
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
 
            outs.Write(this.lat);
 
            outs.Write(this.lon);
 
            outs.Write(this.yaw);
 
            outs.Write(this.vehicle_speed);
 
            outs.Write(this.steer_angle);
 
            outs.Write(this.steer_status);
 
            outs.Write(this.accel_value);
 
            outs.Write(this.accel_status);
 
            outs.Write(this.brake_value);
 
            outs.Write(this.brake_status);
 
            outs.Write(this.flashing_status);
 
            outs.Write(this.at_status);
 
            outs.Write(this.epb_status);
 
            // The count goes out before the values so a reader can size its array. Because it is a
            // byte, at most 255 values can be sent.
            outs.Write(this.num_of_reserved);
 
            // With num_of_reserved = 3 and a five-element array, only elements 0 to 2 are written.
            for (int a = 0; a < this.num_of_reserved; a++) {
                outs.Write(this.reserved[a]);
            }
        }
 
        public control_info_report(byte[] data) : this(new LCMDataInputStream(data))
        {
        }
 
        public control_info_report(LCMDataInputStream ins)
        {
            // A fingerprint mismatch throws before num_of_reserved is read, so no array is
            // allocated.
            if ((ulong) ins.ReadInt64() != LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");
 
            _decodeRecursive(ins);
        }
 
        public static control_info_report _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            control_info_report o = new control_info_report();
            o._decodeRecursive(ins);
            return o;
        }
 
        public void _decodeRecursive(LCMDataInputStream ins) 
        {
            this.gps_time = ins.ReadDouble();
 
            this.lat = ins.ReadDouble();
 
            this.lon = ins.ReadDouble();
 
            this.yaw = ins.ReadDouble();
 
            this.vehicle_speed = ins.ReadDouble();
 
            this.steer_angle = ins.ReadDouble();
 
            this.steer_status = ins.ReadByte();
 
            this.accel_value = ins.ReadDouble();
 
            this.accel_status = ins.ReadByte();
 
            this.brake_value = ins.ReadDouble();
 
            this.brake_status = ins.ReadByte();
 
            this.flashing_status = ins.ReadByte();
 
            this.at_status = ins.ReadByte();
 
            this.epb_status = ins.ReadByte();
 
            // The count is read before the values so the allocation below can be sized. A count of
            // 0 yields an empty array rather than null.
            this.num_of_reserved = ins.ReadByte();
 
            this.reserved = new double[num_of_reserved];
            for (int a = 0; a < this.num_of_reserved; a++) {
                this.reserved[a] = ins.ReadDouble();
            }
        }
 
        public control_info_report Copy()
        {
            control_info_report outobj = new control_info_report();
            outobj.gps_time = this.gps_time;
 
            outobj.lat = this.lat;
 
            outobj.lon = this.lon;
 
            outobj.yaw = this.yaw;
 
            outobj.vehicle_speed = this.vehicle_speed;
 
            outobj.steer_angle = this.steer_angle;
 
            outobj.steer_status = this.steer_status;
 
            outobj.accel_value = this.accel_value;
 
            outobj.accel_status = this.accel_status;
 
            outobj.brake_value = this.brake_value;
 
            outobj.brake_status = this.brake_status;
 
            outobj.flashing_status = this.flashing_status;
 
            outobj.at_status = this.at_status;
 
            outobj.epb_status = this.epb_status;
 
            outobj.num_of_reserved = this.num_of_reserved;
 
            // The array is sized from num_of_reserved, not from reserved.Length, so the copy
            // carries exactly the counted values. With a count of 0 the copy gets an empty array
            // even when the source's array is null.
            outobj.reserved = new double[num_of_reserved];
            for (int a = 0; a < this.num_of_reserved; a++) {
                outobj.reserved[a] = this.reserved[a];
            }
 
            return outobj;
        }
    }
}

/*
 * Reads and writes a vehicle status record in the LCM binary format, and makes deep copies of it.
 * The record holds eleven doubles, twenty-four single-byte status fields and two fixed
 * eight-element reserved arrays. Encode writes the 64-bit fingerprint and then every field through
 * _encodeRecursive. The byte-array or stream constructor checks that fingerprint before
 * _decodeRecursive reads the fields in the identical order. _decodeRecursiveFactory reads the bare
 * fields, with no fingerprint, for use when the record is nested.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public sealed class vehicle_info : LCM.LCM.LCMEncodable
    {
        public double gps_time;
        public byte chassis_error;
        public double wheel_speed;
        public double eng_rpm;
        public double acc_pedal_pos;
        public double throttle_pos_feedback;
        public double batt_volt_v;
        public double driver_torque;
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
        public byte gear_level;
        public byte speaker_status;
        public byte high_beam_status;
        public byte low_beam_status;
        public byte left_turn_status;
        public byte right_turn_status;
        public byte front_wiper_status;
        public byte rear_wiper_status;
        public byte position_lamp_status;
        public byte front_fog_lamp_status;
        public byte rear_fog_lamp_status;
        public byte brake_lamp_status;
        public byte alarm_lamp_status;
        public byte lf_door_status;
        public byte rf_door_status;
        public byte lr_door_status;
        public byte rr_door_status;
        /// <summary>
        /// The wire length is fixed at 8 and no count is written. Encoding reads indices 0 through
        /// 7, and decoding always allocates exactly 8 elements.
        /// </summary>
        public byte[] reserved_int8;
        public double[] reserved_double;

        /// <summary>
        /// Allocates both reserved arrays so that a freshly built record can be encoded or copied
        /// without null access. Every element starts at zero.
        /// </summary>
        public vehicle_info()
        {
            reserved_int8 = new byte[8];
            reserved_double = new double[8];
        }

        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 5353166534782407851UL;

        /// <summary>
        /// Runs once before the type is first used, so LCM_FINGERPRINT is set before any Encode or
        /// decode compares against it.
        /// </summary>
        static vehicle_info()
        {
            LCM_FINGERPRINT = _hashRecursive(new List<string>());
        }

        public static ulong _hashRecursive(List<string> classes)
        {
            if (classes.Contains("obu_lcm.vehicle_info"))
                return 0UL;

            classes.Add("obu_lcm.vehicle_info");
            // With no nested message types, the hash is the base constant alone, rotated left by
            // one bit on return. It is not derived from the fields listed in this class.
            ulong hash = LCM_FINGERPRINT_BASE
                ;
            classes.RemoveAt(classes.Count - 1);
            return (hash << 1) + ((hash >> 63) & 1UL);
        }

        public void Encode(LCMDataOutputStream outs)
        {
            // The fingerprint goes first, as a signed 64-bit value. The decoding constructor
            // compares it with the same cast.
            outs.Write((long) LCM_FINGERPRINT);
            _encodeRecursive(outs);
        }

        /// <summary>
        /// Field order here defines the wire layout and must match _decodeRecursive and any peer
        /// that exchanges this message. The payload is 184 bytes: 11 doubles at 8 bytes each (88),
        /// 24 status bytes, 8 reserved bytes and 8 reserved doubles (64). With the fingerprint,
        /// Encode emits 192 bytes.
        /// </summary>
        public void _encodeRecursive(LCMDataOutputStream outs)
        {
            outs.Write(this.gps_time);

            outs.Write(this.chassis_error);

            outs.Write(this.wheel_speed);

            outs.Write(this.eng_rpm);

            outs.Write(this.acc_pedal_pos);

            outs.Write(this.throttle_pos_feedback);

            outs.Write(this.batt_volt_v);

            outs.Write(this.driver_torque);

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

            outs.Write(this.gear_level);

            outs.Write(this.speaker_status);

            outs.Write(this.high_beam_status);

            outs.Write(this.low_beam_status);

            outs.Write(this.left_turn_status);

            outs.Write(this.right_turn_status);

            outs.Write(this.front_wiper_status);

            outs.Write(this.rear_wiper_status);

            outs.Write(this.position_lamp_status);

            outs.Write(this.front_fog_lamp_status);

            outs.Write(this.rear_fog_lamp_status);

            outs.Write(this.brake_lamp_status);

            outs.Write(this.alarm_lamp_status);

            outs.Write(this.lf_door_status);

            outs.Write(this.rf_door_status);

            outs.Write(this.lr_door_status);

            outs.Write(this.rr_door_status);

            // Writes exactly 8 entries with no length prefix. If an array has been replaced by one
            // shorter than 8, this throws IndexOutOfRangeException after earlier fields are
            // already written. Elements past index 7 are never written.
            for (int a = 0; a < 8; a++) {
                outs.Write(this.reserved_int8[a]);
            }

            for (int a = 0; a < 8; a++) {
                outs.Write(this.reserved_double[a]);
            }
        }

        public vehicle_info(byte[] data) : this(new LCMDataInputStream(data))
        {
        }

        public vehicle_info(LCMDataInputStream ins)
        {
            // A mismatched fingerprint throws IOException before any field is read, so a message
            // of another type is rejected rather than misparsed.
            if (ins.ReadInt64() != (long) LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");

            _decodeRecursive(ins);
        }

        /// <summary>
        /// For use when this record is embedded inside another message. No fingerprint is read
        /// here, so the caller must already be positioned at the first field.
        /// </summary>
        public static obu_lcm.vehicle_info _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            obu_lcm.vehicle_info o = new obu_lcm.vehicle_info();
            o._decodeRecursive(ins);
            return o;
        }

        /// <summary>
        /// Reads the fields in the exact order _encodeRecursive writes them. If a read throws
        /// partway through, this object is left partly updated.
        /// </summary>
        public void _decodeRecursive(LCMDataInputStream ins)
        {
            this.gps_time = ins.ReadDouble();

            this.chassis_error = ins.ReadByte();

            this.wheel_speed = ins.ReadDouble();

            this.eng_rpm = ins.ReadDouble();

            this.acc_pedal_pos = ins.ReadDouble();

            this.throttle_pos_feedback = ins.ReadDouble();

            this.batt_volt_v = ins.ReadDouble();

            this.driver_torque = ins.ReadDouble();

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

            this.gear_level = ins.ReadByte();

            this.speaker_status = ins.ReadByte();

            this.high_beam_status = ins.ReadByte();

            this.low_beam_status = ins.ReadByte();

            this.left_turn_status = ins.ReadByte();

            this.right_turn_status = ins.ReadByte();

            this.front_wiper_status = ins.ReadByte();

            this.rear_wiper_status = ins.ReadByte();

            this.position_lamp_status = ins.ReadByte();

            this.front_fog_lamp_status = ins.ReadByte();

            this.rear_fog_lamp_status = ins.ReadByte();

            this.brake_lamp_status = ins.ReadByte();

            this.alarm_lamp_status = ins.ReadByte();

            this.lf_door_status = ins.ReadByte();

            this.rf_door_status = ins.ReadByte();

            this.lr_door_status = ins.ReadByte();

            this.rr_door_status = ins.ReadByte();

            // The decoding constructor does not chain to the parameterless one, so these
            // allocations are what make both arrays non-null on that path. Any array held from
            // before decoding is replaced, not written into.
            this.reserved_int8 = new byte[8];
            for (int a = 0; a < 8; a++) {
                this.reserved_int8[a] = ins.ReadByte();
            }

            this.reserved_double = new double[8];
            for (int a = 0; a < 8; a++) {
                this.reserved_double[a] = ins.ReadDouble();
            }
        }

        /// <summary>
        /// Gives an independent copy: the scalars are value types, and both reserved arrays are
        /// freshly allocated and filled element by element. Later edits to either object do not
        /// affect the other.
        /// </summary>
        public obu_lcm.vehicle_info Copy()
        {
            obu_lcm.vehicle_info outobj = new obu_lcm.vehicle_info();
            outobj.gps_time = this.gps_time;

            outobj.chassis_error = this.chassis_error;

            outobj.wheel_speed = this.wheel_speed;

            outobj.eng_rpm = this.eng_rpm;

            outobj.acc_pedal_pos = this.acc_pedal_pos;

            outobj.throttle_pos_feedback = this.throttle_pos_feedback;

            outobj.batt_volt_v = this.batt_volt_v;

            outobj.driver_torque = this.driver_torque;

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

            outobj.gear_level = this.gear_level;

            outobj.speaker_status = this.speaker_status;

            outobj.high_beam_status = this.high_beam_status;

            outobj.low_beam_status = this.low_beam_status;

            outobj.left_turn_status = this.left_turn_status;

            outobj.right_turn_status = this.right_turn_status;

            outobj.front_wiper_status = this.front_wiper_status;

            outobj.rear_wiper_status = this.rear_wiper_status;

            outobj.position_lamp_status = this.position_lamp_status;

            outobj.front_fog_lamp_status = this.front_fog_lamp_status;

            outobj.rear_fog_lamp_status = this.rear_fog_lamp_status;

            outobj.brake_lamp_status = this.brake_lamp_status;

            outobj.alarm_lamp_status = this.alarm_lamp_status;

            outobj.lf_door_status = this.lf_door_status;

            outobj.rf_door_status = this.rf_door_status;

            outobj.lr_door_status = this.lr_door_status;

            outobj.rr_door_status = this.rr_door_status;

            // The source arrays need at least 8 elements. The copy always gets length 8, whatever
            // the source length.
            outobj.reserved_int8 = new byte[8];
            for (int a = 0; a < 8; a++) {
                outobj.reserved_int8[a] = this.reserved_int8[a];
            }

            outobj.reserved_double = new double[8];
            for (int a = 0; a < 8; a++) {
                outobj.reserved_double[a] = this.reserved_double[a];
            }

            return outobj;
        }

    }
}

/*
 * Serializes one double and sixteen one-byte control fields to and from an LCM stream, with the
 * same fields in the same order as bcm_control_cmd but no reserved block. Its fingerprint base
 * differs from bcm_control_cmd's, and the one-bit rotation maps different bases to different
 * fingerprints, so each type's decoding constructor rejects the other's buffers. Encode writes the
 * fingerprint and then the fields. Decoding checks the fingerprint, then reads the fields back in
 * the same order. A message is 32 bytes: an 8-byte fingerprint, an 8-byte double and 16 single
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public sealed class mt_bcm_control_cmd : LCMEncodable
    {
        public double gps_time;
        public byte speaker_control;
        public byte high_beam_ctrl;
        public byte low_beam_ctrl;
        public byte left_turn_ctrl;
        public byte right_turn_ctrl;
        public byte front_wiper_ctrl;
        public byte rear_wiper_ctrl;
        public byte position_lamp_ctrl;
        public byte front_fog_lamp_ctrl;
        public byte rear_fog_lamp_ctrl;
        public byte brake_lamp_ctrl;
        public byte alarm_lamp_ctrl;
        public byte lf_door_ctrl;
        public byte rf_door_ctrl;
        public byte lr_door_ctrl;
        public byte rr_door_ctrl;
     
        /// <summary>
        /// With no array field, a default instance is ready to encode as it stands.
        /// </summary>
        public mt_bcm_control_cmd()
        {
        }
 
        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 5279421885382833911UL;
 
        static mt_bcm_control_cmd()
        {
            // Runs once, before the type's first use, after the base field's initializer, so
            // LCM_FINGERPRINT is set before any Encode or decode reads it.
            LCM_FINGERPRINT = _hashRecursive(new List<String>());
        }
 
        public static ulong _hashRecursive(List<String> classes)
        {
            // The name guard only matters on a recursive path. With no nested types, the hash is
            // the base alone.
            if (classes.Contains("obu_lcm.mt_bcm_control_cmd"))
                return 0L;
 
            classes.Add("obu_lcm.mt_bcm_control_cmd");
            ulong hash = LCM_FINGERPRINT_BASE
                ;
            classes.RemoveAt(classes.Count - 1);
            // Left rotation by one bit; for example, 0xC000000000000000 becomes
            // 0x8000000000000001.
            return (hash<<1) + ((hash>>63)&1);
        }
 
        public void Encode(LCMDataOutputStream outs)
        {
            // Written as a long with all 64 bits kept, even for values above long.MaxValue.
            outs.Write((long) LCM_FINGERPRINT);
            _encodeRecursive(outs);
        }
 
        public void _encodeRecursive(LCMDataOutputStream outs) 
        {
            // The double fills payload offsets 0 to 7, and the sixteen control bytes follow at
            // offsets 8 to 23 in this order.
            outs.Write(this.gps_time);
 
            outs.Write(this.speaker_control);
 
            outs.Write(this.high_beam_ctrl);
 
            outs.Write(this.low_beam_ctrl);
 
            outs.Write(this.left_turn_ctrl);
 
            outs.Write(this.right_turn_ctrl);
 
            outs.Write(this.front_wiper_ctrl);
 
            outs.Write(this.rear_wiper_ctrl);
 
            outs.Write(this.position_lamp_ctrl);
 
            outs.Write(this.front_fog_lamp_ctrl);
 
            outs.Write(this.rear_fog_lamp_ctrl);
 
            outs.Write(this.brake_lamp_ctrl);
 
            outs.Write(this.alarm_lamp_ctrl);
 
            outs.Write(this.lf_door_ctrl);
 
            outs.Write(this.rf_door_ctrl);
 
            outs.Write(this.lr_door_ctrl);
 
            outs.Write(this.rr_door_ctrl);
        }
 
        public mt_bcm_control_cmd(byte[] data) : this(new LCMDataInputStream(data))
        {
        }
 
        public mt_bcm_control_cmd(LCMDataInputStream ins)
        {
            // The fingerprint check rejects any other message type, including bcm_control_cmd,
            // before any field is read.
            if ((ulong) ins.ReadInt64() != LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");
 
            _decodeRecursive(ins);
        }
 
        /// <summary>
        /// Reads no fingerprint, so the stream must already sit at gps_time.
        /// </summary>
        public static mt_bcm_control_cmd _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            mt_bcm_control_cmd o = new mt_bcm_control_cmd();
            o._decodeRecursive(ins);
            return o;
        }
 
        public void _decodeRecursive(LCMDataInputStream ins) 
        {
            // The read order mirrors _encodeRecursive field for field, and any change must be made
            // on both sides together.
            this.gps_time = ins.ReadDouble();
 
            this.speaker_control = ins.ReadByte();
 
            this.high_beam_ctrl = ins.ReadByte();
 
            this.low_beam_ctrl = ins.ReadByte();
 
            this.left_turn_ctrl = ins.ReadByte();
 
            this.right_turn_ctrl = ins.ReadByte();
 
            this.front_wiper_ctrl = ins.ReadByte();
 
            this.rear_wiper_ctrl = ins.ReadByte();
 
            this.position_lamp_ctrl = ins.ReadByte();
 
            this.front_fog_lamp_ctrl = ins.ReadByte();
 
            this.rear_fog_lamp_ctrl = ins.ReadByte();
 
            this.brake_lamp_ctrl = ins.ReadByte();
 
            this.alarm_lamp_ctrl = ins.ReadByte();
 
            this.lf_door_ctrl = ins.ReadByte();
 
            this.rf_door_ctrl = ins.ReadByte();
 
            this.lr_door_ctrl = ins.ReadByte();
 
            this.rr_door_ctrl = ins.ReadByte();
        }
 
        public mt_bcm_control_cmd Copy()
        {
            // Every field is a value type, so assigning them one by one gives a copy with no
            // shared state.
            mt_bcm_control_cmd outobj = new mt_bcm_control_cmd();
            outobj.gps_time = this.gps_time;
 
            outobj.speaker_control = this.speaker_control;
 
            outobj.high_beam_ctrl = this.high_beam_ctrl;
 
            outobj.low_beam_ctrl = this.low_beam_ctrl;
 
            outobj.left_turn_ctrl = this.left_turn_ctrl;
 
            outobj.right_turn_ctrl = this.right_turn_ctrl;
 
            outobj.front_wiper_ctrl = this.front_wiper_ctrl;
 
            outobj.rear_wiper_ctrl = this.rear_wiper_ctrl;
 
            outobj.position_lamp_ctrl = this.position_lamp_ctrl;
 
            outobj.front_fog_lamp_ctrl = this.front_fog_lamp_ctrl;
 
            outobj.rear_fog_lamp_ctrl = this.rear_fog_lamp_ctrl;
 
            outobj.brake_lamp_ctrl = this.brake_lamp_ctrl;
 
            outobj.alarm_lamp_ctrl = this.alarm_lamp_ctrl;
 
            outobj.lf_door_ctrl = this.lf_door_ctrl;
 
            outobj.rf_door_ctrl = this.rf_door_ctrl;
 
            outobj.lr_door_ctrl = this.lr_door_ctrl;
 
            outobj.rr_door_ctrl = this.rr_door_ctrl;
 
            return outobj;
        }
    }
}

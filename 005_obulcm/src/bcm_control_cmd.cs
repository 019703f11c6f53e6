/*
 * Serializes a record of one double, sixteen one-byte control fields and a four-byte reserved
 * block to and from an LCM byte stream. The static constructor fixes the fingerprint once. Encode
 * writes the fingerprint ahead of the fields. The stream constructor reads and checks the
 * fingerprint before _decodeRecursive reads the fields back in the order _encodeRecursive wrote
 * them. A full message is 36 bytes: an 8-byte fingerprint, an 8-byte double and 20 single bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LCM.LCM;

namespace obu_lcm
{
    public sealed class bcm_control_cmd : LCMEncodable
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
        public byte[] reserved;
     
        public bcm_control_cmd()
        {
            // The default instance gets its four-element reserved array here so it can be encoded
            // at once, because _encodeRecursive and Copy index elements 0 to 3 without checking
            // the array.
            reserved = new byte[4];
        }
 
        public static readonly ulong LCM_FINGERPRINT;
        public static readonly ulong LCM_FINGERPRINT_BASE = 433066429976022274UL;
 
        static bcm_control_cmd()
        {
            // Static field initializers run before this body, so LCM_FINGERPRINT_BASE already
            // holds its value when _hashRecursive reads it.
            LCM_FINGERPRINT = _hashRecursive(new List<String>());
        }
 
        public static ulong _hashRecursive(List<String> classes)
        {
            // The list holds the type names already on the hashing path, and a name seen again
            // contributes 0, which stops the recursion on self-referencing types. No nested types
            // feed this hash, so the name is added and removed around a hash built from the base
            // alone.
            if (classes.Contains("obu_lcm.bcm_control_cmd"))
                return 0L;
 
            classes.Add("obu_lcm.bcm_control_cmd");
            ulong hash = LCM_FINGERPRINT_BASE
                ;
            classes.RemoveAt(classes.Count - 1);
            // Rotates the hash left by one bit, with the top bit wrapping to bit 0; for example,
            // 0x8000000000000001 becomes 0x0000000000000003.
            return (hash<<1) + ((hash>>63)&1);
        }
 
        public void Encode(LCMDataOutputStream outs)
        {
            // The cast to long keeps all 64 bits, so a fingerprint above long.MaxValue goes out as
            // a negative long and the decoder's ulong cast restores the same value.
            outs.Write((long) LCM_FINGERPRINT);
            _encodeRecursive(outs);
        }
 
        public void _encodeRecursive(LCMDataOutputStream outs) 
        {
            // This field order is the wire layout and must match _decodeRecursive exactly, since
            // moving one field shifts every later offset.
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
 
            // Exactly four reserved bytes are written whatever the array length, so any elements
            // past index 3 are dropped.
            for (int a = 0; a < 4; a++) {
                outs.Write(this.reserved[a]);
            }
        }
 
        public bcm_control_cmd(byte[] data) : this(new LCMDataInputStream(data))
        {
        }
 
        public bcm_control_cmd(LCMDataInputStream ins)
        {
            // On a mismatch, 8 bytes have been consumed and no field is read.
            if ((ulong) ins.ReadInt64() != LCM_FINGERPRINT)
                throw new IOException("LCM Decode error: bad fingerprint");
 
            _decodeRecursive(ins);
        }
 
        /// <summary>
        /// Reads no fingerprint, so the stream must already be positioned at gps_time.
        /// </summary>
        public static bcm_control_cmd _decodeRecursiveFactory(LCMDataInputStream ins)
        {
            bcm_control_cmd o = new bcm_control_cmd();
            o._decodeRecursive(ins);
            return o;
        }
 
        public void _decodeRecursive(LCMDataInputStream ins) 
        {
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
 
            // A fresh array replaces the current one, so the decoded values never land in an array
            // that another object may still hold.
            this.reserved = new byte[4];
            for (int a = 0; a < 4; a++) {
                this.reserved[a] = ins.ReadByte();
            }
        }
 
        public bcm_control_cmd Copy()
        {
            bcm_control_cmd outobj = new bcm_control_cmd();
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
 
            // A new array keeps the copy's reserved bytes independent of the source. Every other
            // field is a value type and is assigned directly.
            outobj.reserved = new byte[4];
            for (int a = 0; a < 4; a++) {
                outobj.reserved[a] = this.reserved[a];
            }
 
            return outobj;
        }
    }
}

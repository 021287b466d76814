/*
 * Declares two structs laid out for exchange with unmanaged code. One holds an EEPROM data block
 * of 32-bit fields and inline fixed-length arrays; the other holds a status block whose fields sit
 * at explicit byte offsets. The MarshalAs attributes fix each field's unmanaged size.
 */
using System;
using PeldaLor.DeviceAPI;
using System.Runtime.InteropServices;

namespace PeldaLor
{
    /// <summary>
    /// Fields are marshaled in declaration order under the default sequential layout. The
    /// ByValArray fields are inline arrays, so SerialNumber, AngOffs and DefaultBlank must be
    /// allocated with exactly 12, 4 and 4 elements before the struct is marshaled to unmanaged
    /// memory, or marshaling throws.
    /// </summary>
    public struct TDLLEEPROMData
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 CheckSum;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 FirmwareVersion;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 EEPROMVersion;
        /// <summary>
        /// With the default ANSI character set for structs, each char is marshaled as one byte, so
        /// the serial number takes 12 bytes inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public char[] SerialNumber;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 LatestFWVersion;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 LatestEEPROMVersion;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ADCUSBVersion;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ADCRangeConfig;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 ADCCLKDivisor;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Int32[] AngOffs;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 StallSpd;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 kp;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 Ki;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 CurLimMV;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 CurLimGnNdx;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Int32[] DefaultBlank;
    }

    /// <summary>
    /// Twelve single-byte fields occupy offsets 0 to 11, a 32-bit field sits at 12, and 16-bit
    /// fields sit at 16 and 18.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct TDLLStatusData
    {
        [MarshalAs(UnmanagedType.I1), FieldOffset(0)]
        public byte Direction;
        [MarshalAs(UnmanagedType.I1), FieldOffset(1)]
        public byte Started;
        [MarshalAs(UnmanagedType.I1), FieldOffset(2)]
        public byte Stopped;
        [MarshalAs(UnmanagedType.I1), FieldOffset(3)]
        public byte SpdMode;
        [MarshalAs(UnmanagedType.I1), FieldOffset(4)]
        public byte PMWVal;
        [MarshalAs(UnmanagedType.I1), FieldOffset(5)]
        public byte SeekBoost;
        [MarshalAs(UnmanagedType.I1), FieldOffset(6)]
        public byte Error;
        [MarshalAs(UnmanagedType.I1), FieldOffset(7)]
        public byte State;
        [MarshalAs(UnmanagedType.I1), FieldOffset(8)]
        public byte SpeedConstant;
        [MarshalAs(UnmanagedType.I1), FieldOffset(9)]
        public byte Decelerate;
        [MarshalAs(UnmanagedType.I1), FieldOffset(10)]
        public byte VoltMon;
        [MarshalAs(UnmanagedType.I1), FieldOffset(11)]
        public byte TicksToLock;
        [MarshalAs(UnmanagedType.I4), FieldOffset(12)]
        public Int32 Switches;
        [MarshalAs(UnmanagedType.I2), FieldOffset(16)]
        public Int16 CurSpeed;
        [MarshalAs(UnmanagedType.I2), FieldOffset(18)]
        public Int16 AvgTachValue;
        /// <summary>
        /// Sits at offset 48, which leaves offsets 20 to 47 without a field and makes the unmanaged
        /// block at least 49 bytes long.
        /// </summary>
        [MarshalAs(UnmanagedType.I1), FieldOffset(48)]
        public byte buffer;
    }
}

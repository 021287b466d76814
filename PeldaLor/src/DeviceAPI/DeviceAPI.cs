/*
 * Declares a reply status code and two fixed layouts for marshalling meter data: a 112-byte test
 * buffer and a result record.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using PeldaLor.Devices.SpinTouchMeter;
namespace PeldaLor.DeviceAPI
{
    #region Constant and Structure Definitions

    public enum ResponceCode
    {
        GOOD = 0, Buisy = 1, ERROR = 2
    }

    #endregion
}
namespace PeldaLor.Devices.SpinTouchMeter
{
    #region Constant and Structure Definitions SpinTouch

    struct TTest
    {
        /// <summary>
        /// Marshalled inline as exactly 112 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 112)]
        public byte[] buffer;
    }

    public struct TTestResult
    {
        /// <summary>
        /// Sequential default layout: two single bytes, then a 4-byte float.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte TestType;
        [MarshalAs(UnmanagedType.U1)]
        public Byte Decimals;
        [MarshalAs(UnmanagedType.R4)]
        public float Value;
    }
    #endregion
}

using System.Runtime.InteropServices;
using System.Web;
using System.Web.Script.Serialization;

namespace PeldaLor
{
    /// <summary>
    /// статус измерений
    /// </summary>
    public enum TTestConstants { BLANK = 0, FCL, TCL, BR, BIG, SHOCK, PH, ALK, HARDHR, HARDLR, CYA, IRON, COPPER, BOR, PHOS, CCL, NULL };

    /// <summary>
    /// типы дисков
    /// </summary>
    public enum TDiscNums
    {
        /// <summary>
        /// Values are implicit ordinals counted from 0, so inserting or reordering entries changes
        /// every later number.
        /// </summary>
        DISC_101 = 0, DISC_102, DISC_201, DISC_202, DISC_301, DISC_302, DISC_401, DISC_402, DISC_501,
        DISC_601, DISC_DW11, DISC_26723BIO, DISC_26725BIO, DISC_Q101, DISC_Q102, DISC_CW801, DISC_MCD,
        DISC_103, DISC_203, DISC_303, DISC_503, DISC_603, DISC_DW12, DISC_26742BIO,	DISC_26744BIO,
        DISC_104, DISC_204, DISC_304, DISC_NULL
    }

    /// <summary>
    /// типы санитайзеров
    /// </summary>
    public enum TTestSanitizers { tsChlorine = 0, tsSalt, tsBromine, tsBiguanide, tsAquariumDemo, tsAbs30sec, tsAbs1min, tsAbs2min, tsAbs3min, tsDrinkingWater }

    /// <summary>
    /// структура сырых данных(дельта между накладкой и реагентной таблеткой)
    /// </summary>
    public struct TRawRow
    {
        /// <summary>
        /// Marshalled as exactly 12 inline ints, one per photodiode, so the array must hold 12
        /// elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] wells;
    }

    /// <summary>
    /// структура сырых данных(4 канала по 12 фотодиодов)
    /// </summary>
    public struct TRawWellArray
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public TRawRow[] channels;
    }

    /// <summary>
    /// структура сырых данных (48 дельт накладка\таблетка)
    /// </summary>
    public struct WellExplodedArray
    {
        /// <summary>
        /// 48 = 4 channels × 12 photodiodes, flattened into one inline block of 48 ints.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public int[] wells;
    };

    /// <summary>
    /// структура стандартных бланков
    /// </summary>
    internal struct TDefaultBlanks
    {
        /// <summary>
        /// Each blank is a 2-byte short, giving an 8-byte struct whose field order must match the
        /// native side.
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public short led428;
        [MarshalAs(UnmanagedType.I2)]
        public short led525;
        [MarshalAs(UnmanagedType.I2)]
        public short led568;
        [MarshalAs(UnmanagedType.I2)]
        public short led635;
    }

    /// <summary>
    /// структура результатов измерений
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct TTestResults
    { 
        /// <summary>
        /// The results array always occupies 20 slots, whatever this count holds.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int numResults;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public Tresults[] results;
    };

    /// <summary>
    /// дочерняя структура результатов измерений
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct Tresults
    { 
        /// <summary>
        /// The enum travels as a 4-byte int, so the native side sees the TTestConstants ordinal.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public TTestConstants testType;
        [MarshalAs(UnmanagedType.R8)]
        public double measValue;
        /// <summary>
        /// With CharSet.Ansi this is 10 single-byte characters inline.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public char[] name;
    }
}

/*
 * Turns one meter reading into a filled-in TestResult: a result code byte, a decimal-place count
 * and a raw float go in, and the constructor sets name, units, range, decimals and value. Code 0
 * gives range "#", value -1 and a null name. Every other code gives range "=" and the raw value
 * rounded to the requested places. Names and units come from one switch in which many codes share
 * a name. Codes the switch does not list still get a range and a value, but name and units stay as
 * the base type holds them. All work happens in the constructor.
 */
using System;
using PeldaLor.DeviceAPI;

namespace PeldaLor.Devices.SpinTouchMeter
{
    /// <summary>
    /// Maps a meter result code, decimal count and raw value to a named result with units; decimals
    /// apply to every code, including out-of-range, and rounding to every reading.
    /// </summary>
    class TouchResult : TestResult
    {
        /// <summary>
        /// The work runs in a fixed order. First come the range and, for code 0, the sentinel value
        /// and name. Then name and units come from the code, and then decimals for every code.
        /// Last, val is rounded into value for non-zero codes only. Example: type 6, dec 2 and val
        /// 7.456f give name "pH", empty units, range "=", decimals 2 and value 7.46.
        /// </summary>
        public TouchResult(Byte type, Byte dec, float val)
        {
            //out of  range
            if (type == 0)
            {
                // On this path units are never assigned, so they keep whatever value the base type
                // gave them.
                range = "#";
                // -1 survives to the end because the rounding step after the switch is guarded by
                // type != 0.
                value = -1;
                // This is the only path that leaves name null; every listed code sets a non-empty
                // name.
                name = null;
            }
            else
            {
                // Every non-zero code is marked in range, whether or not the switch below lists
                // it.
                range = "=";
                // Codes 68 to 73 and anything above 76 match no case. No default branch exists, so
                // those readings get range "=" and a rounded value with name and units left
                // untouched.
                switch (type)
                {
                    case 1: //Free Cl
                        name = "Free Cl";
                        units = "ppm";
                        break;
                    case 2: //Total Cl
                        name = "Total Cl";
                        units = "ppm";
                        break;
                    case 3: //Bromine
                        name = "Bromine";
                        units = "ppm";
                        break;
                    case 4: //Biguanide
                        name = "Biguanide";
                        units = "ppm";
                        break;
                    case 5: //Biguanide Shock
                        name = "Biguanide Shock";
                        units = "ppm";
                        break;
                    // Codes 6, 18, 19, 20, 51, 52 and 53 all give "pH" with empty units. The
                    // constructor does not keep the code, so once built these results cannot be
                    // told apart.
                    case 6: //pH
                        name = "pH";
                        units = string.Empty;
                        break;
                    case 7: //Alkalinity
                        name = "Alkalinity";
                        units = "ppm";
                        break;
                    // Codes 8, 9, 15 and 63 all map to "Hardness" in ppm. Code 57 also uses
                    // "Hardness", but with "gpg" as its units.
                    case 8: //Hardness(alt)
                        name = "Hardness";
                        units = "ppm";
                        break;
                    case 9: //Hardness
                        name = "Hardness";
                        units = "ppm";
                        break;
                    case 10: //Stabilizer
                        name = "Stabilizer";
                        units = "ppm";
                        break;
                    case 11: //Iron
                        name = "Iron";
                        units = "ppm";
                        break;
                    case 12: //Copper
                        name = "Copper";
                        units = "ppm";
                        break;
                    case 13: //Borate
                        name = "Borate";
                        units = "ppm";
                        break;
                    // Phosphate is the only listed code reported in ppb.
                    case 14: //Phosphate
                        name = "Phosphate";
                        units = "ppb";
                        break;
                    case 15: //Hardness   // Not applicable to Touch
                        name = "Hardness";
                        units = "ppm";
                        break;
                    case 16: //Salt      // Not applicable to Touch
                        name = "Salt";
                        units = "ppm";
                        break;
                    case 17: //Combined Cl
                        name = "Combined Cl";
                        units = "ppm";
                        break;
                    case 18: //pH630                       
                        name = "pH";
                        units = string.Empty;
                        break;
                    case 19: //pH580
                        name = "pH";
                        units = string.Empty;
                        break;
                    case 20: //pH545
                        name = "pH";
                        units = string.Empty;
                        break;
                    // Codes 21 to 26 and 39 to 41 carry only a label as the name, with empty
                    // units.
                    case 21: //Used 1                       
                        name = "Used 1";
                        units = string.Empty;
                        break;
                    case 22: //Used 2
                        name = "Used 2";
                        units = string.Empty;
                        break;
                    case 23: //Used 3
                        name = "Used 3";
                        units = string.Empty;
                        break;
                    case 24: //Used A 1
                        name = "Used A 1";
                        units = string.Empty;
                        break;
                    case 25: //Used A 2
                        name = "Used A 2";
                        units = string.Empty;
                        break;
                    case 26: //Used A 3
                        name = "Used A 3";
                        units = string.Empty;
                        break;
                    // Codes 27 to 29 reuse "Free Cl". The same pattern holds for 30 to 32 with
                    // "Bromine", 33 to 35 with "Total Cl", 36 to 38 with "Combined Cl" and 42 to
                    // 44 with "Alkalinity".
                    case 27: //FreeCLA1   // not used
                        name = "Free Cl";
                        units = "ppm";
                        break;
                    case 28: //FreeCLA2   // not used
                        name = "Free Cl";
                        units = "ppm";
                        break;
                    case 29: //FreeCLA3   // not used
                        name = "Free Cl";
                        units = "ppm";
                        break;
                    case 30: //BroC1  // not used
                        name = "Bromine";
                        units = "ppm";
                        break;
                    case 31: //BroC2  // not used
                        name = "Bromine";
                        units = "ppm";
                        break;
                    case 32: //BroC3  // not used
                        name = "Bromine";
                        units = "ppm";
                        break;
                    case 33: //TotalCLA1  // not used
                        name = "Total Cl";
                        units = "ppm";
                        break;
                    case 34: //TotalCLA2  // not used
                        name = "Total Cl";
                        units = "ppm";
                        break;
                    case 35: //TotalCLA3  // not used
                        name = "Total Cl";
                        units = "ppm";
                        break;
                    case 36: //CombCLA1  // not used
                        name = "Combined Cl";
                        units = "ppm";
                        break;
                    case 37: //CombCLA2  // not used
                        name = "Combined Cl";
                        units = "ppm";
                        break;
                    case 38: //ComnCLA3  // not used
                        name = "Combined Cl";
                        units = "ppm";
                        break;
                    case 39: //Blank1  // not used
                        name = "Blank 1";
                        units = string.Empty;
                        break;
                    case 40: //Blank2  // not used
                        name = "Blank 2";
                        units = string.Empty;
                        break;
                    case 41: //Blank3  // not used
                        name = "Blank 3";
                        units = string.Empty;
                        break;
                    case 42: //Alk1  // not used
                        name = "Alkalinity";
                        units = "ppm";
                        break;
                    case 43: //Alk2  // not used
                        name = "Alkalinity";
                        units = "ppm";
                        break;
                    case 44: //Alk3  // not used
                        name = "Alkalinity";
                        units = "ppm";
                        break;
                    // Codes 45 to 50 are single-wavelength readings in AU. They do not run in
                    // wavelength order: 48 is 568 nm and 49 is 525 nm.
                    case 45: //390
                        name = "390 nm";
                        units = "AU";
                        break;
                    case 46: //428
                        name = "428 nm";
                        units = "AU";
                        break;
                    case 47: //470
                        name = "470 nm";
                        units = "AU";
                        break;
                    case 48: //568
                        name = "568 nm";
                        units = "AU";
                        break;
                    case 49: //525
                        name = "525 nm";
                        units = "AU";
                        break;
                    case 50: //635
                        name = "635 nm";
                        units = "AU";
                        break;
                    case 51: //pH1
                        name = "pH";
                        units = string.Empty;
                        break;
                    case 52: //pH2
                        name = "pH";
                        units = string.Empty;
                        break;
                    case 53: //pH3
                        name = "pH";
                        units = string.Empty;
                        break;
                    case 54: //Total Iron
                        name = "Total Iron";
                        units = "ppm";
                        break;
                    case 55: //Nitrite
                        name = "Nitrite";
                        units = "ppm";
                        break;
                    case 56: //Nitrate
                        name = "Nitrate";
                        units = "ppm";
                        break;

                    case 57://Acid   // Acid not supported in Touch
                        name = "Hardness";
                        units = "gpg";
                        break;
                    case 58: //Ferrous Iron
                        name = "Ferrous Iron";
                        units = "ppm";
                        break;
                    case 59: //Ferric Iron
                        name = "Ferric Iron";
                        units = "ppm";
                        break;
                    case 60: //Copper
                        name = "Copper";
                        units = "ppm";
                        break;
                    case 61: //Ammonia
                        name = "Ammonia";
                        units = "ppm";
                        break;
                    case 62: //Calcium Hardness
                        name = "Calcium Hardness";
                        units = "ppm";
                        break;
                    case 63: //Hardness	// Not applicable to Touch
                        name = "Hardness";
                        units = "ppm";
                        break;
                    // Codes 64 to 66 use the spelled-out names "Free Chlorine", "Total Chlorine"
                    // and "Combined Chlorine". Codes 1, 2 and 17 use the short forms, so anything
                    // matching results by name treats them as different tests.
                    case 64: //Cl2
                        name = "Free Chlorine";
                        units = "ppm";
                        break;
                    case 65: //HOCl
                        name = "Total Chlorine";
                        units = "ppm";
                        break;
                    case 66: //NH2CL
                        name = "Combined Chlorine";
                        units = "ppm";
                        break;
                    case 67: //HOBr                          
                        name = "Bromine";
                        units = "ppm";
                        break;
                    case 74: //pH420
                        name = "pH";
                        units = "ppm";
                        break;
                    case 75: //Ammonia
                        name = "Ammonia";
                        units = "ppm";
                        break;
                    case 76: //Total Hardness
                        name = "Total Hardness";
                        units = "ppm";
                        break;
                }
            }
            // Math.Round(double, int) throws ArgumentOutOfRangeException for more than 15 digits,
            // so on a non-zero code a dec above 15 makes the constructor throw. Math.Round also
            // rounds half to even, and val is widened from float first: 2.675f becomes about
            // 2.67499995 and rounds to 2.67 at two places. Convert.ToDecimal throws
            // OverflowException for NaN or infinity.
            decimals = dec;
            // The out-of-range value -1 stays; only a reading is rounded.
            if (type != 0)
                this.value = Convert.ToDecimal(Math.Round(val, this.decimals));
        }
    }
}

/*
 * Turns one raw Tresults record into a TestResult with a display name, rounding precision and
 * units. A BLANK test type gives a placeholder with range "#", value -1 and no name. Any other
 * type gets range "=" and the label chosen by the switch. Its single-precision measurement is then
 * converted to decimal and rounded to the chosen number of decimals. The parameterless constructor
 * leaves every field at its default.
 */
using PeldaLor.DeviceAPI;
using System;

namespace PeldaLor
{
    public class NORRIMEXResult : TestResult
    {
        public NORRIMEXResult() { }

        public NORRIMEXResult(Tresults obj)
        {
            // On this path decimals stays 0 and units stays null, so ToString prints "# : -1".
            if(obj.testType == TTestConstants.BLANK)
            {
                range = "#";
                value = -1;
                name = null;
            }
            else
            {
                range = "=";

                // A testType that no case matches keeps name and units null and decimals 0. Its
                // value is then rounded to a whole number, so 3.6 becomes 4.
                switch(obj.testType)
                {
                    case TTestConstants.FCL:
                        name = "Free Cl";
                        decimals = 2;
                        units = "ppm";
                        break;

                    case TTestConstants.TCL:
                        name = "Total Cl";
                        decimals = 2;
                        units = "ppm";
                        break;

                    case TTestConstants.BR:
                        name = "Bromine";
                        decimals = 2;
                        units = "ppm";
                        break;

                    case TTestConstants.BIG:
                        name = "Biguanide";
                        decimals = 0;
                        units = "ppm";
                        break;

                    case TTestConstants.SHOCK:
                        name = "Biguanide Shock";
                        decimals = 0;
                        units = "ppm";
                        break;

                    case TTestConstants.PH:
                        name = "pH";
                        decimals = 1;
                        units = string.Empty;
                        break;

                    case TTestConstants.ALK:
                        name = "Alkalynity";
                        decimals = 0;
                        units = "ppm";
                        break;

                    case TTestConstants.HARDHR:
                        name = "Hardness";
                        decimals = 0;
                        units = "ppm";
                        break;

                    // Both hardness ranges share the label "Hardness", so the output does not show
                    // which range produced the value.
                    case TTestConstants.HARDLR:
                        name = "Hardness";
                        decimals = 0;
                        units = "ppm";
                        break;

                    case TTestConstants.CYA:
                        name = "Stabilizer";
                        decimals = 0;
                        units = "ppm";
                        break;

                    case TTestConstants.IRON:
                        name = "Iron";
                        decimals = 1;
                        units = "ppm";
                        break;

                    case TTestConstants.COPPER:
                        name = "Copper";
                        decimals = 1;
                        units = "ppm";
                        break;

                    case TTestConstants.BOR:
                        name = "Borate";
                        decimals = 0;
                        units = "ppm";
                        break;

                    case TTestConstants.PHOS:
                        name = "Phosphate";
                        decimals = 0;
                        units = "ppb";
                        break;
                }

                // Convert.ToDecimal on a float keeps at most seven significant digits and throws
                // OverflowException for NaN or infinity. Math.Round then rounds half to even, so a
                // pH of 7.25 with one decimal becomes 7.2. Because the stored value is already
                // rounded, rounding again in ToString leaves it unchanged.
                value = Math.Round(Convert.ToDecimal(obj.measValue), decimals);
            }
        }
    }
}

/*
 * Declares an empty internal Device class with no members.
 */
namespace WaterLink_Spin
{
    class Device
    {
    }
}

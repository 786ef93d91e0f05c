/*
 * Names the three modes a sensor can run in.
 */
namespace Syrivo.Sensor
{
    public enum SensorMode
    {
        Auto,
        Active,
        Passive
    }
}

/*
 * Two calculation methods with fixed values: Stationary is 0 and Instationary is 1.
 */
namespace BaseLibrary.GlobalEnums
{
    public enum HydraulicCalculationMethod
    {
        Stationary = 0,
        Instationary =1
    }
}

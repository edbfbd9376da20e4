using System;

namespace BaseLibrary.GlobalEnums
{
    /// <summary>
    /// Specifies which type of project is used.
    /// </summary>
    [Flags]
    public enum LisyProjectType
    {
        /// <summary>
        /// None should only be used as initial value.
        /// </summary>
        None = 0b_0000_0000,

        /// <summary>
        /// Indicates a water sewage project.
        /// </summary>
        Sewage = 0b_0000_0001,

        /// <summary>
        /// Indicates a drinking water distribution project.
        /// </summary>
        Water = 0b_0000_0010,

        /// <summary>
        /// Indicates a river project.
        /// </summary>
        River = 0b_0000_0100,

        /// <summary>
        /// Indicates a system project.
        /// </summary>
        System = 0b_0000_1000,

        /// <summary>
        /// Each member is its own bit, so types combine with bitwise OR; for example Sewage | Water
        /// gives 3. Further members must take the next free bit, 0b_0010_0000.
        /// </summary>
        Luna = 0b_0001_0000
    }
}

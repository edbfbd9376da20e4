namespace BaseLibrary.Configuration.CAD
{

    /// <summary>
    /// Provides definitions for different versions of AutoCAD.
    /// </summary>
    public enum AutoCADVersion
    {
        /// <summary>
        /// Unknown is the default value and should be only used if the AutoCAD
        /// version is unknown. It should not be used to initialize a new ACADVersion.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Values are consecutive from zero, one per release; new versions should keep that
        /// sequence, as Unknown sits below it at -1.
        /// </summary>
        ACAD_2010 = 0,
        ACAD_2011 = 1,
        ACAD_2012 = 2,
        ACAD_2013 = 3,
        ACAD_2014 = 4,
        ACAD_2015 = 5,
        ACAD_2016 = 6,
        ACAD_2017 = 7,
        ACAD_2018 = 8,
        ACAD_2019 = 9,
        ACAD_2020 = 10,
        ACAD_2021 = 11,
        ACAD_2022 = 12,
        ACAD_2023 = 13,
        ACAD_2024 = 14,
    }
}

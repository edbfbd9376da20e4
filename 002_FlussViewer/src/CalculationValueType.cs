namespace FlussViewer
{
    /// <summary>
    /// The result quantities the viewer can show. The int value is written to the settings file
    /// that the 3D viewer reads, so the order must not change.
    /// </summary>
    enum CalculationValueType
    {
        Wassertiefe,
        Wasserspiegel,
        Fliessgeschwindigkeit,
        Schleppspannung,
        Froudezahl,
        Energielinienhoehe,
        Ueberflutungsflaeche,
        Gefahrenintensitaet,
        Gefahrenzonen,
        Gefahrenklassen,
        Ueberflutungsmodell,
        StarkregenUeberflutungstiefenBW,
        MaxWasserspiegel,
        MaxWassertiefe,
        MaxFliessgeschwindigkeit,
        MaxUeberflutungsmodell,
        MaxGefahrenintensitaet,
        MaxStarkregenUeberflutungstiefenBW
    }
}

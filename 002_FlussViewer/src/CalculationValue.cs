/*
 * Describes one kind of result value that can be displayed: its enum type, a display name taken
 * from resources, and four flags. The flags say whether the value changes per time step and
 * whether users may set its colors, limit values and planes. The constructor fixes the flags from
 * the type and throws for any type it doesn't know. GetAllCalculationValues builds the fixed list
 * of types that are offered. Max types are not time-step dependent, and the hazard-style types and
 * their Max forms allow no user colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FlussViewer
{
    class CalculationValue
    {
        public CalculationValueType CalcValueType { get; private set; }
        /// <summary>
        /// Each known type maps to its resource string; any other type falls back to the enum
        /// member's name.
        /// </summary>
        public string Description { 
            get
            {
                if (CalcValueType == CalculationValueType.Wassertiefe) return CalculationValueResource.WASSERTIEFE;
                if (CalcValueType == CalculationValueType.Wasserspiegel) return CalculationValueResource.WASSERSPIEGEL;
                if (CalcValueType == CalculationValueType.Fliessgeschwindigkeit) return CalculationValueResource.FLIESSGESCHWINDIGKEIT;
                if (CalcValueType == CalculationValueType.Schleppspannung) return CalculationValueResource.SCHLEPPSPANNUNG;
                if (CalcValueType == CalculationValueType.Froudezahl) return CalculationValueResource.FROUDEZAHL;
                if (CalcValueType == CalculationValueType.Energielinienhoehe) return CalculationValueResource.ENERGIELINIENHOEHE;
                if (CalcValueType == CalculationValueType.Ueberflutungsflaeche) return CalculationValueResource.UEBERFLUTUNGSFLAECHE;
                if (CalcValueType == CalculationValueType.Gefahrenintensitaet) return CalculationValueResource.GEFAHRENINTENSITAET;
                if (CalcValueType == CalculationValueType.Gefahrenzonen) return CalculationValueResource.GEFAHRENZONEN;
                if (CalcValueType == CalculationValueType.Gefahrenklassen) return CalculationValueResource.GEFAHRENKLASSEN;
                if (CalcValueType == CalculationValueType.Ueberflutungsmodell) return CalculationValueResource.UEBERFLUTUNGSMODELL;
                if (CalcValueType == CalculationValueType.StarkregenUeberflutungstiefenBW) return CalculationValueResource.STARKREGEN_UEBERFLUTUNGSTIEFEN_BW;
                if (CalcValueType == CalculationValueType.MaxWasserspiegel) return CalculationValueResource.MAX_WASSERSPIEGEL;
                if (CalcValueType == CalculationValueType.MaxWassertiefe) return CalculationValueResource.MAX_WASSERTIEFE;
                if (CalcValueType == CalculationValueType.MaxFliessgeschwindigkeit) return CalculationValueResource.MAX_FLIESSGESCHWINDIGKEIT;
                if (CalcValueType == CalculationValueType.MaxUeberflutungsmodell) return CalculationValueResource.MAX_UEBERFLUTUNGSMODELL;
                if (CalcValueType == CalculationValueType.MaxGefahrenintensitaet) return CalculationValueResource.MAX_GEFAHRENINTENSITAET;
                if (CalcValueType == CalculationValueType.MaxStarkregenUeberflutungstiefenBW) return CalculationValueResource.MAX_STARKREGEN_UEBERFLUTUNGSTIEFEN_BW;
                return CalcValueType.ToString();
            }
        }

        /// <summary>
        /// All four flags are set only by the constructor's switch and cannot change afterwards.
        /// </summary>
        public bool IsTimeStepDependent { get; private set; }
        public bool HasUserDefinedColors { get; private set; }
        public bool HasUserDefinedLimitValues { get; private set; }

        public bool HasUserDefinedPlanes { get; private set; }

        public CalculationValue(CalculationValueType calcValType) 
        {
            CalcValueType = calcValType;
            switch (CalcValueType)
            {
                // Water depth gets every flag, the same as the next group. It just has its own
                // case label.
                case CalculationValueType.Wassertiefe: 
                    IsTimeStepDependent = true; 
                    HasUserDefinedColors = true; 
                    HasUserDefinedLimitValues = true; 
                    HasUserDefinedPlanes = true; 
                    break;
                case CalculationValueType.Wasserspiegel:
                case CalculationValueType.Fliessgeschwindigkeit:
                case CalculationValueType.Schleppspannung:
                case CalculationValueType.Froudezahl:
                case CalculationValueType.Energielinienhoehe:
                    IsTimeStepDependent = true; 
                    HasUserDefinedColors = true; 
                    HasUserDefinedLimitValues = true; 
                    HasUserDefinedPlanes = true;
                    break;
                // The flooded area allows custom colors but no limit values or planes;
                // Ueberflutungsmodell below is set the same way.
                case CalculationValueType.Ueberflutungsflaeche:
                    IsTimeStepDependent = true;
                    HasUserDefinedColors = true;
                    HasUserDefinedLimitValues = false;
                    HasUserDefinedPlanes = false;
                    break;
                // These hazard types use no user-defined colors, limits or planes.
                case CalculationValueType.Gefahrenintensitaet:
                case CalculationValueType.Gefahrenzonen:
                case CalculationValueType.Gefahrenklassen:
                case CalculationValueType.StarkregenUeberflutungstiefenBW:
                    IsTimeStepDependent = true;
                    HasUserDefinedColors = false;
                    HasUserDefinedLimitValues = false;
                    HasUserDefinedPlanes = false;
                    break;
                case CalculationValueType.Ueberflutungsmodell:
                    IsTimeStepDependent = true;
                    HasUserDefinedColors = true;
                    HasUserDefinedLimitValues = false; 
                    HasUserDefinedPlanes = false; 
                    break;
                // MaxWasserspiegel allows only colors, while MaxWassertiefe and
                // MaxFliessgeschwindigkeit below also allow limit values and planes.
                case CalculationValueType.MaxWasserspiegel:
                    IsTimeStepDependent = false;
                    HasUserDefinedColors = true;
                    HasUserDefinedLimitValues = false;
                    HasUserDefinedPlanes = false;
                    break;
                case CalculationValueType.MaxWassertiefe:
                case CalculationValueType.MaxFliessgeschwindigkeit:
                    IsTimeStepDependent = false;
                    HasUserDefinedColors = true;
                    HasUserDefinedLimitValues = true;
                    HasUserDefinedPlanes = true;
                    break;
                case CalculationValueType.MaxUeberflutungsmodell:
                    IsTimeStepDependent = false;
                    HasUserDefinedColors = true;
                    HasUserDefinedLimitValues = false;
                    HasUserDefinedPlanes = false;
                    break;
                // The Max hazard types and MaxStarkregenUeberflutungstiefenBW allow no user
                // settings, like their time-step forms.
                case CalculationValueType.MaxGefahrenintensitaet:
                case CalculationValueType.MaxStarkregenUeberflutungstiefenBW:
                    IsTimeStepDependent = false;
                    HasUserDefinedColors = false;
                    HasUserDefinedLimitValues = false;
                    HasUserDefinedPlanes = false;
                    break;
                // Any enum member not handled above throws, so a new CalculationValueType needs a
                // case here before it can be constructed.
                default: throw new Exception(string.Format("{0} not yet implemented", CalcValueType.ToString())); 
            }
        }

        /// <summary>
        /// Returns eight values in a fixed order. The other hazard types and all Max types are not
        /// in this list, so they are created only where the constructor is called directly.
        /// </summary>
        public static List<CalculationValue> GetAllCalculationValues()
        {
            return new CalculationValueType[] 
            {
                CalculationValueType.Wassertiefe,
                CalculationValueType.Wasserspiegel,
                CalculationValueType.Fliessgeschwindigkeit,
                CalculationValueType.Schleppspannung,
                CalculationValueType.Froudezahl,
                CalculationValueType.Energielinienhoehe,
                CalculationValueType.Ueberflutungsflaeche,
                CalculationValueType.StarkregenUeberflutungstiefenBW,
            }.Select(cvt => new CalculationValue(cvt)).ToList();
        }
    }
}

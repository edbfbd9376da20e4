/*
 * Describes one registry value by name and kind, together with the default used when the value is
 * missing from the registry.
 */
using System;
using Microsoft.Win32;

namespace BaseLibrary.Misc
{
    public class RegistryItem
    {
        private object specificDefaultValue;

        public string Name { get; private set; }

        public RegistryValueKind ValueKind { get; private set; }

        public object DefaultValue
        {
            get
            {
                // An explicit default always wins; passing null to the constructor means the
                // kind-based default below is used.
                if (specificDefaultValue != null)
                    return specificDefaultValue;

                switch (ValueKind)
                {
                    case RegistryValueKind.String:
                    case RegistryValueKind.ExpandString:
                        return "";

                    case RegistryValueKind.MultiString:
                        return new string[0];

                    case RegistryValueKind.Binary:
                        return new byte[0];

                    case RegistryValueKind.DWord:
                    case RegistryValueKind.QWord:
                        // Both integer kinds yield a boxed int 0, QWord included.
                        return 0;

                    case RegistryValueKind.Unknown:
                    default:
                        // Unknown and any unlisted kind, such as None, give null, so callers that
                        // write this default must cope with null.
                        return null;
                }
            }
        }

        public RegistryItem(string name, RegistryValueKind valueKind)
            : this(name, valueKind, null)
        {
        }

        public RegistryItem(string name, RegistryValueKind valueKind, object defaultValue)
        {
            Name = name;
            ValueKind = valueKind;
            specificDefaultValue = defaultValue;
        }
    }
}

// STAND-IN: the real FlussViewerGL is the external 3D viewer (an OpenGL renderer) that FlussViewer's
// Animate button starts with the path of the settings file it has just written; it is not part of
// this code base. This stand-in reads that file (UTF-16, one Key:Value line each), prints what the
// viewer would show (quantity, time-step range, colours, planes, scale, animation) and exits with 0.
// FlussViewer's build puts it at <FlussViewer output>/FlussViewerGL/FlussViewerGL.exe.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FlussViewerGL
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("Aufruf: FlussViewerGL.exe <Einstellungsdatei>");
                return 1;
            }

            var settings = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(args[0], Encoding.Unicode))
            {
                int idx = line.IndexOf(':');
                if (idx != -1)
                {
                    settings[line.Substring(0, idx)] = line.Substring(idx + 1);
                }
            }
            Func<string, string> get = key => settings.TryGetValue(key, out string value) ? value : "-";

            Console.WriteLine("FlussViewerGL: {0}", get("ProjectPath"));
            Console.WriteLine("Ergebnisgröße {0}, Isoflächen {1}, Fließpfeile {2}",
                get("CalculationValue"), get("IsoAreas"), get("FlowArrows"));
            Console.WriteLine("Zeitschritte {0} bis {1}", get("TimeStepStart"), get("TimeStepEnd"));
            Console.WriteLine("Farben: Modell {0}, Verlauf {1} bis {2}, Pfeile {3}, Hintergrund {4}, Transparenz {5} %",
                get("ColorInterpolationModel"), get("ColorStart"), get("ColorEnd"), get("ColorFlowArrows"),
                get("ColorBackground"), get("Transparency"));
            Console.WriteLine("Ebenen: Min {0}, Max {1}, Höhendifferenz {2}, Anzahl {3}, Höhen {4}",
                get("MinLimit"), get("MaxLimit"), get("HeightDelta"), get("NumPlanes"), get("HeightValues"));
            Console.WriteLine("Pfeilmaßstab {0}, Überhöhung {1}, Intervall {2} s, Endlosschleife {3}",
                get("FlowArrowScaleFactor"), get("ZFactor"), get("AnimationInterval"), get("InfiniteLoop"));
            return 0;
        }
    }
}

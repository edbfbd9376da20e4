/*
 * Saves a form's position, size and window state to an XML file under the form-settings folder,
 * and reads it back into a PropertyBag that ApplySettings puts onto a form. Serialize and
 * Deserialize wrap the protected virtual SerializeSettings and DeserializeSettings, so subclasses
 * can add elements and read them back. The reader looks elements up by tag name and uses fixed
 * defaults for anything missing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using BaseLibrary.DataStructures;
using Paths = BaseLibrary.Misc.Paths;

namespace BaseLibrary.GuiClasses
{
    public class FormSettings
    {
        public void Serialize(string fileName, Form f)
        {
            var doc = SerializeSettings(f);
            doc.Save(Path.Combine(Paths.FormSettingsPath, fileName));
        }

        /// <summary>
        /// Every element is created in the same namespace with no prefix, so its tag name stays
        /// plain and GetElementsByTagName in DeserializeSettings finds it by that name.
        /// </summary>
        protected virtual XmlDocument SerializeSettings(Form f)
        {
            string namespaceUri = Misc.CompanyInformation.CompanyWebsite;

            // Create the document
            XmlDocument doc = new XmlDocument();
            XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            doc.AppendChild(decl);

            // Create the root element
            XmlElement root = doc.CreateElement("FormSettings", namespaceUri);
            var nameAttribute = doc.CreateAttribute("FormName");
            nameAttribute.InnerText = f.Name;
            root.Attributes.Append(nameAttribute);
            doc.AppendChild(root);

            // Add Location; a minimized or maximized form stores its normal bounds
            Rectangle bounds = f.WindowState == FormWindowState.Normal ? f.Bounds : f.RestoreBounds;
            XmlElement x = doc.CreateElement("X", namespaceUri);
            x.InnerText = bounds.X.ToString();
            XmlElement y = doc.CreateElement("Y", namespaceUri);
            y.InnerText = bounds.Y.ToString();
            XmlElement locationElement = doc.CreateElement("Location", namespaceUri);
            locationElement.AppendChild(x);
            locationElement.AppendChild(y);
            root.AppendChild(locationElement);

            // Add Size
            XmlElement w = doc.CreateElement("Width", namespaceUri);
            w.InnerText = bounds.Width.ToString();
            XmlElement h = doc.CreateElement("Height", namespaceUri);
            h.InnerText = bounds.Height.ToString();
            XmlElement sizeElement = doc.CreateElement("Size", namespaceUri);
            sizeElement.AppendChild(w);
            sizeElement.AppendChild(h);
            root.AppendChild(sizeElement);

            // Add Window State
            XmlElement stateElement = doc.CreateElement("WindowState", namespaceUri);
            // The enum name, such as Maximized, is stored and is parsed back with Enum.TryParse.
            stateElement.InnerText = f.WindowState.ToString();
            root.AppendChild(stateElement);

            return doc;
        }

        /// <summary>
        /// Returns null when no file exists for this name, and ApplySettings treats null as nothing
        /// to apply.
        /// </summary>
        public PropertyBag Deserialize(string fileName)
        {
            string filePath = Path.Combine(Paths.FormSettingsPath, fileName);
            if (!File.Exists(filePath))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external resources such as a DTD that the file
            // might reference.
            doc.XmlResolver = null;
            doc.Load(filePath);
            return DeserializeSettings(doc);
        }

        protected virtual PropertyBag DeserializeSettings(XmlDocument doc)
        {
            PropertyBag result = new PropertyBag();

            // Read Location
            XmlNodeList locationNodeList = doc.GetElementsByTagName("Location");
            int locationX = 100, locationY = 100;
            if (locationNodeList != null && locationNodeList.Count > 0)
            {
                // Children are read by position, so X must come before Y, as SerializeSettings
                // writes them; a Location with fewer than two children throws here.
                var xNode = locationNodeList[0].ChildNodes[0];
                var yNode = locationNodeList[0].ChildNodes[1];
                // A failed TryParse sets the output to 0, so an unreadable X yields 0 rather than
                // the default 100.
                int.TryParse(xNode.InnerText, out locationX);
                int.TryParse(yNode.InnerText, out locationY);
            }
            result["Location"] = new Point(locationX, locationY);

            // Read Size
            XmlNodeList sizeNodeList = doc.GetElementsByTagName("Size");
            int sizeWidth = 300, sizeHeight = 300;
            if (sizeNodeList != null && sizeNodeList.Count > 0)
            {
                var widthNode = sizeNodeList[0].ChildNodes[0];
                var heightNode = sizeNodeList[0].ChildNodes[1];
                int.TryParse(widthNode.InnerText, out sizeWidth);
                int.TryParse(heightNode.InnerText, out sizeHeight);
            }
            result["Size"] = new Size(sizeWidth, sizeHeight);

            // Read Window State
            XmlNodeList stateNodeList = doc.GetElementsByTagName("WindowState");
            FormWindowState state = FormWindowState.Normal;
            if (stateNodeList != null && stateNodeList.Count > 0)
            {
                // If parsing fails, Enum.TryParse sets state to its default value, Normal.
                Enum.TryParse(stateNodeList[0].InnerText, out state);
            }
            result["WindowState"] = state;

            return result;
        }

        public virtual void ApplySettings(PropertyBag bag, Form f)
        {
            if (bag == null || f == null)
            {
                return;
            }
            // Location and Size are set before WindowState, so a form restored as Maximized keeps
            // these values as its normal bounds.
            f.Location = (Point)bag["Location"];
            f.Size = (Size)bag["Size"];
            f.WindowState = (FormWindowState)bag["WindowState"];
        }
    }
}

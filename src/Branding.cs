/*
 * Supplies product and vendor texts and logos from resources embedded in this assembly.
 * GetBranding picks a branding XML resource named after the running program, falls back to the
 * default name, deserializes it with FromStream and records which resource it came from. GetLogo
 * later swaps that resource name's .xml for .png to find the matching image. Text fields start
 * with built-in defaults that the XML can override.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Belveza.Ftp4Elo.Configuration
{
	[XmlRoot("branding")]
	public class Branding
	{
        private const string DEFAULT_BRANDING_NAME = "ftp4elo";
		/// <summary>
		/// Static, so one override applies to every branding lookup in the process.
		/// </summary>
		private static string m_desiredBrandingName;
		private string m_defaultServiceName = "FTP4ELO";
		private string m_productName = "FTP4ELO";
        private string m_resourceName = null;
		private string m_vendorName = "Quanenia";
		private string m_vendorURL = "http://www.quanenia.example";

        public static Branding FromStream(Stream stm)
        {
			XmlSerializer serializer = new XmlSerializer(typeof(Branding));
            return (Branding)serializer.Deserialize(stm);
        }

        [XmlIgnore()]
        public static string DesiredBrandingName
        {
            get
            {
                if(string.IsNullOrEmpty(m_desiredBrandingName))
                {
                    try
                    {
                        // Example: an entry program file appconfig.exe gives "appconfig", then
                        // "app" once "config" is removed. Any failure, such as having no entry
                        // assembly, returns the default name.
                        return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location).ToLower().Replace("config", "");
                    }
                    catch (Exception) { return DEFAULT_BRANDING_NAME; }
                }
                else return m_desiredBrandingName;
            }
            set
            {
                m_desiredBrandingName = value;
            }
        }

        [XmlElement("defaultservicename")]
        public string DefaultServiceName
		{
			get
			{
				return m_defaultServiceName;
			}
			set
			{
				m_defaultServiceName = value;
			}
		}

		[XmlElement("productname")]
		public string ProductName
		{
			get
			{
				return m_productName;
			}
			set
			{
				m_productName = value;
			}
		}

		[XmlElement("vendorname")]
		public string VendorName
		{
			get
			{
				return m_vendorName;
			}
			set
			{
				m_vendorName = value;
			}
		}

		[XmlElement("vendorurl")]
		public string VendorURL
		{
			get
			{
				return m_vendorURL;
			}
			set
			{
				m_vendorURL = value;
			}
		}

        [XmlIgnore()]
        public string ResourceName
        {
            get { return m_resourceName; }
            set { m_resourceName = value; }
        }

		public Bitmap GetVendorLogo()
		{
			// The vendor name is lower-cased to form the resource name. When no such resource
			// exists, the method returns null.
			string resourceName = typeof(Branding).Namespace + ".Resources.vendor." + this.VendorName.ToLower() + ".png";
			Bitmap retVal = null;
			using (Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				if (stm != null)
				{
					// The image is copied into a new Bitmap so it stays usable after the resource
					// stream is closed.
					using (Image image = Image.FromStream(stm)) retVal = new Bitmap(image);
				}
			}
			return retVal;
		}

		public Bitmap GetLogo()
		{
			Bitmap retVal = null;
			string resourceName = this.ResourceName.Replace(".xml", ".png");

			using (Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				if (stm != null)
				{
					using (Image image = Image.FromStream(stm)) retVal = new Bitmap(image);
				}
			}
			return retVal;
		}

        public static Branding GetBranding()
        {
            string activeBrandingName = Branding.DesiredBrandingName;
            Branding result = null;
            // The first pass tries the desired branding and the second tries the default one. Any
            // exception while loading, such as one from a missing resource, moves on to the next
            // pass. Null is returned when neither pass loads.
            for (int i = 0; i < 2; i++)
            {
                Assembly asm = typeof(Branding).Assembly;
                string resName = typeof(Branding).Namespace + ".Resources.branding." + (i == 0 ? activeBrandingName : DEFAULT_BRANDING_NAME) + ".xml";
                try
                {
                    using (Stream stm = asm.GetManifestResourceStream(resName))
                    {
                        result = Branding.FromStream(stm);
                        result.ResourceName = resName;
                    }
                }
                catch (Exception) { continue; };
                break;
            }
            return result;
        }
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Connect
{
    /// <summary>
    /// The content categories, read with XmlSerializer from Categories.xml beside the program
    /// (a &lt;Categories&gt; list of &lt;Category&gt; labels); none when the file is missing.
    /// </summary>
    [XmlRoot("Categories")]
    public class CategoriesPrefs
    {
        private static CategoriesPrefs s_instance;

        public static CategoriesPrefs GetInstance()
        {
            if (s_instance == null)
                s_instance = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Categories.xml"));
            return s_instance;
        }

        public static CategoriesPrefs Load(string file)
        {
            if (File.Exists(file))
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    return (CategoriesPrefs)new XmlSerializer(typeof(CategoriesPrefs)).Deserialize(stream);
                }
            }
            return new CategoriesPrefs();
        }

        [XmlElement("Category")]
        public List<CategoryLabel> Categories { get; set; } = new List<CategoryLabel>();

        /// <summary>
        /// The categories a modal chooser offers.
        /// </summary>
        [XmlIgnore]
        public List<CategoryLabel> CategoriesForModal
        {
            get { return Categories.Where(category => category.SupportsModal).ToList(); }
        }
    }
}

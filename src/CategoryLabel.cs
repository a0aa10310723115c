using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connect
{
    public class CategoryLabel
    {
        [System.Xml.Serialization.XmlIgnore]
        string m_AssetTypes;

        //
        // Constructor
        //
        public CategoryLabel()
        {
            // XmlSerializer runs this constructor, so any attribute missing from the file keeps
            // these defaults.
            this.IsEnabled = true;
            this.IsVisible = true;
            this.SupportsModal = false;
            this.SupportedInApp = false;
            this.AssetTypes = "";
            this.XAttributes = new List<System.Xml.XmlAttribute>();
        }

        [System.Xml.Serialization.XmlText]
        // Category Value
        public string CategoryValue { get; set; }

        // Any attributes
        [System.Xml.Serialization.XmlAnyAttribute()]
        public List<System.Xml.XmlAttribute> XAttributes { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        //True to show in Tray header's asset type
        public bool IsTrayVisible { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        //True to show in search panel's asset type
        public bool IsSearchVisible { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        //True to show End Saving and Tagging buttons
        public bool IsActionPopupVisible { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        // Type of portal control to use, Used to set portal AssetType, AssetSubType
        public PortalType PortalType { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        //One or more Comma seperated list of asset type
        public string AssetTypes
        {
            // When PortalType is Advanced the getter always returns "Advanced", including when the
            // XML is written. The value last set is still kept, so it comes back once PortalType
            // changes.
            get
            {
                //Hard Codeded, When Portal type = Advance, for Advance panel and its child panel Render Panel
                if (this.PortalType == Connect.PortalType.Advanced)
                    return "Advanced";
                else
                    return this.m_AssetTypes;
            }
            set
            {
                this.m_AssetTypes = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        // Asset Subtype
        public string AssetSubTypes { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        // Layout of the portal,about how to display in CyrofenCAPTURE Connect, see PortalItemsControl.PortalLayouts
        public string PortalLayout { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        // Item style of the portal
        public string PortalItemStyle { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        //IsEnabled
        public bool IsEnabled { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        //IsVisible
        public bool IsVisible { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        //True when the category is both visible and enabled
        public bool IsFocusable
        {
            // Derived from the two flags and never written to XML.
            get { return IsVisible && IsEnabled; }
        }

        [System.Xml.Serialization.XmlAttribute()]
        //True to appear in ModalView ComboBox
        public bool SupportsModal { get; set; }

        [System.Xml.Serialization.XmlAttribute()]
        //False to send to web browser
        public bool SupportedInApp { get; set; }

        /// <summary>
        /// Child categories, so categories form a tree of any depth.
        /// </summary>
        [XmlArray("Categories"), XmlArrayItem("Category")]
        public List<CategoryLabel> Categories { get; set; }

        //Helper method to get value in local attribute list
        private string GetLocalizedValue()
        {
            // Looks for an extra attribute whose name contains "label_" plus the app language,
            // e.g. "label_FR". If none matches it tries "label_EN", and otherwise returns an empty
            // string. The first match wins.
            string LocalizeLabel = "label_" + Cyrofen.Utilities.AppBoxInfo.GetInstance().AppLangDir;

            if (XAttributes.Exists(x => x.Name.Contains(LocalizeLabel)))
                return XAttributes.Find(x => x.Name.Contains(LocalizeLabel)).Value;

            LocalizeLabel = "label_"+ "EN";
            if (XAttributes.Exists(x => x.Name.Contains(LocalizeLabel)))
                return XAttributes.Find(x => x.Name.Contains(LocalizeLabel)).Value;

            return "";
        }

        // 
        // Overridden ToString
        // 
        public override string ToString()
        {
            // Lists that show the object itself display the localized caption, the same text as
            // CategoryCaption.
            return this.GetLocalizedValue();
        }

        [System.Xml.Serialization.XmlIgnore]
        // Caption property
        public string CategoryCaption
        {
            get { return this.GetLocalizedValue(); }
        }
    }
}

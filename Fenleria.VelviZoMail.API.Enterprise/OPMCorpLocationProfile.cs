/*
 * Holds one corporate location profile: its identity, name, version, comments, visibility flags
 * and a tree of profile items. Settable values raise PropertyChanged when they change, so bound
 * views can refresh. The parameterless constructor makes a new, unsaved profile; the other two
 * describe a profile that already exists, with or without its schema document.
 * LoadProfileSchemaFromXml reads the profile's attributes and builds the Items tree from
 * categoryFolder and corpLocation elements, and GetProfileSchemaAsXml writes that tree back out.
 * After a save, callers reset the modified and new flags through
 * NotifyProfileThatModificationsHaveBeenSaved.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;

using Fenleria.VelviZoMail.API.Core;

namespace Fenleria.VelviZoMail.API.Enterprise
{
    public class OPMCorpLocationProfile : INotifyPropertyChanged
    {
        /// <summary>
        /// Every constructor assigns this again, and LoadProfileSchemaFromXml replaces it when it
        /// finds a corpProfile element.
        /// </summary>
        private System.Guid _id = new System.Guid();
        private string _name = null;
        /// <summary>
        /// Set by every property setter when a value changes; cleared by the constructors for
        /// existing profiles, by the IsModified setter or by
        /// NotifyProfileThatModificationsHaveBeenSaved.
        /// </summary>
        private bool _isModified = false;
        private int _version = 0;
        private bool _isProfileAvailableToEveryone;
        /// <summary>
        /// No constructor assigns this, so it stays null until the WhoSees setter is called.
        /// </summary>
        private Dictionary<string, string> _whoSees;
        private bool _isAdminProfile = false;
        private string _comments;
        private XmlDocument _profileSchemaXml = null;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises two events, the named property and then IsModified, because every caller has just
        /// set _isModified. With no handler attached, nothing is raised.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
                PropertyChanged(this, new PropertyChangedEventArgs("IsModified"));
            }
        }

        public string Name { 
            get { return _name; } 
            set 
            {
                // The equality check means assigning the current value neither marks the profile
                // modified nor raises events; the other guarded setters follow the same pattern.
                if (_name != value)
                {
                    _name = value;
                    _isModified = true;
                    NotifyPropertyChanged("Name");
                }
            }
        }
        public System.Guid Id { get { return _id; } }
        public int Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    _isModified = true;
                    NotifyPropertyChanged("Version");
                }
            }
        }

        public bool IsProfileAvailableToEveryone
        {
            get { return _isProfileAvailableToEveryone; }
            set
            {
                if (_isProfileAvailableToEveryone != value)
                {
                    _isProfileAvailableToEveryone = value;
                    _isModified = true;
                    NotifyPropertyChanged("IsProfileAvailableToEveryone");
                }
            }
        }

        /// <summary>
        /// Computed on each read and not named in any change event raised here.
        /// </summary>
        public string ProfileVisibility
        {
            get { 
                if (IsProfileAvailableToEveryone) return "Everyone";
                return "Specific Groups"; 
            }
        }

        public Dictionary<string, string> WhoSees {
            get { return _whoSees; }
            set
            {
                // Unlike the other setters there is no equality check, so even assigning the same
                // dictionary marks the profile modified. Edits made inside the dictionary are not
                // noticed.
                _whoSees = value;
                _isModified = true;
                NotifyPropertyChanged("WhoSees");
            }
        }

        public bool IsAdminProfile
        {
            get { return _isAdminProfile; }
            set
            {
                if (_isAdminProfile != value)
                {
                    _isAdminProfile = value;
                    _isModified = true;
                    NotifyPropertyChanged("IsAdminProfile");
                }
            }
        }

        public string Comments
        {
            get { return _comments; }
            set
            {
                if (_comments != value)
                {
                    _comments = value;
                    _isModified = true;
                    NotifyPropertyChanged("Comments");
                }
            }
        }

        /// <summary>
        /// Replaced only by the constructors and LoadProfileSchemaFromXml; GetProfileSchemaAsXml
        /// builds a separate document and leaves this one unchanged.
        /// </summary>
        public XmlDocument ProfileSchemaXml
        {
            get { return _profileSchemaXml; }
        }
        /// <summary>
        /// True after the parameterless or six-argument constructor, false after the five-argument
        /// one until LoadProfileSchemaFromXml runs.
        /// </summary>
        public bool IsProfileSchemaXmlLoaded { get; set; }
        public bool IsNewProfile { get; set; }
        /// <summary>
        /// Setting this raises IsModified twice, once as the named property and once from the
        /// helper.
        /// </summary>
        public bool IsModified
        {
            get { return _isModified; }
            set
            {
                _isModified = value;
                NotifyPropertyChanged("IsModified");
            }
        }

        /// <summary>
        /// Root of the item tree; category items hold their own nested Items. Only
        /// LoadProfileSchemaFromXml fills it, and it does not clear it first, so a second load adds
        /// to what is already there.
        /// </summary>
        public Collection<OPMCorpLocationProfileItem> Items = new Collection<OPMCorpLocationProfileItem>();


        /// <summary>
        /// A brand-new profile gets a fresh Guid, is visible to everyone, counts as modified and
        /// new, and gets an empty schema document counted as loaded. Its name stays null until set.
        /// </summary>
        public OPMCorpLocationProfile()
        {
            _id = System.Guid.NewGuid();
            _isAdminProfile = false;
            _isProfileAvailableToEveryone = true;
            _isModified = true;     
            IsNewProfile = true;
            IsProfileSchemaXmlLoaded = true;
            _profileSchemaXml = new XmlDocument();
            _profileSchemaXml.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><corporateLocationProfile></corporateLocationProfile>");
        }


        /// <summary>
        /// Describes a saved profile whose schema is fetched later; visibility is left at false and
        /// Items stays empty until LoadProfileSchemaFromXml is called.
        /// </summary>
        public OPMCorpLocationProfile(System.Guid profileId, string profileName, int profileVersion, string profileComment, bool isAdminProfile)
        {
            _id = profileId;
            _name = profileName;
            _version = profileVersion;
            _comments = profileComment;            
            IsProfileSchemaXmlLoaded = false;   //schema has not been loaded from xml yet
            _isAdminProfile = isAdminProfile;
            IsNewProfile = false;
            _isModified = false;

        }
        /// <summary>
        /// Stores the schema and marks it loaded, but does not build Items from it; only
        /// LoadProfileSchemaFromXml does that.
        /// </summary>
        public OPMCorpLocationProfile(System.Guid profileId, string profileName, int profileVersion, string profileComment, bool isAdminProfile, XmlDocument profileSchemaXml)
        {
            _id = profileId;
            _name = profileName;
            _version = profileVersion;
            _comments = profileComment;
            _profileSchemaXml = profileSchemaXml;
            IsProfileSchemaXmlLoaded = true;    //schema was provided during initialisation
            _isAdminProfile = isAdminProfile;
            IsNewProfile = false;
            _isModified = false;
        }

        /// <summary>
        /// Clears the flag through the field, so the setter's events are skipped, then raises
        /// IsModified and IsNewProfile once each, even when neither value changed.
        /// </summary>
        public void NotifyProfileThatModificationsHaveBeenSaved()
        {
            _isModified = false;
            if (IsNewProfile) IsNewProfile = false;
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("IsModified"));
                PropertyChanged(this, new PropertyChangedEventArgs("IsNewProfile"));
            }
        }

        /// <summary>
        /// The document counts as loaded even if it has no corpProfile element. Values are written
        /// straight to fields, so no change events fire and the modified flag is untouched.
        /// </summary>
        public void LoadProfileSchemaFromXml(XmlDocument profileSchemaXml)
        {
            _profileSchemaXml = profileSchemaXml;
            IsProfileSchemaXmlLoaded = true;

            //extract this profiles data
            XmlNode profileNode = _profileSchemaXml.SelectSingleNode("//corpProfile");
            if (profileNode != null)
            {
                // The id attribute carries a prefix before the Guid, as GetProfileSchemaAsXml
                // writes it, so only its last 36 characters are parsed; a shorter or unparsable
                // value throws.
                _id = GetProfileItemIdFromXmlIdValue(Utilities.GetXmlNodeAttributeValue(profileNode, "id", System.Guid.Empty.ToString()));
                _name = Utilities.GetXmlNodeAttributeValue(profileNode, "folderName", "");
                _comments = Utilities.GetXmlNodeAttributeValue(profileNode, "comments", "");
                    
                CreateProfileItemObjectFromXmlNodeRecursive(Items, profileNode);
            }
        }

        /// <summary>
        /// Walks the direct children of one node. Each categoryFolder becomes a category item, and
        /// the walk then recurses into that element, adding results to the category's own Items.
        /// Each corpLocation becomes one of four item types. Other elements, text and corpLocation
        /// types that are not recognised are skipped without error.
        /// </summary>
        private void CreateProfileItemObjectFromXmlNodeRecursive(Collection<OPMCorpLocationProfileItem> currentNodeItemsCollection, XmlNode currentNodeXml)
        {
            foreach (XmlNode node in currentNodeXml.ChildNodes)
            {
                if (node.LocalName == "categoryFolder")
                {
                    OPMCorpLocationProfileItemCategory catNode = new OPMCorpLocationProfileItemCategory(node);
                    currentNodeItemsCollection.Add(catNode);

                    if (node.ChildNodes != null && node.ChildNodes.Count > 0)
                    {
                        CreateProfileItemObjectFromXmlNodeRecursive(catNode.Items, node);
                    }
                }
                else if (node.LocalName == "corpLocation")
                {
                    // Lowercasing makes the match case-insensitive, so a type of "DocumentSet"
                    // still selects the document set item.
                    string nodeType = Utilities.GetXmlNodeAttributeValue(node, "type", string.Empty).ToLower();
                    switch(nodeType)
                    {
                        case "site":
                            currentNodeItemsCollection.Add(new OPMCorpLocationProfileItemSite(node));
                            break;
                        case "list":
                            currentNodeItemsCollection.Add(new OPMCorpLocationProfileItemList(node));
                            break;
                        case "folder":
                            currentNodeItemsCollection.Add(new OPMCorpLocationProfileItemFolder(node));
                            break;
                        case "documentset":
                            currentNodeItemsCollection.Add(new OPMCorpLocationProfileItemDocumentSet(node));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Create a new OPM_Corp_Location_Profile_Item_Object based on the XML defined in the 
        /// passed parameter.  It is expected that these items will be added to the relevent
        /// '.Items' collection by the outside caller.
        /// </summary>
        /// <param name="profileItemXml">A valid XmlNode that has already been verifed as a 
        /// corpProfileItem location</param>
        /// <returns>The new OPM_Corp_Location_Profile_Item_Object that was created</returns>
        public static OPMCorpLocationProfileItem CreateCorporateProfileItemObjectFromXmlNode(XmlNode profileItemXml)
        {
            // Makes the same choice as the recursive loader, but for one node and without walking
            // its children. It returns null for an element name or type that is not recognised, so
            // callers must check.
            OPMCorpLocationProfileItem newItem = null;

            if (profileItemXml.LocalName == "categoryFolder")
            {
                newItem = new OPMCorpLocationProfileItemCategory(profileItemXml);
            }
            else if (profileItemXml.LocalName == "corpLocation")
            {
                string nodeType = Utilities.GetXmlNodeAttributeValue(profileItemXml, "type", string.Empty).ToLower();
                switch (nodeType)
                {
                    case "site":
                        newItem = new OPMCorpLocationProfileItemSite(profileItemXml);
                        break;
                    case "list":
                        newItem = new OPMCorpLocationProfileItemList(profileItemXml);
                        break;
                    case "folder":
                        newItem = new OPMCorpLocationProfileItemFolder(profileItemXml);
                        break;
                    case "documentset":
                        newItem = new OPMCorpLocationProfileItemDocumentSet(profileItemXml);
                        break;
                }
            }
            return newItem;
        }

        /// <summary>
        /// Builds a fresh document on each call: a declaration, a corpLocations root and one
        /// corpProfile element, under which each item appends its own schema. Version, admin flag,
        /// visibility and WhoSees are not written.
        /// </summary>
        public XmlDocument GetProfileSchemaAsXml()
        {
            //create a new empty Schema document
            XmlDocument newCorpProfileSchemaXml = new XmlDocument();
            newCorpProfileSchemaXml.AppendChild(newCorpProfileSchemaXml.CreateXmlDeclaration("1.0", "UTF-8", null));

            XmlNode corpProfilesXml = newCorpProfileSchemaXml.CreateElement("corpLocations");
            newCorpProfileSchemaXml.AppendChild(corpProfilesXml);

            XmlNode corpProfileXml = newCorpProfileSchemaXml.CreateElement("corpProfile");
            Utilities.SetXmlNodeAttributeValue(corpProfileXml, "folderName", Name);
            // The prefix is 13 characters and Guid.ToString gives 36, so the value is 49
            // characters long; GetProfileItemIdFromXmlIdValue recovers the Guid by taking the last
            // 36.
            Utilities.SetXmlNodeAttributeValue(corpProfileXml, "id", "~CorpProfile~"+Id.ToString());
            Utilities.SetXmlNodeAttributeValue(corpProfileXml, "comments", _comments);                      
            
            corpProfilesXml.AppendChild(corpProfileXml);

            //recursively add the Items
            foreach(OPMCorpLocationProfileItem item in Items)
            {
                item.AddSchemaToXml(corpProfileXml);
            }
            return newCorpProfileSchemaXml;
        }

        /// <summary>
        /// Extracts the guid value from the xml attribute 'id' e.g. 'test6~Corp~cdee408e-c5bf-4f50-b94a-72b00882905f'
        /// </summary>
        /// <param name="xmlIdValue"></param>
        /// <returns></returns>
        public static System.Guid GetProfileItemIdFromXmlIdValue(string xmlIdValue)
        {
            // Takes the last 36 characters whatever comes before them. For a 49-character value
            // that is Substring(13, 36). If those characters are not a valid Guid, the Guid
            // constructor throws instead of this method's ArgumentException.
            if (xmlIdValue != null && xmlIdValue.Length >= 36)
            {
                string extractedGuidValue = xmlIdValue.Substring(xmlIdValue.Length - 36, 36);
                return new System.Guid(extractedGuidValue);
            }
            throw new System.ArgumentException("xmlIdValue is null or less than 36 characters");
        }
    }
}

/*
 * Defines the XmlSerializer shape of a translation table: a TranslationTable root with a Version
 * attribute and repeated Language and Item elements. Each Item holds repeated Translation and
 * Parameter elements. All types share one XML namespace, so elements in any other namespace are
 * not matched to these classes.
 */
using System.Xml.Serialization;

namespace Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation")]
    [System.Xml.Serialization.XmlRootAttribute("TranslationTable", Namespace="http://Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation", IsNullable=false)]
    public class ctTranslationTable {
        /// <summary>
        /// XmlElement on an array writes each entry as a sibling element with no wrapper; when the
        /// element is absent, the array is left null rather than empty.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Language")]
        public ctLanguage[] Language;
        
        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public ctTranslationItem[] Item;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Version;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation")]
    public class ctLanguage {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation")]
    public class ctParameter {
        
        /// <summary>
        /// Read as an integer attribute, so a non-numeric value makes deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Index;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Ref;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation")]
    public class ctTranslation {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Language;
        
        /// <summary>
        /// Content is an attribute, not element text, so it must be escaped as attribute text.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Content;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Zallevia.FCT.PlugInImplementation.SBOX_M.Base.Translation")]
    public class ctTranslationItem {
        
        [System.Xml.Serialization.XmlElementAttribute("Translation")]
        public ctTranslation[] Translation;
        
        [System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public ctParameter[] Parameter;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID;
    }
}

/*
 * One site entry from the XML list: host fragment, page encoding, rules.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MicroTwit
{
    [XmlRoot("ImageFromWeb")]
    public class ImageFromWeb
    {
        public String domain;
        public String encode;
        public List<String> rule;
    }
}

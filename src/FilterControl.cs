/*
 * Decides whether a tweet matches any user-defined filter and keeps the icon and background
 * numbers of the first one that does. Filters are kept as a JSON array in the FILTER_LIST setting.
 * jsonToFilter and filterToJson convert between that text and a collection of Filter objects, and
 * isMatchFilter parses the setting anew on each call. The what and where fields hold the ordinals
 * of the WHAT and WHERE enums, which getWhatString and getWhereString turn into localized labels.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using log4net;
using System.Reflection;
using System.Windows.Media;
using System.IO;
using System.Text;

namespace MicroTwit
{
    /// <summary>
    /// JSON member names match the property names, so stored filter lists use the keys what, where,
    /// content, icon and background.
    /// </summary>
    [DataContract]
    public class Filter
    {
        [DataMember(Name = "what")]
        public int what { get; set; }

        [DataMember(Name = "where")]
        public int where { get; set; }

        [DataMember(Name = "content")]
        public string content { get; set; }

        [DataMember(Name = "icon")]
        public int icon { get; set; }

        [DataMember(Name = "background")]
        public int background { get; set; }
    }

    class FilterControl
    {
        internal const int NO_MATCH = -1;
        ILog log4net = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        internal enum WHAT
        {
            EQUAL,
            INCLUDE
        }

        internal enum WHERE
        {
            SCREENNAME,
            TWEET,
        }

        /// <summary>
        /// Set by isMatchFilter: NO_MATCH unless the last call returned true, in which case they
        /// hold that filter's icon and background numbers.
        /// </summary>
        internal int FoundIconNo { set; get; }
        internal int FoundBackgroundNo { set; get; }

        internal string getWhatString(int what)
        {
            string temp = null;
            switch (what)
            {
                case (int)WHAT.EQUAL:
                    temp = Properties.Resources.ItemWhatEqual;
                    break;
                case (int)WHAT.INCLUDE:
                    temp = Properties.Resources.ItemWhatInclude;
                    break;
            }
            return temp;
        }

        internal string getWhereString(int where)
        {
            string temp = null;
            switch (where)
            {
                case (int)WHERE.SCREENNAME:
                    temp = Properties.Resources.ItemWhereScreenName;
                    break;
                case (int)WHERE.TWEET:
                    temp = Properties.Resources.ItemWhereTweet;
                    break;
            }
            return temp;
        }

        /// <summary>
        /// Treats color as an index into the public static properties of the WPF Brushes class and
        /// returns that property's name; negative values give null.
        /// </summary>
        internal string getColorString(int color)
        {
            if (color >= 0)
            {
                var brushes = typeof(Brushes).GetProperties();
                return brushes[color].Name;
            }
            return null;
        }

        internal bool isMatchFilter(TweetBase tweet)
        {
            bool match = false;
            FoundIconNo = NO_MATCH;
            FoundBackgroundNo = NO_MATCH;

            // Filters are tried in stored order and the loop stops at the first match, so earlier
            // filters take precedence over later ones.
            foreach (Filter filter in jsonToFilter(Properties.Settings.Default.FILTER_LIST))
            {
                string com = null;
                switch (filter.where)
                {
                    case (int)WHERE.SCREENNAME:
                        com = tweet.ScreenName;
                        break;
                    case (int)WHERE.TWEET:
                        com = tweet.Text;
                        break;
                }

                switch (filter.what)
                {
                    case (int)WHAT.EQUAL:
                        // Equals and Contains compare ordinally, so matching is case-sensitive;
                        // EQUAL needs the whole screen name or text to equal content exactly.
                        match = com.Equals(filter.content);
                        break;
                    case (int)WHAT.INCLUDE:
                        match = com.Contains(filter.content);
                        break;
                }

                if (match)
                {
                    FoundIconNo = filter.icon;
                    FoundBackgroundNo = filter.background;
                    break;
                }
            }
            return match;
        }

        /// <summary>
        /// Returns an empty collection when the JSON fails to parse or deserializes to null, after
        /// logging any exception, so callers can iterate the result without checking.
        /// </summary>
        internal ObservableCollection<Filter> jsonToFilter(string json)
        {
            ObservableCollection<Filter> temp = new ObservableCollection<Filter>();
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(ObservableCollection<Filter>));

            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json));
            try
            {
                ObservableCollection<Filter> filter = (ObservableCollection<Filter>)ser.ReadObject(ms);
                if (filter != null)
                {
                    temp = filter;
                }
                filter = null;
            }
            catch (Exception ex)
            {
                log4net.Warn(ex.Message);
            }
            ms.Dispose();
            ms = null;
            ser = null;

            return temp;
        }

        /// <summary>
        /// Writes the collection as UTF-8 JSON, rewinds the stream and reads it back with
        /// StreamReader's default UTF-8 decoding; the result can be passed back to jsonToFilter.
        /// </summary>
        internal string filterToJson(ObservableCollection<Filter> filter)
        {
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(ObservableCollection<Filter>));
            ser.WriteObject(ms, filter);
            ms.Position = 0;

            StreamReader sr = new StreamReader(ms);
            string temp = sr.ReadToEnd();
            sr.Dispose();
            ms.Dispose();
            ms = null;

            return temp;
        }
    }
}

/*
 * Reads the account list stored as JSON in the ACCOUNTS setting into an ObservableCollection when
 * constructed, and hands out entries by index. accountItemsToJson writes a collection with the
 * same serializer type, so its output is the format jsonToAccountItems reads; this class does not
 * store that text itself.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace MicroTwit.Preferences
{
    internal class AccountItemsControl
    {
        ObservableCollection<AccountItems> items;

        private readonly log4net.ILog log4net = global::log4net.LogManager.GetLogger(
                System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        internal AccountItemsControl()
        {
            items = jsonToAccountItems(Properties.Settings.Default.ACCOUNTS);
        }

        internal AccountItems getAccountItem(int instance)
        {
            // Indexes at or above Count give null instead of throwing; a negative index is passed
            // straight to the collection indexer.
            if (items.Count <= instance)
                return null;
            return items[instance];
        }

        internal int Count()
        {
            return items.Count;
        }

        internal ObservableCollection<AccountItems> jsonToAccountItems(string json)
        {
            ObservableCollection<AccountItems> accountsList = new ObservableCollection<AccountItems>();
            DataContractJsonSerializer currentUserSerializer = new DataContractJsonSerializer(typeof(ObservableCollection<AccountItems>));
            MemoryStream serialized = new MemoryStream(Encoding.UTF8.GetBytes(json));
            // Any exception from parsing, such as malformed JSON, is logged at Warn level and the
            // empty collection made above is returned, so the result is never null.
            try
            {
                ObservableCollection<AccountItems> serializedUsers = (ObservableCollection<AccountItems>)currentUserSerializer.ReadObject(serialized);
                // A JSON null deserializes to null and also leaves the empty list in place.
                if (serializedUsers != null) accountsList = serializedUsers;
                serializedUsers = null;
            }
            catch (System.Exception ex)
            {
                log4net.Warn(ex.Message);
            }
            serialized.Dispose();
            serialized = null;
            currentUserSerializer = null;
            return accountsList;
        }

        internal string accountItemsToJson(ObservableCollection<AccountItems> items)
        {
            MemoryStream memoryStream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ObservableCollection<AccountItems>));
            serializer.WriteObject(memoryStream, items);
            // Rewind after writing so the reader starts at the first byte rather than at the end
            // of the stream.
            memoryStream.Position = 0;
            StreamReader stream = new StreamReader(memoryStream);
            string resultStr = stream.ReadToEnd();
            stream.Dispose();
            memoryStream.Dispose();
            memoryStream = null;
            return resultStr;

        }
    }
}

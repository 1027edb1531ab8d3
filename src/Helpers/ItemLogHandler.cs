/*
 * Keeps a log of ItemLog entries as one JSON array in the application setting JsonItemLog. Each
 * change reads the whole list, alters it and writes it back with Settings.Default.Save.
 */
using MobileScan.Models.ItemLog;
using MobileScan.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MobileScan.Helpers
{
    public class ItemLogHandler
    {
        /// <summary>
        /// Never returns null: a blank setting, text that fails to deserialize, or the JSON literal
        /// null all give an empty list.
        /// </summary>
        public static List<ItemLog> ReadItemLog()
        {

            var list = new List<ItemLog>();
            var items = (string)Settings.Default["JsonItemLog"];
            if (!string.IsNullOrWhiteSpace(items))
            {
                try
                {
                    list = JsonConvert.DeserializeObject<List<ItemLog>>(items);
                }
                catch (Exception)
                {
                    list = new List<ItemLog>();
                }
            }

            return list ?? new List<ItemLog>();
        }

        public static void AddItemLog(ItemLog item)
        {
            var list = ReadItemLog();
            list.Add(item);

            WriteItemLog(list);
        }
        public static void WriteItemLog(List<ItemLog> list)
        {
            Settings.Default["JsonItemLog"] = JsonConvert.SerializeObject(list);

            Settings.Default.Save();
        }
        public static void ClearItemLog()
        {
            WriteItemLog(new List<ItemLog>());
        }
    }
}

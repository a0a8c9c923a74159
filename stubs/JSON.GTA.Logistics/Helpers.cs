// Stand-in for the host program's logistics helpers: the carrier accounts it keeps, its mapping of
// shipping ways, and the messages it asks and shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using JSON.GTA.API.Contract;

namespace JSON.GTA.Logistics
{
    public static class LogisticsClientHelper
    {
        private static string AccountFile(LogisticsCompany company)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "JSON.GTA", "Logistics", company + ".account");
        }

        /// <summary>
        /// The account saved for the company, or null when none is.
        /// </summary>
        public static string[] Read(LogisticsCompany company)
        {
            string file = AccountFile(company);
            return File.Exists(file) ? File.ReadAllLines(file) : null;
        }

        public static void Save(LogisticsCompany company, string[] account)
        {
            string file = AccountFile(company);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, account);
        }

        /// <summary>
        /// Opens the address with the system's handler.
        /// </summary>
        public static void OpenUri(string uri)
        {
            Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
        }
    }

    public class LogisticsHelper
    {
        /// <summary>
        /// In the host, a dialog where the user maps the shop's shipping ways to the carrier's
        /// channels. This stand-in maps each way to the channel of the same name, else to the
        /// first channel, and gives null when there is no channel.
        /// </summary>
        public Dictionary<string, string> Mapping(ShopType shopType, LogisticsCompany company,
            string[] oldWays, string[] channelNames, bool showDialog)
        {
            if (channelNames.Length == 0)
                return null;
            return oldWays.ToDictionary(w => w, w => channelNames.Contains(w) ? w : channelNames[0]);
        }
    }

    /// <summary>
    /// The carrier's service can't be reached.
    /// </summary>
    public class NotFoundServiceException : Exception
    {
        public NotFoundServiceException() : base("The carrier's service can't be reached. Check the network and try again.")
        {
        }
    }

    /// <summary>
    /// The questions asked before an action on the orders.
    /// </summary>
    public static class Confirms
    {
        public const string SubmitCurrentItem = "Submit this order to the carrier?";
        public const string SubmitAllItems = "Submit all the orders to the carrier?";
        public const string ResetCurrentItem = "Discard the changes to this order?";
        public const string ResetAllItems = "Discard the changes to all the orders?";
        public const string RemoveCurrentItem = "Remove this order from the list?";
        public const string RemoveSubmitted = "Remove the submitted orders from the list?";
    }
}

namespace JSON.GTA
{
    public static class Lang
    {
        public const string LoadingShippingWays = "Loading the carrier's shipping ways…";
    }
}

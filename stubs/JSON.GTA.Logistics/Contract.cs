// Stand-in for the host program's plug-in contract: the host finds the ILogistics2 class in a
// carrier plug-in and hands it orders and packages.
using System.Collections.ObjectModel;
using JSON.GTA.Logistics;

namespace JSON.GTA.API.Contract
{
    /// <summary>
    /// A carrier plug-in, as the host calls it.
    /// </summary>
    public interface ILogistics2
    {
        LogisticsCompany Company { get; }

        bool CreateOrders(ReadOnlyCollection<LogisticsOrder2> datas, ShopType type);

        bool GetPrintLabels(LogisticsPackage[] packageList, ShopType type);
    }

    /// <summary>
    /// The shop that the orders come from.
    /// </summary>
    public enum ShopType
    {
        Ebay
    }

    /// <summary>
    /// A parcel already created at the carrier.
    /// </summary>
    public class LogisticsPackage
    {
        public string PackageCode { get; set; }
    }
}

// The host's part, as a short example: it finds the carrier plug-in's ILogistics2 class, hands it
// two orders to create parcels for, then asks for the parcels' labels, and prints what each call
// returned. Start it on Windows, with the stand-in service running and YLD_SERVICE_URL pointing at it.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using JSON.GTA.API.Contract;
using JSON.GTA.Logistics;

static class Program
{
    [STAThread]
    static void Main()
    {
        new Application();
        Assembly plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JSON.GTA.Logistics.YLD.dll"));
        Type type = plugin.GetTypes().First(t => typeof(ILogistics2).IsAssignableFrom(t) && !t.IsAbstract);
        ILogistics2 logistics = (ILogistics2)Activator.CreateInstance(type, true);

        LogisticsOrder2[] orders =
        {
            Order("1001", "Ann Lee", "1 Main St", "Springfield", "IL", "62701", "US", "Phone case", "手机壳"),
            Order("1002", "Ben Hall", "2 High St", "Leeds", "West Yorkshire", "LS1 4AP", "GB", "Scarf", "围巾"),
        };
        Console.WriteLine("CreateOrders: " + logistics.CreateOrders(new ReadOnlyCollection<LogisticsOrder2>(orders), ShopType.Ebay));
        foreach (LogisticsOrder2 order in orders.Where(o => o.NewLogistics != null))
            Console.WriteLine("  {0}: {1} by {2}, value {3}, {4} kg", order.Number, order.NewLogistics.TrackingNumber,
                order.NewLogistics.ShippingWay, order.NewLogistics.DeclaredValue, order.NewLogistics.Weight);

        LogisticsPackage[] packages = orders.Where(o => o.NewLogistics != null)
            .Select(o => new LogisticsPackage { PackageCode = o.NewLogistics.TrackingNumber }).ToArray();
        Console.WriteLine("GetPrintLabels: " + logistics.GetPrintLabels(packages, ShopType.Ebay));
        ((IDisposable)logistics).Dispose();
    }

    static LogisticsOrder2 Order(string number, string name, string street, string city, string province,
        string postcode, string countryCode, string product, string declareName)
    {
        return new LogisticsOrder2
        {
            Number = number,
            OldLogistics = new LogisticsResult2(null, "e邮宝", 0, 0, null, null, null, null),
            Receiver = new LogisticsReceiver
            {
                Name = name,
                Country = Country2Collection.Current.First(c => c.Code == countryCode),
                Street1 = street,
                City = city,
                Province = province,
                Postcode = postcode,
                Tel = "555-0100",
            },
            Products = new[] { new OrderProduct { Name = product, DeclareName = declareName, Amount = 5, Weight = 0.3, Count = 1 } },
        };
    }
}

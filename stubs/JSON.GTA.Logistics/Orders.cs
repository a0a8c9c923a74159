// Stand-in for the host program's order model, as the host hands it to a carrier plug-in.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace JSON.GTA.Logistics
{
    public enum LogisticsCompany
    {
        YLD,
        XLBYLD
    }

    /// <summary>
    /// An order of the host's.
    /// </summary>
    public class LogisticsOrder2
    {
        public string Number { get; set; }
        public string Remark { get; set; }
        public LogisticsReceiver Receiver { get; set; }
        public OrderProduct[] Products { get; set; }
        /// <summary>
        /// The shipping the shop asked for.
        /// </summary>
        public LogisticsResult2 OldLogistics { get; set; }
        /// <summary>
        /// The parcel a carrier plug-in created for the order.
        /// </summary>
        public LogisticsResult2 NewLogistics { get; set; }
    }

    public class LogisticsReceiver
    {
        public string Name { get; set; }
        public Country2 Country { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Tel { get; set; }
        public string Mobile { get; set; }
        public string Postcode { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// A parcel's tracking number and shipping way. The host's record carries four more details,
    /// which this plug-in leaves null and this stand-in does not keep.
    /// </summary>
    public class LogisticsResult2
    {
        public LogisticsResult2(string trackingNumber, string shippingWay, double declaredValue, double weight,
            string labelUri, string trackingUri, string barcode, string remark)
        {
            TrackingNumber = trackingNumber;
            ShippingWay = shippingWay;
            DeclaredValue = declaredValue;
            Weight = weight;
        }

        public string TrackingNumber { get; private set; }
        public string ShippingWay { get; private set; }
        public double DeclaredValue { get; private set; }
        public double Weight { get; private set; }
    }

    /// <summary>
    /// A customs line of an order: what is declared to the carrier.
    /// </summary>
    public class OrderProduct : INotifyPropertyChanged
    {
        private string name;
        private string declareName;
        private double amount;
        private double weight;
        private int count;

        public OrderProduct()
        {
        }

        /// <summary>
        /// A copy of an order's line, to be edited without changing the order.
        /// </summary>
        public OrderProduct(OrderProduct source)
        {
            name = source.Name;
            declareName = source.DeclareName;
            amount = source.Amount;
            weight = source.Weight;
            count = source.Count;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get { return name; } set { Set(ref name, value); } }
        public string DeclareName { get { return declareName; } set { Set(ref declareName, value); } }
        /// <summary>
        /// The declared value of one piece.
        /// </summary>
        public double Amount { get { return amount; } set { Set(ref amount, value); } }
        /// <summary>
        /// The weight of one piece, in kilograms.
        /// </summary>
        public double Weight { get { return weight; } set { Set(ref weight, value); } }
        public int Count { get { return count; } set { Set(ref count, value); } }

        /// <summary>
        /// Why the line can't be declared; empty when it can.
        /// </summary>
        public string Error
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name))
                    return "A customs line needs a declared name.";
                if (Count < 1)
                    return "A customs line needs at least one piece.";
                if (Amount <= 0)
                    return "A customs line needs a declared value above 0.";
                if (Weight <= 0)
                    return "A customs line needs a weight above 0.";
                return string.Empty;
            }
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class Country2
    {
        public Country2(string code, string name)
        {
            Code = code;
            Name = name;
        }

        /// <summary>
        /// The upper-case two-letter code.
        /// </summary>
        public string Code { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>
    /// The countries and regions that the framework's culture data knows, by name.
    /// </summary>
    public class Country2Collection : ReadOnlyCollection<Country2>
    {
        private Country2Collection(IList<Country2> list) : base(list)
        {
        }

        public static Country2Collection Current { get; } = new Country2Collection(
            CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(c => new RegionInfo(c.Name))
                .Where(r => r.TwoLetterISORegionName.Length == 2)
                .GroupBy(r => r.TwoLetterISORegionName)
                .Select(g => new Country2(g.Key, g.First().EnglishName))
                .OrderBy(c => c.Name)
                .ToList());
    }
}

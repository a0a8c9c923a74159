/*
 * Starts a local carrier service on a free loopback port, points the plug-in at it through
 * environment variables, logs in once and saves the login with its token, then drives ViewModels
 * against orders built from YLDOrderTests.Source. Through IClassFixture, one CarrierFixture serves
 * every test in SubmitTests, and its Dispose stops the service. The tests cover four cases: a
 * successful submit stores the parcel, and a second submit is refused; the request body carries
 * the edited name, the declared name and the two-letter country code; an empty field or a zero
 * count blocks submission; a batch submit still tries each order.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Web;
using Xunit;
using YLDService;

namespace JSON.GTA.Logistics.YLD.Tests
{
    /// <summary>
    /// The carrier's stand-in service on this machine, with a saved login, as the plug-in finds
    /// them after LoginWindow.
    /// </summary>
    public sealed class CarrierFixture : IDisposable
    {
        /// <summary>
        /// The service knows the single user alice with password secret, which the login below
        /// uses.
        /// </summary>
        private readonly CarrierService service = new(new Dictionary<string, string> { ["alice"] = "secret" });

        public CarrierFixture()
        {
            // Port 0 makes the system pick a free port, which is read back and then released so
            // the service can bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            service.Start(port);
            string url = $"http://localhost:{port}";
            Environment.SetEnvironmentVariable("YLD_SERVICE_URL", url);
            // Both variables are set before the login is saved, so the save sees the service URL
            // and a fresh temporary config directory.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);

            // A constructor cannot await, so the login reply is read with Result; its map.apiToken
            // holds the token.
            string reply = new HttpClient().GetStringAsync(url + "/parcelsApiService/loginUser/alice/secret").Result;
            // Saves the user name, the password and the token, in that order.
            LogisticsClientHelper.Save(LogisticsCompany.XLBYLD, new[] { "alice", "secret", (string)JsonNode.Parse(reply)["map"]["apiToken"] });
        }

        public void Dispose()
        {
            service.Stop();
        }
    }

    public class SubmitTests : IClassFixture<CarrierFixture>
    {
        // CreateOrder builds the view model with its window, which needs WPF; Submit uses neither.
        private readonly ViewModels viewModels = (ViewModels)RuntimeHelpers.GetUninitializedObject(typeof(ViewModels));

        private static YLDOrder Order(string shipCode = "EUB")
        {
            // EUB is the channel code the service accepts; passing NONE makes it refuse the order.
            return new YLDOrder(YLDOrderTests.Source()) { TypeCode = new MyTypes("e邮宝", shipCode) };
        }

        [Fact]
        public void Submit_creates_the_parcel_once()
        {
            YLDOrder order = Order();

            Assert.True(viewModels.Submit(order));

            LogisticsResult2 parcel = order.Source.NewLogistics;
            Assert.True(order.IsSubmitted);
            Assert.StartsWith("YLD", parcel.TrackingNumber);
            Assert.Equal("e邮宝", parcel.ShippingWay);
            // Ten is Amount 5 times Count 2, and 0.6 is Weight 0.3 times Count 2.
            Assert.Equal(10.0, parcel.DeclaredValue, 6);
            Assert.Equal(0.6, parcel.Weight, 6);
            // A second submit of the same order returns false and leaves the stored parcel as the
            // same instance.
            Assert.False(viewModels.Submit(order));
            Assert.Same(parcel, order.Source.NewLogistics);
        }

        [Fact]
        public void The_parcel_carries_the_edited_name_the_declared_name_and_the_two_letter_code()
        {
            YLDOrder order = Order();
            order.ContainProduct[0].Name = "Phone cover";
            order.Country = new Country2("SRB", "Serbia");

            // The body builder is private, so it is reached by reflection.
            string data = (string)typeof(ViewModels).GetMethod("GetJsonDataStr", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(viewModels, new object[] { order });

            Assert.StartsWith("data=[", data);
            // The prefix and the closing bracket are cut off before URL-decoding, leaving the one
            // parcel object.
            JsonNode parcel = JsonNode.Parse(HttpUtility.UrlDecode(data["data=[".Length..^1]));
            // Serbia's three-letter code SRB must arrive as RS.
            Assert.Equal("RS", (string)parcel["desCode"]);
            Assert.Equal("Phone cover", (string)parcel["detaillist"][0]["apdescription"]);
            Assert.Equal("手机壳", (string)parcel["detaillist"][0]["customsArticleName"]);
        }

        [Theory]
        [InlineData("order")]
        [InlineData("line")]
        public void Submit_refuses_an_empty_required_field_or_an_undeclarable_line(string fault)
        {
            YLDOrder order = Order();
            if (fault == "order")
                order.Tel = "";
            else
                order.ContainProduct[0].Count = 0;

            Assert.False(viewModels.Submit(order));

            // An empty field and a zero count give the same message.
            Assert.Equal("有必填字段未输入，请输入后再提交！", order.ErrorMessage);
            Assert.Null(order.Source.NewLogistics);
        }

        [Fact]
        public void Submit_all_tries_every_order_and_keeps_the_carriers_refusal()
        {
            YLDOrder refused = Order("NONE");
            YLDOrder accepted = Order();

            // Returns false because one order was refused, yet the accepted order is still
            // submitted.
            Assert.False(viewModels.Submit(new[] { refused, accepted }));

            Assert.Equal("Missing or wrong: shipCode", refused.ErrorMessage);
            Assert.False(refused.IsSubmitted);
            Assert.True(accepted.IsSubmitted);
        }
    }
}

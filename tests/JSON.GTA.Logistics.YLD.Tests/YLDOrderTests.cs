/*
 * Builds a fixed source order and checks how YLDOrder copies it, reports empty required fields and
 * resets its edits.
 */
using Xunit;

namespace JSON.GTA.Logistics.YLD.Tests
{
    public class YLDOrderTests
    {
        /// <summary>
        /// Each call returns a new order, so edits in one test never reach another; SubmitTests
        /// uses it too.
        /// </summary>
        internal static LogisticsOrder2 Source()
        {
            return new LogisticsOrder2
            {
                Number = "1001",
                OldLogistics = new LogisticsResult2("OLD1", "ePacket", 0, 0, null, null, null, null),
                Receiver = new LogisticsReceiver
                {
                    Name = "Ann Lee",
                    Country = Country2Collection.Current.First(c => c.Code == "US"),
                    Street1 = "1 Main St",
                    City = "Springfield",
                    Province = "IL",
                    Postcode = "62701",
                    Tel = "555-0100",
                },
                Products = new[] { new OrderProduct { Name = "Phone case", DeclareName = "手机壳", Amount = 5, Weight = 0.3, Count = 2 } },
            };
        }

        [Fact]
        public void Error_names_exactly_the_empty_required_fields()
        {
            LogisticsOrder2 source = Source();
            source.Receiver.Tel = "";
            // A postcode of only a space counts as empty.
            source.Receiver.Postcode = " ";
            // A channel whose code is empty counts as none; Addr2, Phone and Email are not required.
            var order = new YLDOrder(source) { TypeCode = new MyTypes("e邮宝", "") };

            string[] required = { "FullName", "TypeCode", "OrderNo", "Addr1", "State", "City", "Zip", "Tel" };
            // The indexer returns an empty string for a valid field and text for an invalid one,
            // so exactly TypeCode, Zip and Tel fail here.
            Assert.Equal(new[] { "TypeCode", "Zip", "Tel" }, required.Where(f => order[f] != "").ToArray());
            // Error holds one line per failing field, so three failures give three lines.
            Assert.Equal(3, order.Error.Split(Environment.NewLine).Length);

            order.TypeCode = new MyTypes("e邮宝", "EUB");
            order.Zip = "62701";
            order.Tel = "555-0100";
            Assert.Equal("", order.Error);
        }

        [Fact]
        public void Reset_copies_the_source_again_and_keeps_the_channel()
        {
            LogisticsOrder2 source = Source();
            var channel = new MyTypes("e邮宝", "EUB");
            var order = new YLDOrder(source) { TypeCode = channel };
            order.FullName = "Someone else";
            order.ContainProduct[0].Name = "Edited";
            order.ContainProduct.Add(new OrderProduct());
            // Edits to the order leave the source product untouched.
            Assert.Equal("Phone case", source.Products[0].Name);

            order.reset();

            Assert.Equal("Ann Lee", order.FullName);
            // Reset drops the added product and restores the original name.
            Assert.Equal("Phone case", Assert.Single(order.ContainProduct).Name);
            // The channel is not taken from the source, and reset keeps the same instance.
            Assert.Same(channel, order.TypeCode);
        }
    }
}

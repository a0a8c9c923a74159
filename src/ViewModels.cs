/*
 * Backs the order-creation window: it wraps each source order in a YLDOrder, loads the shipping
 * channels once the window has loaded, maps each order's old shipping way onto a channel and sends
 * orders to the parcel service. Channel loading runs through ThreadProxy from the window's Loaded
 * event; GetLogisticsWayCallback then stores Channels and calls MappingWays, so mapping needs
 * Channels to be set first. Submit serializes an order into the query string of an addParcels
 * request and, on success, writes the tracking number and totals back to the source order and
 * marks it submitted. IsWaiting and WaitMessage tell the window while work runs, and account[2]
 * from Helper.GetAccount goes into every request path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using JSON.GTA.Utilities;
using System.Windows;
using Newtonsoft.Json.Linq;
using System.Web;
using JSON.GTA.API.Contract;


namespace JSON.GTA.Logistics.YLD
{
    /// <summary>
    /// 裕利德物流数据上下文。
    /// </summary>
    class ViewModels : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性改变事件的实现。
        /// </summary>
        [field: NonSerialized()]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// 属性改变。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                _propertyChanged += value;
            }
            remove
            {
                _propertyChanged -= value;
            }
        }
        /// <summary>
        /// 属性改变。
        /// </summary>
        /// <param name="propertyName">属性名称。</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local so a handler removed between the null check and
            // the call cannot leave a null to invoke.
            PropertyChangedEventHandler propertyChanged = _propertyChanged;

            if (propertyChanged != null)
            {

                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string _waitMessage;
        /// <summary>
        /// 获取或设置等待提示消息。
        /// </summary>
        public string WaitMessage
        {
            get { return _waitMessage; }
            set
            {
                // Only a real change raises PropertyChanged, so setting the same text twice
                // notifies once.
                if (_waitMessage != value)
                {
                    _waitMessage = value;
                    OnPropertyChanged("WaitMessage");
                }
            }
        }

        private bool _isWaiting;
        /// <summary>
        /// 获取或设置是否等待。
        /// </summary>
        public bool IsWaiting
        {
            get { return _isWaiting; }
            set
            {
                if (_isWaiting != value)
                {
                    _isWaiting = value;
                    OnPropertyChanged("IsWaiting");
                }
            }
        }
        /// <summary>
        /// 初始化类型为 ViewModels 的新实例。
        /// </summary>
        public ViewModels(CreateOrder createOrder, System.Collections.ObjectModel.ReadOnlyCollection<LogisticsOrder2> datas,ShopType type)
        {
            this.createOrder = createOrder;
            Source = datas;
            ShopType = type;
            #region 初始化订单

            List<YLDOrder> orders = new List<YLDOrder>();

            // One YLDOrder per source order, in the same order; the YLDOrder constructor throws on
            // a null item.
            foreach (var item in datas)
            {
                orders.Add(new YLDOrder(item));
            }
            Orders = new ObservableCollection<YLDOrder>(orders);

            #endregion
            // The channel request starts only when the window raises Loaded, not while the view
            // model is being built.
            this.createOrder.Loaded += new RoutedEventHandler(createOrder_Loaded);
        }

        void createOrder_Loaded(object sender, RoutedEventArgs e)
        {
            ThreadProxy.Execute(
                GetLogisticsWays,
                GetLogisticsWayCallback
            );

        }
        #region 请求方式
        /// <summary>
        /// 获取物流方式。
        /// </summary>
        private MyTypes[] GetLogisticsWays()
        {
            // Both values are reset in the finally block, on every return and on any exception.
            IsWaiting = true;

            WaitMessage = JSON.GTA.Lang.LoadingShippingWays;

            try
            {
                // When the login check fails, the method falls through to the final return null.
                if (Helper.ValidationLogin())
                {
                    string[] account = Helper.GetAccount();
                    using (WebClient wClient = new WebClient())
                    {

                        //网络错误
                        JObject response;
                        // Any failure to download or parse the reply is rethrown as
                        // NotFoundServiceException, so the callback sees that type and not a
                        // WebException.
                        try
                        {
                            response = JObject.Parse(Encoding.UTF8.GetString(wClient.DownloadData(Helper.GetYLDUrl + "/parcelsApiService/queryShipType/" + account[2])));
                        }
                        catch
                        {
                            throw new NotFoundServiceException();

                        }
                        // success is compared as lower-cased text, so "true" and "True" both pass.
                        if (response["success"].Value<string>().ToLower() == "true")
                        {
                            #region 通过
                            // The map object's text is cut after its first colon and before its
                            // last closing brace, leaving the value of its first property:
                            // {"list":[{...}]} becomes [{...}]. This works only when map holds
                            // that one array-valued property.
                            string info = response["map"].Value<JObject>().ToString();
                            info = info.Substring(info.IndexOf(":") + 1);
                            info = info.Substring(0, info.LastIndexOf("}"));
                            JArray array = JArray.Parse(info);
                            List<MyTypes> returnList = new List<MyTypes>();
                            foreach (var item in array)
                            {
                                IDictionary<string, JToken> dictionary = item as IDictionary<string, JToken>;
                                // A channel missing shipCode or shipName keeps an empty string for
                                // it instead of failing.
                                string shipCode = string.Empty;
                                string shipName = string.Empty;
                                foreach (var ob in dictionary)
                                {

                                    if (ob.Key == "shipCode")
                                        shipCode = ob.Value.ToString();

                                    if (ob.Key == "shipName")
                                        shipName = ob.Value.ToString();
                                }
                                // shipName becomes the shown Name and shipCode the Value later
                                // sent as the order's shipCode.
                                returnList.Add(new MyTypes(shipName, shipCode));
                            }

                            return returnList.ToArray();
                            #endregion
                        }
                        else
                        {
                            // Only on the exact LoginFailedMessage text, and only when the login
                            // window returns true, is a fresh load queued through ThreadProxy;
                            // this run returns null, so its own callback changes nothing and the
                            // new run supplies the channels.
                            if (response["errorMsg"].Value<string>() == LoginFailedMessage && LoginWindow.ShowWindow())
                            {
                                ThreadProxy.Execute(
                                      GetLogisticsWays,
                                      GetLogisticsWayCallback
                                  );        
                            }
                            return null;
                        }
                    }
                }
            }
            finally
            {
                IsWaiting = false;
                WaitMessage = string.Empty;
            }

            return null;
        }
        /// <summary>
        /// Compared verbatim with the service's errorMsg and with exception messages, so any change
        /// to this text stops the re-login path from matching.
        /// </summary>
        private string LoginFailedMessage = "登录失败,请重新获取密钥";
        /// <summary>
        /// 获取物流方式回调。
        /// </summary>
        private void GetLogisticsWayCallback(ThreadProxyCallbackResult obj)
        {
            if (obj.HasError)
            {
                // A WebException carrying the login-failure text shows the login window and calls
                // GetLogisticsWays again directly, instead of closing the window.
                if (obj.Error is WebException && obj.Error.Message == LoginFailedMessage)
                {
                    LoginWindow.ShowWindow();
                    GetLogisticsWays();
                    return;
                }
                MessageBoxHelper.ShowDialogMessage(obj.Error.Message);
                // Any other error is shown and then closes the window with DialogResult false.
                createOrder.DialogResult = false;
            }
            else
            {
                MyTypes[] list = (MyTypes[])obj.Result;

                // A null list, from a failed login check or a rejected reply, leaves Channels and
                // the orders' TypeCode as they were.
                if (list != null)
                {
                    Channels = new ReadOnlyCollection<MyTypes>(list);

                    MappingWays();
                }
            }
        }
        /// <summary>
        /// Reads Channels and Source, so it must run after Channels is set, as
        /// GetLogisticsWayCallback does. LogisticsHelper.Mapping gets the distinct old shipping
        /// ways and the channel names and returns a dictionary from old way to channel name.
        /// </summary>
        public void MappingWays()
        {

            // 映射。
            Dictionary<string, string> result = new LogisticsHelper().Mapping(
                ShopType,
                LogisticsCompany.YLD,
                Source.Select(s => s.OldLogistics.ShippingWay).Distinct().ToArray(),
                Channels.Select(c => c.Name).ToArray(),
                true
                );

            // A null mapping leaves every order's TypeCode unchanged.
            if (result != null)
            {
                // 映射后设置各订单的物流方式。
                foreach (var item in Orders)
                {
                    // An order whose old shipping way is not a key throws KeyNotFoundException,
                    // and a mapped name with no matching channel throws InvalidOperationException
                    // from First.
                    item.TypeCode = Channels.First(
                            p => p.Name == result[item.Source.OldLogistics.ShippingWay]);
                }
            }
        }
        #endregion

        /// <summary>
        /// 窗口实例。
        /// </summary>
        private CreateOrder createOrder;

        /// <summary>
        /// 源订单列表。
        /// </summary>
        private ReadOnlyCollection<LogisticsOrder2> Source;

        /// <summary>
        /// 源商店分类。
        /// </summary>
        private ShopType ShopType;


        /// <summary>
        /// 格式化模式。
        /// </summary>
        private const string encodedQuote = "%22";

        /// <summary>
        /// 裕利德订单列表。
        /// </summary>
        public ObservableCollection<YLDOrder> Orders
        {
            get;
            private set;
        }

        private ReadOnlyCollection<MyTypes> _channels;
        /// <summary>
        /// 物流方式。
        /// </summary>
        public ReadOnlyCollection<MyTypes> Channels
        {
            get { return _channels; }
            set
            {
                // The check is by reference, so a new collection with the same items still raises
                // Channels.
                if (_channels == value) return;
                _channels = value;
                OnPropertyChanged("Channels");
            }
        }

        private IList<Country2> countrys;
        /// <summary>
        /// 初始化国家/地区列表。
        /// </summary>
        public IList<Country2> Countrys
        {
            get
            {
                if (countrys == null)
                {
                    // Country2Collection.Current is read on the first get and that list is kept
                    // for later calls.
                    countrys = Country2Collection.Current;
                }

                return countrys;
            }
        }

        /// <summary>
        /// 提交订单。
        /// </summary>
        /// <param name="order">要提交的订单。</param>
        internal bool Submit(YLDOrder order)
        {
            this.IsWaiting = true;
            // Runs on the calling thread, with IsWaiting raised around the call.
            var result = submit(order);
            this.IsWaiting = false;


            return result;
        }

        private bool submit(YLDOrder order)
        {
            string[] account = Helper.GetAccount();

            // An order already submitted is skipped and counts as false here; the array overload
            // still treats it as done through IsSubmitted.
            if (!order.IsSubmitted)
            {
                // The first non-blank product error replaces the order's own errors; the text only
                // decides whether the request is made.
                string errorString = order.Error;
                foreach (var item in order.ContainProduct)
                {
                    if (!string.IsNullOrWhiteSpace(item.Error))
                    {
                        errorString = item.Error;
                        break;
                    }
                }

                if (string.IsNullOrWhiteSpace(errorString))
                {
                    // GetJsonDataStr runs only after the checks above passed, which guarantees
                    // TypeCode is set and has a Value.
                    string data = GetJsonDataStr(order);

                    //格式化
                    data = data.Replace("\"", encodedQuote);

                    using (WebClient client = new WebClient())
                    {
                        try
                        {
                            // The order goes as a GET query:
                            // {base}/parcelsApiService/addParcels/{account[2]}?data=[...].
                            string result = Encoding.UTF8.GetString(client.DownloadData(string.Format("{0}/parcelsApiService/addParcels/{1}?{2}", Helper.GetYLDUrl, account[2], data)));
                            // The reply is expected to be an array holding one object; the text
                            // between the first "[" and the last "]" is that object, so
                            // [{"success":"true"}] gives {"success":"true"}.
                            result = result.Substring(result.IndexOf("[") + 1);
                            result = result.Substring(0, result.LastIndexOf("]"));
                            JObject response = JObject.Parse(result);
                            if (response["success"].Value<string>().ToLower() == "true")
                            {
                                string trackingNo = response["trackingNo"].Value<string>();

                                // declaredValue is the declared total value, the sum of Amount times
                                // Count. totalWeight is the total weight, the sum of Count times
                                // Weight. For 2 items at 5.0 each weighing 0.3, that gives 10.0
                                // and 0.6.
                                double declaredValue = 0;
                                double totalWeight = 0;
                                foreach (var item in order.ContainProduct)
                                {
                                    declaredValue = declaredValue + item.Amount * item.Count;
                                    totalWeight = totalWeight + item.Count * item.Weight;
                                }

                                // The source order receives the tracking number, the channel name
                                // and the two totals; the four remaining arguments are passed as
                                // null.
                                order.Source.NewLogistics = new LogisticsResult2(
                                   trackingNo,
                                   order.TypeCode.Name,
                                   declaredValue,
                                   totalWeight,
                                   null,
                                   null,
                                   null,
                                   null
                                   );

                                // Marking it submitted makes later submit calls skip this order.
                                order.IsSubmitted = true;
                                return true;
                            }
                            else
                            {
                                // The service's errorMsg is kept on the order, which also turns
                                // HasErrorMessage on.
                                order.ErrorMessage = response["errorMsg"].Value<string>();
                                return false;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from the request or from reading the reply ends up as
                            // the order's ErrorMessage and a false result.
                            order.ErrorMessage = ex.Message;
                            return false;
                        }
                    }
                }
                else
                {
                    // Reached when Error or a product error is non-blank.
                    order.ErrorMessage = "有必填字段未输入，请输入后再提交！";
                    return false;
                }
            }

            return false;
        }

        private string GetJsonDataStr(YLDOrder order)
        {
            YLDOrderForJson yldOrderInfo = new YLDOrderForJson();
            yldOrderInfo.orderNo = order.OrderNo;
            // shipCode carries the channel code and shipName its shown name, both from the
            // TypeCode chosen or mapped for this order.
            yldOrderInfo.shipCode = order.TypeCode.Value;
            yldOrderInfo.shipName = order.TypeCode.Name;
            yldOrderInfo.apname = order.FullName;
            // Throws when Country is null. GetCountryCode gives the upper-case two-letter code.
            yldOrderInfo.desCode = GetCountryCode(order.Country);
            yldOrderInfo.street1 = order.Addr1;
            yldOrderInfo.street2 = order.Addr2;
            yldOrderInfo.city = order.City;
            yldOrderInfo.province = order.State;
            yldOrderInfo.zipCode = order.Zip;
            yldOrderInfo.apTel = order.Tel;
            yldOrderInfo.apTel2 = order.Phone;
            yldOrderInfo.apemail = order.Email;

            List<YLDProductForJson> yldProductsList = new List<YLDProductForJson>();

            foreach (var item in order.ContainProduct)
            {
                YLDProductForJson yldProductInfo = new YLDProductForJson();
                // apdescription carries the name edited in the customs lines, customsArticleName
                // the declared name.
                yldProductInfo.apdescription = item.Name;
                yldProductInfo.customsArticleName = item.DeclareName;
                yldProductInfo.apquantity = item.Count;
                yldProductInfo.apvalue = item.Amount;
                yldProductInfo.apweight = item.Weight;
                yldProductsList.Add(yldProductInfo);
            }
            yldOrderInfo.detaillist = yldProductsList;

            string dataStr = SerializeHelper.Serialize<YLDOrderForJson>(yldOrderInfo, SerializeType.Json);
            StringBuilder rtnStr = new StringBuilder();
            // The URL-encoded JSON is wrapped as data=[...], the one query parameter addParcels
            // receives.
            rtnStr.Append("data=[");
            rtnStr.Append(HttpUtility.UrlEncode(dataStr));
            rtnStr.Append("]");

            return rtnStr.ToString();
        }

        public static string GetCountryCode(Country2 country)
        {
            // Only SRB is translated, to RS; every other code is passed through as Country2 holds
            // it.
            return country.Code == "SRB" ? "RS" : country.Code;
        }

        /// <summary>
        /// 提交订单列表
        /// </summary>
        /// <param name="orders">要提交的订单列表。</param>
        internal bool Submit(YLDOrder[] orders)
        {
            // Every order is attempted, and true is returned only when each one stands submitted
            // afterwards; a failure also shows through that order's ErrorMessage.
            bool result = true;
            this.IsWaiting = true;
            foreach (YLDOrder item in orders)
            {
                // submit(item) stands first so it runs for every order; with result first, &&
                // would skip all orders after the first failure.
                result = (submit(item) || item.IsSubmitted) && result;
            }
            this.IsWaiting = false;
            return result;

        }
    }

    /// <summary>
    /// Marked for data-contract serialization; GetJsonDataStr fills one per order and serializes it
    /// as JSON.
    /// </summary>
    [DataContract]
    public class YLDOrderForJson
    {
        /// <summary>
        /// 第三方单号
        /// </summary>
        [DataMember]
        public string orderNo { get; set; }
        /// <summary>
        /// 快递渠道类型代码（e邮宝，E特快，e速宝）
        /// </summary>
        [DataMember]
        public string shipCode { get; set; }
        /// <summary>
        /// 快递渠道类型名称（e邮宝，E特快，e速宝）
        /// </summary>
        [DataMember]
        public string shipName { get; set; }
        /// <summary>
        /// 收件人
        /// </summary>
        [DataMember]
        public string apname { get; set; }

	    /// <summary>
        /// 目的地国家代码（美国为：US  英国为 GB 总之为大写二字码）
        /// </summary>
        [DataMember]
        public string desCode { get; set; }
        /// <summary>
        /// 地址1
        /// </summary>
        [DataMember]
        public string street1 { get; set; }
        /// <summary>
        /// 地址2
        /// </summary>
        [DataMember]
        public string street2 { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        [DataMember]
        public string city { get; set; }
        /// <summary>
        /// 州/省/县
        /// </summary>
        [DataMember]
        public string province { get; set; }
        /// <summary>
        /// 邮编
        /// </summary>
        [DataMember]
        public string zipCode { get; set; }
        /// <summary>
        /// 收件人座机
        /// </summary>
        [DataMember]
        public string apTel { get; set; }
        /// <summary>
        /// 收件人手机
        /// </summary>
        [DataMember]
        public string apTel2 { get; set; }
        /// <summary>
        /// 收件人邮箱
        /// </summary>
        [DataMember]
        public string apemail { get; set; }
        /// <summary>
        /// 货物明细列表
        /// </summary>
        [DataMember]
        public List<YLDProductForJson> detaillist { get; set; }
    }
    /// <summary>
    /// 货物明细对象（用于创建包裹 Json）保存
    /// </summary>
    [DataContract]
    public class YLDProductForJson
    {
        /// <summary>
        /// 产品标题
        /// </summary>
        [DataMember]
        public string apdescription { get; set; }
        /// <summary>
        /// 件数
        /// </summary>
        [DataMember]
        public int apquantity { get; set; }
        /// <summary>
        /// 申报品名（开发中注意中英文问题）
        /// </summary>
        [DataMember]
        public string customsArticleName { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        [DataMember]
        public double? apvalue { get; set; }
        /// <summary>
        /// 公斤数
        /// </summary>
        [DataMember]
        public double? apweight { get; set; }
    }

}

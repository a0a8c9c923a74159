/*
 * Holds an editable, validated copy of one source order for the order-creation window. The
 * constructor keeps the source and calls reset, which copies the receiver's fields and products
 * into the bindable properties; each setter raises PropertyChanged only when the value really
 * changes. Validation goes through IDataErrorInfo: the indexer returns a required-field message
 * for eight properties, and Error joins them, which ViewModels.submit uses to decide whether to
 * send. After a request, submit records the outcome in ErrorMessage and IsSubmitted.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using JSON.GTA.Logistics.YLD.Properties;

namespace JSON.GTA.Logistics.YLD
{
    /// <summary>
    /// 表示裕利德创建物流订单的请求参数模型。
    /// </summary>
    public class YLDOrder : INotifyPropertyChanged, IDataErrorInfo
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
            // Copied to a local so a handler removed between the check and the call cannot leave a
            // null to invoke.
            PropertyChangedEventHandler propertyChanged = _propertyChanged;

            if (propertyChanged != null)
            {

                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private ObservableCollection<OrderProduct> _containProduct;
        public ObservableCollection<OrderProduct> ContainProduct
        {
            get { return _containProduct; }
            set
            {
                // Compared by reference; replacing the collection notifies, while changes inside
                // it are reported by the collection itself.
                if (_containProduct == value) return;
                _containProduct = value;
                OnPropertyChanged("ContainProduct");
            }
        }

        public YLDOrder(LogisticsOrder2 order)
        {
            // A null order is rejected at once because reset dereferences Source.
            if (order == null)
                throw new ArgumentNullException("data");
            // Source must be set before reset, which reads every value from it.
            Source = order;

            reset();
        }
        /// <summary>
        /// Public so edits can be thrown away: the receiver and order fields are overwritten from
        /// Source, while TypeCode, ErrorMessage, IsSubmitted, Lable, BuyerID and OrderDetail keep
        /// their values. It dereferences Source.OldLogistics, Receiver and Receiver.Country, so
        /// each must be non-null.
        /// </summary>
        public void reset()
        {
            OrderNo = Source.Number;
            TrNum = Source.OldLogistics.TrackingNumber;
            FullName = Source.Receiver.Name;
            // The country is looked up by Code in Country2Collection.Current; no match leaves
            // Country null.
            Country = Country2Collection.Current.FirstOrDefault(s => s.Code == Source.Receiver.Country.Code);
            Addr1 = Source.Receiver.Street1;
            Addr2 = Source.Receiver.Street2;
            City = Source.Receiver.City;
            // Receiver.Province becomes State, sent as province and required by the indexer.
            State = Source.Receiver.Province;
            Tel = Source.Receiver.Tel;
            // Receiver.Mobile becomes Phone, sent as apTel2 and not validated, whereas Tel is
            // required.
            Phone = Source.Receiver.Mobile;
            Zip = Source.Receiver.Postcode;
            Memo = Source.Remark;
            Email = Source.Receiver.Email;
            // With no products or an empty list, ContainProduct keeps its previous collection,
            // which is null on the first call; otherwise each product is wrapped in a new
            // OrderProduct.
            if (Source.Products != null)
            {
                if (Source.Products.Count() > 0)
                    
                        ContainProduct = new ObservableCollection<OrderProduct>(Source.Products.Select(p => new OrderProduct(p)).ToArray());                  
                
               
            }
        }
        /// <summary>
        /// 获取订单信息。
        /// </summary>
        public LogisticsOrder2 Source
        {
            // Private setter: only the constructor sets it, so the order always refers to the
            // order it was built from.
            get;
            private set;
        }
        private MyTypes typeCode;
        /// <summary>
        /// 获取或设置客户的物流方式。
        /// </summary>
        public MyTypes TypeCode
        {
            get { return typeCode; }
            set
            {
                // Reference comparison: picking another MyTypes with the same name and code still
                // notifies.
                if (typeCode != value)
                {
                    typeCode = value;
                    OnPropertyChanged("TypeCode");
                }
            }
        }
        private string trNum;
        /// <summary>
        /// Filled from the old tracking number by reset; GetJsonDataStr does not send it.
        /// </summary>
        public string TrNum
        {
            get { return trNum; }
            set
            {
                if (trNum != value)
                {
                    trNum = value;
                    OnPropertyChanged("TrNum");
                }
            }
        }
        private string _orderNo;
        /// <summary>
        /// 客户订单号。
        /// </summary>
        public string OrderNo
        {
            get { return _orderNo; }
            set
            {
                if (_orderNo != value)
                {
                    _orderNo = value;
                    OnPropertyChanged("OrderNo");
                }
            }
        }

        private string fullName;
        /// <summary>
        /// 客户姓名。
        /// </summary>
        public string FullName
        {
            get { return fullName; }
            set
            {
                if (fullName != value)
                {
                    fullName = value;
                    OnPropertyChanged("FullName");
                }
            }
        }

        private Country2 country;
        /// <summary>
        /// 目的国家。
        /// </summary>
        public Country2 Country
        {
            get { return country; }
            set
            {
                if (country != value)
                {
                    country = value;
                    OnPropertyChanged("Country");
                }
            }
        }

        private string addr1;
        /// <summary>
        /// 客户地址1。
        /// </summary>
        public string Addr1
        {
            get { return addr1; }
            set
            {
                if (addr1 != value)
                {
                    addr1 = value;
                    OnPropertyChanged("Addr1");
                }
            }
        }

        private string addr2;
        /// <summary>
        /// 客户地址2。
        /// </summary>
        public string Addr2
        {
            get { return addr2; }
            set
            {
                if (addr2 != value)
                {
                    addr2 = value;
                    OnPropertyChanged("Addr2");
                }
            }
        }

        private string state;
        /// <summary>
        /// 客户州/省。
        /// </summary>
        public string State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        private string city;
        /// <summary>
        /// 客户城市。
        /// </summary>
        public string City
        {
            get { return city; }
            set
            {
                if (city != value)
                {
                    city = value;
                    OnPropertyChanged("City");
                }
            }
        }

        private string zip;
        /// <summary>
        /// 客户邮编。
        /// </summary>
        public string Zip
        {
            get { return zip; }
            set
            {
                if (zip != value)
                {
                    zip = value;
                    OnPropertyChanged("Zip");
                }
            }
        }

        private string phone;
        /// <summary>
        /// 客户手机号。
        /// </summary>
        public string Phone
        {
            get { return phone; }
            set
            {
                if (phone != value)
                {
                    phone = value;
                    OnPropertyChanged("Phone");
                }
            }
        }

        private string tel;
        /// <summary>
        /// 客户座机号。
        /// </summary>
        public string Tel
        {
            get { return tel; }
            set
            {
                if (tel != value)
                {
                    tel = value;
                    OnPropertyChanged("Tel");
                }
            }
        }

        private string email;
        /// <summary>
        /// 客户Email。
        /// </summary>
        public string Email
        {
            get { return email; }
            set
            {
                if (email != value)
                {
                    email = value;
                    OnPropertyChanged("Email");
                }
            }
        }

        private string memo;
        /// <summary>
        /// 备注。
        /// </summary>
        public string Memo
        {
            get { return memo; }
            set
            {
                if (memo != value)
                {
                    memo = value;
                    OnPropertyChanged("Memo");
                }
            }
        }
        private string _lable;
        public string Lable
        {
            get { return _lable; }
            set
            {
                if (_lable != value)
                {
                    _lable = value;
                    OnPropertyChanged("Lable");
                }
            }
        }
        private string _buyerID;
        //需求追加内容。
        public string BuyerID
        {
            get { return _buyerID; }
            set
            {
                if (_buyerID != value)
                {
                    _buyerID = value;
                    OnPropertyChanged("BuyerID");
                }
            }
        }

        private string _orderDetail;
        /// <summary>
        ///订单详细信息(无列表)。
        /// </summary>
        public string OrderDetail
        {
            get { return _orderDetail; }
            set
            {
                if (_orderDetail != value)
                {
                    _orderDetail = value;
                    OnPropertyChanged("OrderDetail");
                }
            }
        }
        /// <summary>
        /// Set by ViewModels.submit from the service's errorMsg, an exception message or the
        /// required-field notice.
        /// </summary>
        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    // HasErrorMessage is computed from this property and has no setter, so its
                    // change is raised here as well.
                    OnPropertyChanged("ErrorMessage");
                    OnPropertyChanged("HasErrorMessage");
                }
            }
        }

        /// <summary>
        /// 指示是否发生错误。
        /// </summary>
        public bool HasErrorMessage
        {
            // Whitespace-only text counts as no error.
            get { return !string.IsNullOrWhiteSpace(ErrorMessage); }
        }

        /// <summary>
        /// Set true by submit after a successful request; submit then skips the order, and the
        /// array overload counts it as done.
        /// </summary>
        private bool _isSubmitted;
        /// <summary>
        /// 指示是否已提交。
        /// </summary>
        public bool IsSubmitted
        {
            get { return _isSubmitted; }
            set
            {
                if (_isSubmitted != value)
                {
                    _isSubmitted = value;
                    OnPropertyChanged("IsSubmitted");
                }
            }
        }

        /// <summary>
        /// 获取整个 System.ComponentModel.IDataErrorInfo 对象上的错误信息。
        /// </summary>
        public string Error
        {
            get
            {
                // Eight fields are checked, in this order; Country, Addr2, Phone and Email are
                // never required here.
                string[] errors = new string[] 
                {
                    this["FullName"],
                    this["TypeCode"],
                    this["OrderNo"],
                    this["Addr1"],   
                    this["State"], 
                    this["City"],     
                    this["Zip"],
                    this["Tel"]
                };

                // Blank entries are dropped and the rest joined by newlines, so all-valid input
                // yields an empty string, which submit reads as ready.
                return string.Join(Environment.NewLine, errors.Where(e => !string.IsNullOrWhiteSpace(e)));
            }
        }

        /// <summary>
        /// 获取指定属性的错误信息。
        /// </summary>
        /// <param name="columnName">属性名称。</param>
        /// <returns>返回错误信息。</returns>
        public string this[string columnName]
        {
            get
            {
                // Any other property name falls through to string.Empty, meaning no error for it.
                switch (columnName)
                {
                    // Each case returns Resources.NotNull for null, empty or whitespace input and
                    // otherwise breaks to the empty result.
                    case "FullName":
                        if (string.IsNullOrWhiteSpace(FullName))
                            return Resources.NotNull;
                        break;

                    case "TypeCode":
                        // A channel is required with a non-blank Value, because that code is what
                        // GetJsonDataStr sends as shipCode.
                        if (TypeCode == null || string.IsNullOrWhiteSpace(TypeCode.Value))
                            return Resources.NotNull;
                        break;

                    case "OrderNo":
                        if (string.IsNullOrWhiteSpace(OrderNo))
                            return Resources.NotNull;
                        break;

                    case "Addr1":
                        if (string.IsNullOrWhiteSpace(Addr1))
                            return Resources.NotNull;
                        break;                  
                    case "State":
                        if (string.IsNullOrWhiteSpace(State))
                            return Resources.NotNull;
                        break;
                    case "City":
                        if (string.IsNullOrWhiteSpace(City))
                            return Resources.NotNull;
                        break;
                    case "Zip":
                        if (string.IsNullOrWhiteSpace(Zip))
                            return Resources.NotNull;
                        break;
                    case "Tel":
                        if (string.IsNullOrWhiteSpace(Tel))
                            return Resources.NotNull;
                        break;
                }

                return string.Empty;
            }
        }
    }
}

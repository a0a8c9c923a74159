/*
 * Lets the user pick a label size, an output format and two options, turns them and the package
 * codes into a query string, and opens the print address built from it. Build_Click computes that
 * string with GetPostData while still in the click handler, then hands it to BuildLabels through
 * ThreadProxy and gets the outcome in BuildLabels_Callback. BuildLabels fetches the address once
 * and, when the reply is blank, shows the login window and opens the address again with the
 * current apUserId. A finished run closes the dialog with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JSON.GTA.ControlLibrary;
using JSON.GTA.Utilities;
using System.Windows;
using System.Net;

namespace JSON.GTA.Logistics.YLD
{
    /// <summary>
    /// 打印标签窗口。
    /// </summary>
    public partial class PrintLabels : BaseWindow
    {
        /// <summary>
        /// Package codes passed in by the caller; they go comma-separated in the one apRefNo entry
        /// of the print query.
        /// </summary>
        private string[] OrderNums;
        
        /// <summary>
        /// 标签类型。
        /// </summary>
        private static readonly IEnumerable<KeyValuePair<string, string>> PrintType = new KeyValuePair<string, string>[] { 
     new KeyValuePair<string,string>("A4","A4"),    
     new KeyValuePair<string,string>("标签纸(10*9)","Label_100_90"),
     new KeyValuePair<string,string>("标签纸(10*10)","Label_100_100"),  
   };

        /// <summary>
        /// Pairs of the label shown in the output combo box and the printType value GetPostData
        /// sends for it.
        /// </summary>
        private static readonly IEnumerable<KeyValuePair<string, string>> OutputFormat = new KeyValuePair<string, string>[] { 
    new KeyValuePair<string,string>("PDF","pdf"),   
    new KeyValuePair<string,string>("网页","html"),   

   };
        /// <summary>
        /// 初始化类型为 PrintLabels 的新实例。
        /// </summary>
        public PrintLabels(string[]orderNums)
        {
            OrderNums = orderNums;

            InitializeComponent();

            // The combo boxes are filled after InitializeComponent because the named controls
            // exist only once it has run.
            labelSize.ItemsSource = PrintType;

            outputFormat.ItemsSource = OutputFormat;
        }

        /// <summary>
        /// 生成单据。
        /// </summary>
        private void Build_Click(object sender, RoutedEventArgs e)
        {
            IsShowProgressBar = true;

            ProgressMessage = "正在生成打印标签……";

            // GetPostData() is evaluated here, before ThreadProxy.Execute is entered, so the
            // controls are read in the click handler and BuildLabels gets only the finished
            // string.
            ThreadProxy.Execute(
                BuildLabels,
                GetPostData(),
                BuildLabels_Callback
                );
        }
        /// <summary>
        /// 生成单据回调。
        /// </summary>
        private void BuildLabels_Callback(ThreadProxyCallbackResult result)
        {
            // Cleared before the branch so the progress bar goes away on both the error and the
            // success path.
            IsShowProgressBar = false;

            if (result.HasError)
            {
                // Returning without setting DialogResult leaves the window open for another try.
                MessageBoxHelper.ShowDialogMessage(result.Error.Message);

                return;
            }

            // Setting DialogResult closes the window and makes ShowDialog in GetPrintLabels return
            // true.
            DialogResult = true;
        }

        /// <summary>
        /// 生成单据。
        /// </summary>
        private bool BuildLabels(string postData)
        {
            using (WebClient client = new WebClient())
            {
                string path = Helper.getPostPrintUri + postData;
                // The reply is read only to test whether it is blank; the address itself is then
                // opened with LogisticsClientHelper.OpenUri.
                string result = Encoding.UTF8.GetString(client.DownloadData(path));
                if (result!=null && !string.IsNullOrWhiteSpace(result))                
                    LogisticsClientHelper.OpenUri(path);                                
                else 
                {
                    // The login window comes first so that Helper.GetAccount below returns the
                    // account as it stands after login.
                    LoginWindow.ShowWindow();
                    int index = path.IndexOf("apUserId=");
                    int apRefNo = path.IndexOf("&apRefNo=");
                    // The old value starts 9 characters after "apUserId=", the key's length, and
                    // runs to "&apRefNo=", which GetPostData writes right after it; for
                    // "&apUserId=u1&apRefNo=A" this yields "u1".
                    string substr = path.Substring(index + 9, apRefNo - index - 9);
                    string[] account = Helper.GetAccount();
                    // Only the apUserId value is swapped, so order numbers that contain the same
                    // text stay as they are.
                    path = path.Replace("apUserId=" + substr, "apUserId=" + account[2]);
                    LogisticsClientHelper.OpenUri(path);
                }                

                // Returns true on every path that finishes; a failed download throws instead of
                // returning false.
                return true;
            }
        }

        /// <summary>
        /// 获得申请打印的参数字符串
        /// </summary>
        private string GetPostData()
        {
            StringBuilder postBuilder = new StringBuilder();
            string[] account = Helper.GetAccount();
            // account[2] is the value sent as apUserId, the same entry the channel and parcel
            // requests put in their paths.
            postBuilder.Append(string.Format("&apUserId={0}", account[2]));
            // i is the 1-based position of the current code, used to spot the last one; an empty
            // OrderNums leaves "&apRefNo=" with no value.
            int i = 1;
            // This loop appends one "&apRefNo=" and puts a comma after every code except the
            // last. For codes A and B it produces "&apRefNo=A,B".
            postBuilder.Append("&apRefNo=");
            foreach (string item in OrderNums)
            {
                if (i == OrderNums.Length)
                    postBuilder.Append(item);
                else
                    postBuilder.Append(string.Format("{0},", item));

                i++;
            }
            // IsChecked is a nullable bool, so an undetermined check box counts as unchecked and
            // sends N.
            postBuilder.Append(string.Format(
                                "&abOrder=&abOrderType=&abColset={0}"
                    , ckb_Declare.IsChecked == true ? "Y" : "N"));
            postBuilder.Append(string.Format(
                                "&printNumber=6&sellerID=1&pageType={0}"//标签格式（A4、10*10(Label_100_100)、10*9（Label_100_90）
                    ,labelSize.SelectedValue.ToString()));         
                                                
            postBuilder.Append(string.Format(
                                "&buyerID=0&printPosition=0&consignor=1&prTime=0&itemTitle={0}&bglabel=1&mergePrint=1"// 0带产品  1不带产品明细
                    ,ckb_Detail.IsChecked==true?"0":"1"));
            postBuilder.Append(
                                "&refNo=2&sysAccount=1&barcodePrint=0&printType="+ outputFormat.SelectedValue.ToString() //打印类型   pdf  html
                                + "&fontSize=8"
                                );

            return postBuilder.ToString();
        }
    }
}

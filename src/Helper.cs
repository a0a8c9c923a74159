namespace JSON.GTA.Logistics.YLD
{
    public static class Helper
    {
        public static readonly string GetYLDUrl = @"http://sys.yyyd56.com:8090";
        public static readonly string getPostPrintUri = @"http://sys.yyyd56.com:8090/parcelsApiService/freemarkerPrint?";

        public static string[] GetAccount()
        {
            string[] account = LogisticsClientHelper.Read(LogisticsCompany.XLBYLD);
            if (account != null && account.Length == 3 && !string.IsNullOrWhiteSpace(account[0]) && !string.IsNullOrWhiteSpace(account[2]))
            {
                return account;
            }
            return null;
        }

        public static bool ValidationLogin()
        {
            if (GetAccount() != null)
            {
                return true;
            }
            else
            {
                return LoginWindow.ShowWindow();
            }
        }
    }
}

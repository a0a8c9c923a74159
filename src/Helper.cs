/*
 * Reads the stored account and decides whether a login is needed before an action that requires
 * one. The service base address is read from the environment once, when the class is first used,
 * and the print address is built from it.
 */
namespace JSON.GTA.Logistics.YLD
{
    public static class Helper
    {
        // YLD_SERVICE_URL, when set, names the service's base address in place of the carrier's.
        public static readonly string GetYLDUrl = System.Environment.GetEnvironmentVariable("YLD_SERVICE_URL") ?? @"http://sys.yyyd56.com:8090";
        public static readonly string getPostPrintUri = GetYLDUrl + @"/parcelsApiService/freemarkerPrint?";

        public static string[] GetAccount()
        {
            // An account counts only with exactly three entries whose first and third are
            // non-blank, which are the user name and token that LoginWindow saves; the second
            // entry, the password, is not checked.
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
                // With no usable account, the login window's result decides whether the caller may
                // go on.
                return LoginWindow.ShowWindow();
            }
        }
    }
}

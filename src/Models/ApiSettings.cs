/*
 * Connection and mapping settings: the base URL, the relative endpoint names, an optional bearer
 * token, the timeout in seconds, and the response keys to read for payee, amount and date.
 */
namespace ChequePrinter.Models;

public class ApiSettings
{
    public string BaseUrl { get; set; } = "https://cheques.example/win_checqueprinter/Api/";

    public string HeaderEndpoint { get; set; } = "getdv_header";

    public string DvEndpoint { get; set; } = "getdv";

    public string Token { get; set; } = "";

    public int TimeoutSeconds { get; set; } = 15;

    public string PayeeField { get; set; } = "payee";
    public string AmountField { get; set; } = "amount";
    public string DateField { get; set; } = "date_";
}

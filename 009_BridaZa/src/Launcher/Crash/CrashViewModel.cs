using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BridaZa.Stuff.Constans;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;

namespace BridaZa.Launcher.Crash;

/// <summary>
/// Shows the crash report of the previous run and sends it to the report service on request.
/// </summary>
public class CrashViewModel : BindableBase
{
    private CrashSendingData data;
    private string sendStatus;
    private bool canSend = true;

    public CrashSendingData Data
    {
        get => data;
        set => SetProperty(ref data, value);
    }

    public string SendStatus
    {
        get => sendStatus;
        private set => SetProperty(ref sendStatus, value);
    }

    public DelegateCommand SendCommand { get; }
    public DelegateCommand CloseCommand { get; }

    /// <summary>
    /// The report service address, on the test domain when the report says so.
    /// </summary>
    public string ReportAddress => (Data?.TestDomain == true ? ConfigConstants.WEB_PAGE_BRIDAZA_API_TEST : ConfigConstants.WEB_PAGE_BRIDAZA_API) + ConfigConstants.WEB_PAGE_API_REPORT;

    public CrashViewModel()
    {
        SendCommand = new DelegateCommand(async () => await SendAsync(), () => canSend && Data != null);
        CloseCommand = new DelegateCommand(() => System.Windows.Application.Current.Shutdown());
    }

    /// <summary>
    /// Posts the report as JSON; a report sent once is not sent again.
    /// </summary>
    public async Task<bool> SendAsync()
    {
        canSend = false;
        SendCommand.RaiseCanExecuteChanged();
        SendStatus = "Wysyłanie raportu...";
        try
        {
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            using var content = new StringContent(JsonConvert.SerializeObject(Data), Encoding.UTF8, "application/json");
            using var response = await client.PostAsync(ReportAddress, content);
            response.EnsureSuccessStatusCode();
            SendStatus = "Raport został wysłany. Dziękujemy.";
            return true;
        }
        catch (Exception e)
        {
            SendStatus = "Nie udało się wysłać raportu.\n" + e.Message;
            canSend = true;
            SendCommand.RaiseCanExecuteChanged();
            return false;
        }
    }
}

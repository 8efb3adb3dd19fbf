// Stands in for the Yandex AppMetrica analytics plug-in: reported events are dropped, nothing is sent.
using System.Collections.Generic;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, IDictionary<string, object> parameters);
}

public class AppMetrica : IYandexAppMetrica
{
    public static IYandexAppMetrica Instance { get; } = new AppMetrica();
    public void ReportEvent(string message) { }
    public void ReportEvent(string message, IDictionary<string, object> parameters) { }
}

// Stands in for the Yandex AppMetrica analytics plug-in: each reported event is logged on one line, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, IDictionary<string, object> parameters);
}

public class AppMetrica : IYandexAppMetrica
{
    public static IYandexAppMetrica Instance { get; } = new AppMetrica();
    public void ReportEvent(string message) { ReportEvent(message, null); }
    public void ReportEvent(string message, IDictionary<string, object> parameters)
    {
        Debug.Log("AppMetrica event: " + message + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
    }
}

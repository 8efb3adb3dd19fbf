// Stands in for the Yandex AppMetrica analytics plug-in: reported events are kept in memory, nothing is sent.
using System.Collections.Generic;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, IDictionary<string, object> parameters);
}

public class AppMetrica : IYandexAppMetrica
{
    public static IYandexAppMetrica Instance { get; } = new AppMetrica();
    public readonly List<(string message, IDictionary<string, object> parameters)> events = new List<(string, IDictionary<string, object>)>();
    public void ReportEvent(string message) => ReportEvent(message, null);
    public void ReportEvent(string message, IDictionary<string, object> parameters) => events.Add((message, parameters));
}

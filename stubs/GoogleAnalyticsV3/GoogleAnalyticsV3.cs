// Stands in for the Google Analytics for Unity V3 plugin (GoogleAnalyticsV3 and its hit builders): each hit is recorded and printed as one line "GA <kind> <fields>".
using System;
using System.Collections.Generic;
using System.Linq;

public class GoogleAnalyticsV3 : UnityEngine.MonoBehaviour
{
    public enum DebugMode { WARNING, VERBOSE }

    /// <summary>Every line sent, oldest first.</summary>
    public static readonly List<string> Hits = new List<string>();

    public string androidTrackingCode, IOSTrackingCode, otherTrackingCode;
    public string productName, bundleIdentifier, bundleVersion;
    public int dispatchPeriod, sampleFrequency, sessionTimeout;
    public bool anonymizeIP, dryRun;
    public DebugMode logLevel;

    public void StartSession() { Send("session", "start"); }
    public void Dispose() { }
    public void LogScreen(AppViewHitBuilder builder) { Send("screen", builder.Fields()); }
    public void LogEvent(EventHitBuilder builder) { Send("event", builder.Fields()); }
    public void LogTiming(TimingHitBuilder builder) { Send("timing", builder.Fields()); }
    public void LogSocial(SocialHitBuilder builder) { Send("social", builder.Fields()); }
    public void LogException(ExceptionHitBuilder builder) { Send("exception", builder.Fields()); }
    public void LogTransaction(TransactionHitBuilder builder) { Send("transaction", builder.Fields()); }
    public void LogItem(ItemHitBuilder builder) { Send("item", builder.Fields()); }

    private static void Send(string kind, string fields)
    {
        string line = "GA " + kind + " " + fields;
        lock (Hits) Hits.Add(line);
        Console.WriteLine(line);
    }
}

public abstract class HitBuilder<T>
{
    private readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

    protected T Set(string name, object value)
    {
        fields.Add(new KeyValuePair<string, object>(name, value));
        return (T)(object)this;
    }

    public T SetCustomDimension(int index, string value) { return Set("cd" + index, value); }
    public T SetCustomMetric(int index, string value) { return Set("cm" + index, value); }

    internal string Fields() { return string.Join(" ", fields.Select(f => f.Key + "=" + f.Value)); }
}

public class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
    public AppViewHitBuilder SetScreenName(string screenName) { return Set("screen", screenName); }
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
    public EventHitBuilder SetEventCategory(string category) { return Set("category", category); }
    public EventHitBuilder SetEventAction(string action) { return Set("action", action); }
    public EventHitBuilder SetEventLabel(string label) { return Set("label", label); }
    public EventHitBuilder SetEventValue(long value) { return Set("value", value); }
}

public class TimingHitBuilder : HitBuilder<TimingHitBuilder>
{
    public TimingHitBuilder SetTimingCategory(string category) { return Set("category", category); }
    public TimingHitBuilder SetTimingInterval(long intervalInMillis) { return Set("interval", intervalInMillis); }
    public TimingHitBuilder SetTimingName(string name) { return Set("name", name); }
    public TimingHitBuilder SetTimingLabel(string label) { return Set("label", label); }
}

public class SocialHitBuilder : HitBuilder<SocialHitBuilder>
{
    public SocialHitBuilder SetSocialNetwork(string network) { return Set("network", network); }
    public SocialHitBuilder SetSocialAction(string action) { return Set("action", action); }
    public SocialHitBuilder SetSocialTarget(string target) { return Set("target", target); }
}

public class ExceptionHitBuilder : HitBuilder<ExceptionHitBuilder>
{
    public ExceptionHitBuilder SetExceptionDescription(string description) { return Set("description", description); }
    public ExceptionHitBuilder SetFatal(bool fatal) { return Set("fatal", fatal); }
}

public class TransactionHitBuilder : HitBuilder<TransactionHitBuilder>
{
    public TransactionHitBuilder SetTransactionID(string transactionId) { return Set("transaction", transactionId); }
    public TransactionHitBuilder SetAffiliation(string affiliation) { return Set("affiliation", affiliation); }
}

public class ItemHitBuilder : HitBuilder<ItemHitBuilder>
{
    public ItemHitBuilder SetTransactionID(string transactionId) { return Set("transaction", transactionId); }
    public ItemHitBuilder SetName(string name) { return Set("name", name); }
    public ItemHitBuilder SetSKU(string sku) { return Set("sku", sku); }
    public ItemHitBuilder SetPrice(double price) { return Set("price", price); }
    public ItemHitBuilder SetQuantity(long quantity) { return Set("quantity", quantity); }
}

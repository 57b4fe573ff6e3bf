// Stand-in for the analytics plug-in that Tracking calls: it sends nothing and prints each event
// as "analytics <category> <action> <label> [<name> <value>]". Not the plug-in.
using System;

public static class Google
{
    public static readonly GoogleAnalytics analytics = new GoogleAnalytics();
}

public class GoogleAnalytics
{
    public void logEvent(string category, string action, string label)
    {
        Console.WriteLine("analytics " + category + " " + action + " " + label);
    }

    public void logEvent(string category, string action, string label, string name, int value)
    {
        Console.WriteLine("analytics " + category + " " + action + " " + label + " " + name + " " + value);
    }
}

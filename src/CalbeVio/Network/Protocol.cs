/*
 * Maps the Protocols enum to a lowercase URL scheme name through an extension method; any value
 * other than Https yields "http".
 */
using System;

namespace CalbeVio.Network
{
    public enum Protocols
    {
        Http,
        Https
    }
    public static class ProtocolsMethods
    {
        private static String HttpProtocol = "http";
        private static String HttpsProtocol = "https";
        public static String AsString(this Protocols protocol)
        {
            switch (protocol)
            {
                case Protocols.Https:
                    return HttpsProtocol;
                default:
                    return HttpProtocol;
            }
        }
    }
}

// Stand-in for the ad SDK: there is no ad network here, so no ad is ever ready, opening one only
// writes a line naming the placement, and no reward is ever granted.
using System;

public class SDKManager
{
    public static SDKManager Instance { get; } = new SDKManager();

    public bool IsAdReady(string placement) => false;

    public void OpenAd(string placement) => Console.WriteLine("[ad] open " + placement);
}

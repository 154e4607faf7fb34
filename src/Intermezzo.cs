/// <summary>
/// The moment an interstitial ad is requested at (App.RequestInterstitialAD).
/// </summary>
public enum Intermezzo
{
    EnterResearch
}

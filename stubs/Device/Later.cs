// Stand-in helper for the platform services (ads, store, sign-in): runs an answer on a later
// frame of the Unity player stand-in, as the native plugins answer asynchronously.
using System;
using System.Reactive.Linq;

namespace Device
{
    internal static class Later
    {
        // Counts update frames, not game time, so a paused game (timeScale 0) still gets answers.
        public static void Run(int frames, Action action)
        {
            UniRx.Observable.EveryUpdate().Skip(frames - 1).Take(1).Subscribe(_ => action());
        }
    }
}

using System;
using System.Collections;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class TitlePage_Unity : TitlePage 
{
    public TitlePage_Unity(App app) : base(app){
    }

    protected override void InitializeByPlatform()
    {
        // The editor has no game service sign in, so the flag is set directly.
        isGSProcessComplete = true;
    }

    protected override IEnumerator CheckNetworkDependedService()
    {
        App.InAppMgr.Initialize();
        // Both init flags pass at once, so only the network check can hold the title.
        isGSInitializePassed = true;
        isIAPInitializePassed = true;

        // 네트워크에 붙지 못했을 때
        int tryCount = 0;
        while (!PhoneInfo.IsEnableNetwork)
        {
            tryCount++;

            // 되든 안되든 간에, 우리는 타이틀을 통해 게임 처리(실제로는 블럭하는 일이 없다.)
            if(PhoneInfo.IsEnableNetwork)
            {
                // 이건 사실 게임 진입이랑은 관계가 없다.
                // 그냥 flag 단위로 처리된 옛날 코드를 수정하지 않고..
                // 해당 값들만 유지해서 처리할 수 있도록만 처리해두었다.
                isIAPInitializePassed = true;

                // Unreachable inside the loop, because the loop condition already requires the
                // network to be down.
                yield break;
            }
            else
            {
                bool isWaitFlagNetwork = true;

                Action retryConnect = () =>
                {
                    App.RequestWaitBackkey++;

                    // 네트워크 연결이 정상 상태가 되어있지 않다면..
                    if(!PhoneInfo.IsEnableNetwork)
                    {
                        GameObject initObj = new GameObject("Wait For Network");
                        initObj.transform.SetParent(this.bind.transform);

                        // The network is checked again 0.75 seconds after Retry, then the loop
                        // resumes.
                        initObj.UpdateAsObservable()
                        .Delay(TimeSpan.FromSeconds(0.75f))
                        .First()
                        .Subscribe(x =>
                        {
                            App.RequestWaitBackkey--;

                            // 네트워크 연결이 됐다면..
                            if (PhoneInfo.IsEnableNetwork) {
                                isIAPInitializePassed = true;
                            }

                            isWaitFlagNetwork = false;

                            GameObject.Destroy(initObj);
                        });
                    }
                    else
                    {
                        // 이미 연결됐다면 기다릴 것 없이 바로 루프로 돌아간다.
                        App.RequestWaitBackkey--;
                        isWaitFlagNetwork = false;
                    }
                };

                showRetryConnectPopup(retryConnect);

                // 재시도 이벤트를 받았다면, 네트워크 연결을 기다린다.
                while (isWaitFlagNetwork){
                    yield return null;
                }

                // 네트워크 연결이 됐다면, 타이틀 화면으로 이동.
                // 네트워크 연결이 아직 안됐다면, 새로고침!
            }
            
            yield return null;
        }
    }
}

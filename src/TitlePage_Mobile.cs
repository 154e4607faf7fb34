/*
 * Mobile startup steps for the title page: cancel pending local notifications, sign in to the game
 * service, then bring up in-app purchasing. The sign-in callback marks its step complete whatever
 * the outcome, and the network step waits for that before starting the store. The store connection
 * is retried through the base class's popup until it connects or ignoreIAPInit is set, either by
 * the popup's skip button or by 7 seconds spent waiting on an Unknown status.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class TitlePage_Mobile : TitlePage 
{
    public TitlePage_Mobile(App app) : base(app){
    }

    protected override void InitializeByPlatform()
    {
        App.LocalPushMgr.CancelAllNotification(false);
        // isGSProcessComplete is set whether or not login succeeded, so a failed sign-in does not
        // block startup.
        App.GameServiceMgr.SignIn((bool isLoginSuccess) => 
        {
            isGSProcessComplete = true;
        }, true);
    }

    protected override IEnumerator CheckNetworkDependedService()
    {
        GameObject gsInitObj = new GameObject("WaitForGameServiceConnect");
        gsInitObj.UpdateAsObservable()
            .Where(x => { return isGSProcessComplete; } )
            .First()
            .Subscribe(_ => {
                
                isGSInitializePassed = true;
                GameObject.Destroy(gsInitObj);
            });
        
        while(!isGSInitializePassed) {
            yield return null;
        }

        // 게임 서비스 초기화가 완료된 후 구매 처리 진행.
        App.InAppMgr.Initialize();

        int tryCount = 0;
        float waitTime = 0f;

        // Each pass waits for the store status to leave Unknown. After 7 seconds of scaled time it
        // gives up by setting ignoreIAPInit, which also ends this outer loop.
        while(!App.InAppMgr.IsConnected && !ignoreIAPInit)
        {
            tryCount++;

            // 연결 확인까지의 소요 시간.
            waitTime = 0f;
            while(App.InAppMgr.ConnectStatus == InAppPurchaseManager.ConnectState.Unknown &&  !ignoreIAPInit)
            {
                yield return null;
                waitTime += Time.deltaTime;

                if(waitTime >= 7f) {
                    
                    ignoreIAPInit = true;
                }
            }
  
            // 연결 성공했을 떈..
            if (App.InAppMgr.IsConnected)
            {
                isIAPInitializePassed = true;

                // A purchase to recover is applied only after the loading curtain's effect
                // completes; an empty product ID means there is nothing to recover.
                App.InAppMgr.CheckRecoveryPurchase((productID)=>{
                    
                    if(productID == string.Empty)
                        return;

                    App.LoadingCurtain.OnLoadFXComplete += ()=>{

                        App.RecoveryPurchase(productID);    
                    };
                });

                yield break;
            }
            else
            {
                if (!ignoreIAPInit)
                {
                    yield return new WaitForSeconds(0.75f);

                    bool retryIAPInit = false;

                    // A retry counts as a pending back-key wait until the store reports a status,
                    // and it re-initializes the store. If that later attempt connects, the poller
                    // sets isIAPInitializePassed directly.
                    Action retryConnect = () =>
                    {
                        App.RequestWaitBackkey++;
                        retryIAPInit = true;

                        GameObject initObj = new GameObject("Wait For IAP Connect");
                        initObj.transform.SetParent(this.bind.transform);
                        initObj.UpdateAsObservable()
                        .Where(x => { return App.InAppMgr.ConnectStatus != InAppPurchaseManager.ConnectState.Unknown; })
                        .First()
                        .Subscribe(x =>
                        {
                            App.RequestWaitBackkey--;
                            if (App.InAppMgr.IsConnected)
                            {
                                isIAPInitializePassed = true;
                            }

                            GameObject.Destroy(initObj);
                        });

                        App.InAppMgr.Initialize();
                    };

                    showRetryConnectPopup(retryConnect);

                    // Waits until the player retries or skips; the outer loop then checks the
                    // store again.
                    while (!retryIAPInit && !ignoreIAPInit){
                        yield return null;
                    }
                }
            }

            yield return null;
        }
    }    
}

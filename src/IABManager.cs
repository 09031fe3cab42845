using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app billing: a purchase is registered with the game server, paid in the store, verified by
/// the server and then consumed; purchases left unconsumed are handed to the login on start.
/// </summary>
public class IABManager : MonoSingleton<IABManager>
{
    /// <summary> 구매 검증용 키 (서버에서 받음) </summary>
    public string RSA_Key;

    void Awake()
    {
        transform.parent = MonoSingleton<DontDestroy>.Instance.transform;
    }

    public void Init()
    {
        Billing.Init(RSA_Key);
    }

    /// <summary> 미처리 구매 확인 후 로그인 진행 </summary>
    public void QueryInventory()
    {
        Billing.QueryInventory((List<GooglePurchase> purchases) => {
            MonoSingleton<LoginManager>.Instance.ConsumeProducts(purchases.Count > 0, purchases.Count > 0 ? purchases[0] : null);
        });
    }

    /// <summary> 결제 요청: 거래 등록 → 결제 → 검증 → 소비, 결제되지 않으면 거래 취소 </summary>
    public void CallPaymentRequest(ShopInfo info, Action<int> callback)
    {
        CallPaymentRequest(info.index, info.pid, callback);
    }

    /// <summary> 패키지 결제 요청: 상점 상품과 같은 흐름 (패키지 인덱스와 상품 아이디) </summary>
    public void CallPaymentRequest(PackageInfo info, Action<int> callback)
    {
        CallPaymentRequest(info.index, info.pid, callback);
    }

    void CallPaymentRequest(int index, string pid, Action<int> callback)
    {
        RegisterTransactionPacket packet = new RegisterTransactionPacket(index);
        MonoSingleton<NetworkManager>.Instance.Send(packet, (Packet result) => {
            RegisterTransactionPacket recv = new RegisterTransactionPacket(result);
            if (recv.ErrorCode != ErrorCode.SUCCESS)
                return;

            Billing.Purchase(pid, recv.DP, (GooglePurchase purchase) => {
                if (purchase == null) {
                    MonoSingleton<NetworkManager>.Instance.Send(new CancelTransactionPacket(recv.TUID, recv.DP), (Packet cancel) => {
                        new CancelTransactionPacket(cancel);
                    });
                    return;
                }

                VerifyTransactionPacket verify = new VerifyTransactionPacket(recv.TUID, purchase.orderId, recv.DP, purchase.productId, purchase.purchaseToken);
                MonoSingleton<NetworkManager>.Instance.Send(verify, (Packet verified) => {
                    VerifyTransactionPacket res = new VerifyTransactionPacket(verified);
                    if (res.ErrorCode == ErrorCode.SUCCESS && res.Status == 0)
                        Consume(purchase, res.GetMileage, callback, null);
                });
            });
        });
    }

    /// <summary> 구매 소비 후 콜백 (마일리지) </summary>
    public void Consume(GooglePurchase purchase, int mileage, Action<int> callback, Action endCallback)
    {
        Billing.Consume(purchase, (bool success) => {
            if (callback != null)
                callback(mileage);
            if (endCallback != null)
                endCallback();
        });
    }
}

/*
 * Drives in-app purchases and restores for story content through the Soomla store. The constructor
 * hooks store events, Start initializes the store once, and once initialized the billing service
 * runs in the background until this component is destroyed. Buy maps the selected character and
 * story category to one store good. An unowned good goes to the market, whose success arrives in
 * OnMarketPurchase, while an owned good is registered at once. Both paths, and a restore, then run
 * a chain of popups, each opened from the callback given to the previous one, ending on a page
 * change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

public class PaymentUtil : MonoBehaviour {
    /// <summary>
    /// Holds the catalog used both to initialize the store and to look up goods by index in
    /// GetStoreAssets and in the restore loop.
    /// </summary>
    IStoreAssets storeAssets;
    /// <summary>
    /// Must be true for OnRestoreTransactionsFinished to act; it is cleared after each handled
    /// restore result.
    /// </summary>
    public bool isRestore = false;
    /// <summary>
    /// Must be true for OnMarketPurchase to show the download flow; every purchase event and each
    /// already-owned Buy set it back to false.
    /// </summary>
    public bool isBuying = false;

    public PaymentUtil()
    {
        storeAssets = new ScenarioStoreAssets();
        // Subscribing at construction puts the handlers in place before Start calls Initialize, so
        // the initialized event is not missed.
        StoreEvents.OnSoomlaStoreInitialized += OnStoreInitialized;
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
    }

    void Start(){
        // The store is static, so a second PaymentUtil that finds it already initialized skips the
        // call.
        if ( !SoomlaStore.Initialized ){
            SoomlaStore.Initialize ( storeAssets );
        }
    }

    public void Buy()
    {
        VirtualGood good = GetStoreAssets();

        // A zero balance means the good is not owned yet, so a market purchase starts and its
        // result comes back through OnMarketPurchase; any positive balance skips the market.
        if (StoreInventory.GetItemBalance(good.ItemId) == 0)
        {
            StoreInventory.BuyItem(good.ItemId);
        }
        else
        {
            // Already owned: registers the item locally and runs the same message, loading and
            // message popups as a new purchase, then moves to the character home page.
            Util.AddPurchaseItem(good.ItemId);
            Hashtable args = new Hashtable();
            args.Add("message_text", "決済済みのStoreデータを取得しました。データの追加ダウンロードを開始します。");
            PopupController.CallPopup(PopupController.ePopup.MessagePopup, args, delegate {

            Hashtable popup_args = new Hashtable();
            popup_args.Add("type", GeneralEnum.LoagingType.Paid);

            // Loading popup of the Paid type; when its callback runs, the same args table is
            // reused with a new message text for the final popup.
            TorsatoBasePopup popup = PopupController.CallPopup(PopupController.ePopup.Loading, popup_args, delegate {

                args["message_text"] = "追加ダウンロードが完了しました。";

                PopupController.CallPopup(PopupController.ePopup.MessagePopup, args, delegate {

                    PageController.CallPage(PageController.ePage.CharaHomePage);
                });
            });
            });
            isBuying = false;
        }
    }

    public void Restore()
    {
        // Treats the restore as successful at once, using the balances the local inventory already
        // holds; nothing happens unless isRestore is set.
        OnRestoreTransactionsFinished(true);
    }

    public void OnStoreInitialized() {
        // Runs in the background for the life of this component; OnDestroy stops it.
        SoomlaStore.StartIabServiceInBg();
    }

    public void OnDestroy() {
        SoomlaStore.StopIabServiceInBg();
    }

    public void OnMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> response)
    {
        Hashtable args = new Hashtable();

        // Both conditions must hold, the purchase was started here and Util.AddPurchaseItem
        // returned true; otherwise no popup is shown.
        if (isBuying && Util.AddPurchaseItem(pvi.ItemId)) {

            string message = "ご購入ありがとうございます。データの追加ダウンロードを開始します。";
            GeneralEnum.LoagingType loadType = GeneralEnum.LoagingType.Paid;

            args.Add("message_text", message);
            PopupController.CallPopup(PopupController.ePopup.MessagePopup, args, delegate {

                Hashtable popup_args = new Hashtable();
                popup_args.Add("type", loadType);

                TorsatoBasePopup popup = PopupController.CallPopup(PopupController.ePopup.Loading, popup_args, delegate {

                    args["message_text"] = "追加ダウンロードが完了しました。";

                    PopupController.CallPopup(PopupController.ePopup.MessagePopup, args, delegate {

                        PageController.CallPage(PageController.ePage.CharaHomePage);
                    });
                });
            });
        }

        // Reset on every purchase event, whether or not the flow ran.
        isBuying = false;
    }

    public void OnRestoreTransactionsFinished(bool success) {
        if(isRestore){
            if (success) {
                Debug.Log("OnRestoreTransactionsFinished");

                {
                VirtualGood[] goods = storeAssets.GetGoods();
                foreach (var good in goods) {
                    // Every good with a positive balance is registered again, so the later loading
                    // steps see all owned content.
                    if(StoreInventory.GetItemBalance( good.ItemId ) > 0){
                        Debug.Log(good.ItemId);
                        Util.AddPurchaseItem(good.ItemId);
                    }
                }
                }

                // インストール時
                Hashtable args = new Hashtable();
                args.Add("type", GeneralEnum.LoagingType.Initial);

                // Two loading popups run back to back, first of type Initial and then of type
                // Restore, sharing one args table whose type entry is replaced between them.
                PopupController.CallPopup(PopupController.ePopup.Loading, args, delegate {
                    args["type"] = GeneralEnum.LoagingType.Restore;

                    PopupController.CallPopup(PopupController.ePopup.Loading, args, delegate {
                        
                        // リストア処理
                        Hashtable args2 = new Hashtable();
                        args2.Add("message_text", "データを復元しました。" );
                        PopupController.CallPopup(PopupController.ePopup.MessagePopup, args2, delegate {

                            PageController.CallPage(PageController.ePage.SettingPage);
                        });
                    });
                });
            } else {

                Hashtable args = new Hashtable();
                args.Add("message_text", "復元に失敗しました。\\n時間をおいてもう一度実行してください。" );
                // Failure shows a message with no follow-up callback, so the page does not change.
                PopupController.CallPopup(PopupController.ePopup.MessagePopup, args, null);
            }
            // Cleared on both success and failure, so later restore results are ignored until
            // isRestore is set again.
            isRestore = false;
        }
    }

    public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi) { }

    /// <summary>
    /// Returns the good for the selected character and story category, or null when either has no
    /// mapping here.
    /// </summary>
    VirtualGood GetStoreAssets()
    {
        int index = -1;
        GameManager.eCharactor _eCharactor = GameDataManager.GameDatas.selected_charactor;
        GameManager.eStoryCategory _eStoryCategory = GameDataManager.GameDatas.selected_story;

        // Indices 0 to 2 are the main stories of the three characters, then each character has
        // three consecutive Another slots: Kaji 3 to 5, Kuryu 6 to 8, Kurosaki 9 to 11. For
        // example Kuryu with Another2 gives 7.
        switch (_eCharactor)
        {
            case  GameManager.eCharactor.Kaji:
                switch (_eStoryCategory)
                {
                    case GameManager.eStoryCategory.Main:
                        index = 0;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        index = 3;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        index = 4;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        index = 5;
                        break;
            }
            break;
            case GameManager.eCharactor.Kuryu:
                switch (_eStoryCategory)
                {
                    case GameManager.eStoryCategory.Main:
                        index = 1;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        index = 6;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        index = 7;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        index = 8;
                        break;
            }
            break;
            case GameManager.eCharactor.Kurosaki:
                switch (_eStoryCategory)
                {
                    case GameManager.eStoryCategory.Main:
                        index = 2;
                        break;
                    case GameManager.eStoryCategory.Another1:
                        index = 9;
                        break;
                    case GameManager.eStoryCategory.Another2:
                        index = 10;
                        break;
                    case GameManager.eStoryCategory.Another3:
                        index = 11;
                        break;
            }
            break;
        }

        // Any other character or category, such as Prologue or Extra, leaves index at -1.
        if (index < 0)
        {
            return null;
        }

        VirtualGood[] goods = storeAssets.GetGoods();

        return goods[index];
    }
}

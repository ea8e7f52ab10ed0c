/*
 * Looks up invite conditions in DynamoDB through the shared DynamoDBClient coroutine, keyed by the
 * app id, an underscore and the invite code. Each coroutine checks isRunning first, so a call made
 * while another is in progress gets null or false at once. Otherwise it waits for the client's
 * load and passes the result to the callback. Awake must run before any call, because it fetches
 * both singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DBModel : MonoBehaviour {

    private DynamoDBClient dbclient;
    private ResourceText rt;
    public bool isRunning = false;

	void Awake () {
        dbclient = DynamoDBClient.Instance;
        rt = ResourceText.Instance;
	}
    public IEnumerator GetInviteData(Action<InviteCondition> callback) {
		if (isRunning) {
			callback(null);
			yield break;
		}
		isRunning = true;
        InviteCondition ret = null;

        // The code comes from Util.GetInviteCode with the app id. An empty result skips the lookup
        // and reports null.
        string invite_code = Util.GetInviteCode(true, rt.ExternalConnect.AppId);
        if (string.IsNullOrEmpty(invite_code)) {
            isRunning = false;
            callback(ret);
            yield break;
        }
		yield return StartCoroutine(dbclient.GetItemWithPrimaryKey<InviteCondition>(invite_code, r => {
                ret = r;
				return;
		}));

        // The callback runs before isRunning is cleared, so a call started from inside the
        // callback is rejected.
        callback(ret);
		isRunning = false;
	}

    // dynamoDBに登録するinvite_codeにはAppId_がprefixで付与
    public IEnumerator GetInviteData(string invite_code, Action<InviteCondition> callback) {
		if (isRunning) {
			callback(null);
			yield break;
		}
		isRunning = true;
        InviteCondition ret = null;

        // For example, app id "A1" with code "XYZ" gives the key "A1_XYZ".
        invite_code = rt.ExternalConnect.AppId + "_" + invite_code;
        Debug.Log(invite_code);
		yield return StartCoroutine(dbclient.GetItemWithPrimaryKey<InviteCondition>(invite_code, r => {
                ret = r;
				return;
		}));

        callback(ret);
		isRunning = false;
    }
    public IEnumerator ValidateInviteCode(string invite_code, Action<bool> callback) {
		if (isRunning) {
			callback(false);
			yield break;
		}
		isRunning = true;

        InviteCondition ic = null;
        string invite_code_db = rt.ExternalConnect.AppId + "_" + invite_code;
        yield return StartCoroutine(dbclient.GetItemWithPrimaryKey<InviteCondition>(invite_code_db, r => {
                ic = r;
				return;
		}));

        // 照会に失敗したときは未使用と言えない
        callback(ic == null && !dbclient.isError);
		isRunning = false;
    }

    public void UpdateInviteCondition(InviteCondition ic) {
        // The save is started but not awaited, and its outcome is not seen here.
        dbclient.SaveItem<InviteCondition>(ic);
    }
}

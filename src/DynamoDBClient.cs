/*
 * Lazily creates one shared wrapper around an AWS DynamoDB client and object-persistence context,
 * built from the region and credentials held in ResourceText.Instance. GetItemWithPrimaryKey
 * starts an async load and turns it into a coroutine by yielding every frame until the load's
 * callback clears isRunning. isError records whether that load threw. SaveItem starts an async
 * save without waiting for it.
 */
using System;
using System.Collections;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;

public class DynamoDBClient {
    private AmazonDynamoDBClient client;
    private DynamoDBContext context;
    public bool isRunning = false;
    // 直近の読み込みが失敗したか(見つからないのとは別)
    public bool isError = false;

    private DynamoDBClient() {
        var rt = ResourceText.Instance;
        var access_key = rt.ExternalConnect.DynamoDBAccessKey;
        var secret_key = rt.ExternalConnect.DynamoDBSecretKey;
        var regionend = rt.ExternalConnect.RegionEndPoint;

        var config = new DynamoDBContextConfig();
        // Null properties are skipped when saving instead of being written.
        config.IgnoreNullValues = true;
        client = new AmazonDynamoDBClient(access_key, secret_key, Amazon.RegionEndpoint.GetBySystemName(regionend));
        context = new DynamoDBContext(client, config);
    }

    static DynamoDBClient _instance = null;
    public static DynamoDBClient Instance {
        get {
            if (_instance == null) {
                _instance = new DynamoDBClient();
            }
            return _instance;
        }
    }

	public IEnumerator GetItemWithPrimaryKey<T>(string code, Action<T> callback) where T:class, new() {
        T ret = null;
		// Only one load runs at a time, so a second caller gets null immediately.
		if (isRunning) {
            callback(ret);
            yield break;
		}
        isRunning = true;
		context.LoadAsync<T>(code, (res) => {
				// On an exception ret stays null, so the caller sees the same value as for a
				// missing item; only isError tells the two apart.
				isError = res.Exception != null;
				if (res.Exception != null) {
				}else {
                    ret = res.Result;
				}
                isRunning = false;
				return;
		});

		// Only the load callback clears isRunning, so the coroutine stays here until the load
		// finishes.
		while (isRunning) {
			yield return null;
		}

        callback(ret);
	}
    public bool SaveItem<T>(T table) where T : class{

        context.SaveAsync(table, (res) => {
                if (res.Exception != null) {
                    return;
                }
                    return;
            });
        return true;
    }
}

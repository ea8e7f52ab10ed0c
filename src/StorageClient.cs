/*
 * Wraps an AWS S3 client, built from the keys and region in ResourceText.Instance.ExternalConnect,
 * to list objects under a prefix, read text objects, and download files over HTTP from a
 * configured base URL. Each operation starts an asynchronous request and handles the result in a
 * callback, and the running flag tracks whether a request is in flight. GetObjectKeyList and
 * DownloadText spin on that flag until their callback clears it, then return what was collected.
 * DownloadResourceBucket returns at once, so callers poll isRunning and isError.
 */
using UnityEngine;
using System;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;

using Amazon.S3.Model;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using System.Net;

public class StorageClient : MonoBehaviour {
    StorageClient _instance;

    AmazonS3Client client;
    AmazonS3Config config;

    // Read in wait loops on other threads, so it is kept in a volatile field.
    volatile bool running;
    public bool isRunning { get { return running; } private set { running = value; } }
    // True when the last listing or file download failed.
    public bool isError { get; private set; }

    public StorageClient() {
        ResourceText u_pResource = ResourceText.Instance;
        string u_strEndPoint = u_pResource.ExternalConnect.RegionEndPoint;
        // If building the client fails, the error is logged and client stays null.
        try {
            client = new AmazonS3Client(
                    u_pResource.ExternalConnect.S3StorageAccessKey,
                    u_pResource.ExternalConnect.S3StorageSecretKey,
                    Amazon.RegionEndpoint.GetBySystemName(u_strEndPoint));
        }
        catch(Exception u_pException) {
            Debug.LogError(u_pException.Message);
        }
    }

    /// <summary>
    /// 指定したディレクトリにあるオブジェクトのリスト一覧を取得
    /// </summary>
    /// <param name="bucketName"></param>
    /// <param name="dirName"></param>
    public Dictionary<string, long> GetObjectKeyList(string bucketName, string dirName) {
        Dictionary<string, long> ret = new Dictionary<string, long>();

        // A call made while another operation is running gets an empty dictionary straight away.
        if(isRunning) { return ret; }
        isRunning = true;
        var request = new ListObjectsRequest {
            BucketName = bucketName,
            Prefix = dirName,
        };
        client.ListObjectsAsync(request, (responseObj) => {
            if (responseObj.Exception != null) {
                Debug.LogError(responseObj.Exception.Data);
                Debug.LogError(responseObj.Exception.Message);
            } else {
                var response = responseObj.Response;
                if (response != null) {
                    var keyList = response.S3Objects;
                    foreach (S3Object obj in keyList) {
                        // Maps each key under the prefix to its size in bytes; for example, a
                        // 2048-byte object at dir/a.png becomes the entry dir/a.png → 2048.
                        ret.Add(obj.Key, obj.Size);
                    }
                }
            }
            isError = responseObj.Exception != null;
            isRunning = false;
        });
        // Blocks the calling thread until the callback clears running; the volatile field makes
        // that write visible here.
        while (isRunning) {
        }
        return ret;
    }

    /// <summary>
    /// Lists objects with a slash delimiter, keeps only zero-size objects as directory entries, and
    /// passes them to callback. On failure callback gets an empty list. The coroutine yields once
    /// and does not wait for the response.
    /// </summary>
    public IEnumerator GetObjectDirList(string bucketName, string dirName, System.Action<List<string>> callback) {
        List<string> ret = new List<string>();
        var request = new ListObjectsRequest {
            BucketName = bucketName,
            Prefix = dirName,
            Delimiter = "/",
        };
        client.ListObjectsAsync(request, (responseObj) => {
            if (responseObj.Exception != null) {
            } else {
                var response = responseObj.Response;
                var keyList = response.S3Objects;
                foreach (S3Object obj in keyList) {
                    if (obj.Size == 0) {
                        ret.Add(obj.Key);
                        Debug.Log(obj.Key);
                    }
                }
            }
            callback(ret);
        });
        yield return null;
    }

    /// <summary>
    /// S3からのダウンロード
    /// </summary>
    /// <param name="bucketName"></param>
    /// <param name="objectId"></param>
    /// <param name="downloadDir"></param>
    /// <param name="prefixDir"></param>
    public void DownloadResourceBucket(
            string bucketName,
            string objectId,
            string downloadDir,
            string prefixDir) {
        if (isRunning) {return;}
        isRunning = true;

        ResourceText u_pResource = ResourceText.Instance;
        string u_strURL = u_pResource.ExternalConnect.CloudFrontURL + "/" + objectId;

        var url = new Uri(u_strURL);

        // Drops prefixDir from the object key to build the local path: with objectId
        // res/img/a.png, prefixDir res/ and downloadDir /data, the file goes to /data/img/a.png.
        // Replace removes every occurrence of prefixDir, not just a leading one.
        string u_strDownloadPath = downloadDir + "/" + objectId.Replace(prefixDir, string.Empty);

        var web = new WebClient();
        web.DownloadFileCompleted += OnDownloadFileCompleted;
        // OnDownloadFileCompleted clears running when the transfer ends.
        web.DownloadFileAsync(url, u_strDownloadPath);
    }

    /// <summary>
    /// テキストのダウンロード
    /// </summary>
    /// <param name="bucketName"></param>
    /// <param name="objectId"></param>
    /// <returns></returns>
    public string DownloadText(string bucketName, string objectId) {
        string ret = string.Empty;

        isRunning = true;
        client.GetObjectAsync(bucketName, objectId, (responseObj) => {
            if (responseObj.Exception != null) {
            } else {
                var response = responseObj.Response;
                if (response.ResponseStream != null) {
                    // Reads the stream in 1000-byte chunks; the char buffer is sized with
                    // GetMaxCharCount, so one chunk's decoded text always fits.
                    byte[] _buff = new byte[1000];
                    int fileSize = 0;
                    int readSize = 0;
                    // The decoder keeps a character split across two reads until its last bytes arrive.
                    Decoder decoder = Encoding.UTF8.GetDecoder();
                    char[] _chars = new char[Encoding.UTF8.GetMaxCharCount(_buff.Length)];

                    while ((readSize = response.ResponseStream.Read(_buff, 0, _buff.Length)) > 0) {
                        ret = ret + new string(_chars, 0, decoder.GetChars(_buff, 0, readSize, _chars, 0));
                        fileSize = fileSize + readSize;
                    }
                    response.ResponseStream.Dispose();
                    Debug.Log("fileSize:" + fileSize);
                }
            }
            // This is cleared on failure too, so the wait loop below ends either way, and a failed
            // read returns an empty string.
            isRunning = false;
        });
        while (true) {
            if (!isRunning) {
                break;
            }
        }
        return ret;
    }

    void OnDownloadFileCompleted(object sender,
        System.ComponentModel.AsyncCompletedEventArgs e) {
        if (e.Error != null) {
            Debug.LogError(e.Error.Message);
        }
        // isError is written before running is cleared, so a poller that sees running false also
        // sees this result.
        isError = e.Error != null;
        isRunning = false;
    }
}

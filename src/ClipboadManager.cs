/*
 * Copies a string to the Android clipboard by calling into Java through Unity's bridge, doing the
 * clipboard work on the current activity's UI thread.
 */
using UnityEngine;

public static class ClipboadManager {
    public static void CopyString(string exportData) {
        AndroidJavaClass u_clsActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject u_objActivity = u_clsActivity.GetStatic<AndroidJavaObject>
            ("currentActivity");

        // The clip gets a fixed label and holds exportData as plain text; setPrimaryClip replaces
        // whatever clip was there before.
        u_objActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            // クリップボードマネージャーを取得
            AndroidJavaObject u_objCmdService = u_objActivity.Call<AndroidJavaObject>
                    ("getSystemService", "clipboard");

            // クリップデータの取得
            AndroidJavaClass u_clsCmdData = new AndroidJavaClass("android.content.ClipData");

            // プレーンテキストからのクリップデータを取得する
            AndroidJavaObject u_objCmdData = u_clsCmdData.CallStatic<AndroidJavaObject>
                        ("newPlainText", "simple text", exportData);

            // クリップデータをクリップボードに設定
            u_objCmdService.Call("setPrimaryClip", u_objCmdData);
        }));
    }
}

using UnityEngine;
using System.Collections;
public class TorsatoBasePage : MonoBehaviour {
    /// <summary>親クラス</summary>
    protected PageController m_pParentScript;

    protected Torsato.Lib.SoundManager m_pSoundMng;

    /// <summary>
    /// このスクリプトをアタッチしている親オブジェクト、
    /// 親クラスへのアクセスが必要、
    /// 親スクリプトの取得はInstantiate()した直後に行う事
    /// </summary>
    /// <param name="parentScript">親オブジェクトのクラス</param>
    public void SetParentScript(PageController parentScript)
    {
        m_pParentScript = parentScript;
        // The sound manager is copied once here, so the page keeps the one its parent held at this
        // moment.
        m_pSoundMng = parentScript.SoundMng;
    }

    /// <summary>
    /// 出題データを受け取り初期化する
    /// </summary>
    /// <param name="args"></param>
    public virtual void Initialize(Hashtable args)
    {

    }

    /// <summary>
    /// ページ終了時に呼び出して破棄したい物を破棄する処理
    /// </summary>
    public virtual void PageDispose()
    {

    }
}

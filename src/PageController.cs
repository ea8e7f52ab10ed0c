/*
 * Swaps full-screen pages. CallPage loads a page prefab from Resources by its enum name, places it
 * under this object, initializes it, and then disposes and destroys the previous page. Static
 * calls go through the single instance that Initialize registers, so CallPage returns null until
 * Initialize has run.
 */
using UnityEngine;
using System.Collections;
using Torsato.Lib;

public class PageController : MonoBehaviour {

    public enum ePage
    {
        NONE = 0,

        TitlePage,
        NameInputPage,
        ProloguePage,
        CharaSelectPage,
        SnsSharePage,
        CharaHomePage,
        MainPage,
        AlbumPage,
        SettingPage,
        InvitePage,
        ExtraHomePage,
    }

    public string PrefabDirPathFormat = "Prefabs/Page/{0}";

    private static PageController   s_pInstance;
    private Transform               m_pPageParent;
    private TorsatoBasePage           m_pCurPage;
    private GameManager             m_pGameMng;

    public void Initialize(GameManager gameMng)
    {
        m_pGameMng              = gameMng;
        s_pInstance             = this;
        m_pPageParent           = transform;
    }

    public static TorsatoBasePage CallPage(ePage pageType, Hashtable args = null)
    {
        if (s_pInstance == null)
        {
            Debug.LogWarning("PageController is null.");
            return null;
        }

        // The enum name fills the format, so ePage.MainPage loads "Prefabs/Page/MainPage", and
        // NONE would look for "Prefabs/Page/NONE".
        string tPath        = string.Format(s_pInstance.PrefabDirPathFormat, pageType);
        GameObject tPrefab  = Resources.Load(tPath) as GameObject;
        if (tPrefab == null)
        {
            Debug.LogWarning(string.Format("page is undefind... path={0}", tPath));
            return null;
        }

        GameObject tObj     = Instantiate(tPrefab) as GameObject;
        // Assigning a parent keeps the object's world position, so the local position and scale
        // are reset to the prefab's values afterwards.
        tObj.transform.parent           = s_pInstance.m_pPageParent;
        tObj.transform.localPosition    = tPrefab.transform.localPosition;
        tObj.transform.localScale       = tPrefab.transform.localScale;

        // The new page is initialized while the old page still exists; a prefab without
        // TorsatoBasePage leaves the current page null.
        TorsatoBasePage tPageScript = tObj.GetComponent<TorsatoBasePage>();
        if (tPageScript != null)
        {
            tPageScript.SetParentScript(s_pInstance);
            tPageScript.Initialize(args);
        }

        if (s_pInstance.m_pCurPage != null)
        {
            s_pInstance.m_pCurPage.PageDispose();
            // Destroy takes effect at the end of the frame, so the old page object still exists
            // for a short time after PageDispose.
            Destroy(s_pInstance.m_pCurPage.gameObject);
        }

        s_pInstance.m_pCurPage = tPageScript;

        return tPageScript;
    }

    /// <summary>
    /// Reads through the GameManager passed to Initialize, so this property fails if used before
    /// that call.
    /// </summary>
    public SoundManager SoundMng { get { return m_pGameMng.SoundManagerCom; } }
}
